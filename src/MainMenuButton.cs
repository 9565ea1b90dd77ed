using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button of a VerticalButtonPanel: a click (pointer or submit) runs onClick and a short hit
/// animation, at whose end OnHitFinished runs.
/// </summary>
public class MainMenuButton : Button
{
	/// <summary>
	/// Slot in the VerticalButtonPanel.
	/// </summary>
	public int Index;
	/// <summary>
	/// False while the hit animation plays.
	/// </summary>
	public bool CanOnClick = true;
	public UnityEvent OnHitFinished = new UnityEvent();
	public float HitTime = 0.25f;

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (IsActive() && IsInteractable())
			OnClick();
	}

	public void OnClick()
	{
		if (!CanOnClick)
			return;
		CanOnClick = false;
		onClick.Invoke();
		LeanTween.value(gameObject, factor => transform.localScale = Vector3.one * factor, 0.8f, 1f, HitTime).setOnComplete(() =>
		{
			CanOnClick = true;
			OnHitFinished.Invoke();
		});
	}

	public void SetInteractable(bool value)
	{
		interactable = value;
	}
}
