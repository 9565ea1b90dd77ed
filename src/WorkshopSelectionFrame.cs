/// <summary>
/// The workshop screen's frame; its own singleton, so the fighter selection's stays empty there.
/// </summary>
public class WorkshopSelectionFrame : SelectionFrame
{
	public static new WorkshopSelectionFrame Instance;

	protected override void Awake()
	{
		Instance = this;
	}
}
