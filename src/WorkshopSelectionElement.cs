/// <summary>
/// An element of the workshop screen's wheel; its button opens the workshop info.
/// </summary>
public class WorkshopSelectionElement : SelectionElement
{
	public SelectionButton WorkshopSelectionButton
	{
		get { return SelectionButton; }
	}

	public override void OnClick()
	{
		if (Index == 0)
			WorkshopSelectionController.Instance.OnInfo();
	}
}
