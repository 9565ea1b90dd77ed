using UnityEngine.UI;

/// <summary>
/// A tab button that remembers whether it is the selected tab.
/// </summary>
public class GenericButton : Button
{
	public bool IsSelected;

	public void SetIsSelected(bool selected)
	{
		IsSelected = selected;
	}
}
