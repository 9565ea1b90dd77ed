using UnityEngine.UI;

/// <summary>
/// The button of a wheel element; its Index is the element's, 0 in the centre.
/// </summary>
public class SelectionButton : Button
{
	public SelectionElement Parent;

	public int Index
	{
		get { return Parent.Index; }
	}
}
