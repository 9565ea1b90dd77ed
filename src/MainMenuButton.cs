using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A button of a VerticalButtonPanel: a click (pointer or submit) runs onClick and a short hit
/// animation, at whose end OnHitFinished runs.
/// </summary>
public class MainMenuButton : HitButton
{
	/// <summary>
	/// Slot in the VerticalButtonPanel.
	/// </summary>
	public int Index;
	public UnityEvent OnHitFinished = new UnityEvent();

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (IsActive() && IsInteractable())
			OnClick();
	}

	public void OnClick()
	{
		Hit(onClick.Invoke, OnHitFinished.Invoke);
	}

	public void SetInteractable(bool value)
	{
		interactable = value;
	}
}
