/// <summary>
/// The workshop screen's wheel of the built-in fighters a workshop character is made on.
/// </summary>
public class WorkshopSelectionWheeler : SelectionWheeler
{
	public static new WorkshopSelectionWheeler Instance;

	protected override void Awake()
	{
		Instance = this;
	}

	public new WorkshopSelectionElement GetSelected()
	{
		return (WorkshopSelectionElement)base.GetSelected();
	}
}
