using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A panel button; with OnPointerClickAction set, a pointer click runs it instead of onClick,
/// even while the button is not interactable.
/// </summary>
public class MenuButton : Button
{
	public System.Action OnPointerClickAction;

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (OnPointerClickAction != null)
			OnPointerClickAction();
		else
			base.OnPointerClick(eventData);
	}
}
