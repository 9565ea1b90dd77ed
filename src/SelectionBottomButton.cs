using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bottom button of the menu screens: a click runs OnClickAction and a short hit animation,
/// at whose end OnHitFinishedAction runs.
/// </summary>
public class SelectionBottomButton : Button
{
	public System.Action OnClickAction;
	public System.Action OnHitFinishedAction;
	/// <summary>
	/// False while the hit animation plays.
	/// </summary>
	public bool CanOnClick = true;
	public GameObject LockedIcon;
	public float HitTime = 0.25f;

	protected override void Awake()
	{
		base.Awake();
		onClick.AddListener(OnClick);
	}

	public void OnClick()
	{
		if (!CanOnClick)
			return;
		CanOnClick = false;
		if (OnClickAction != null)
			OnClickAction();
		LeanTween.value(gameObject, factor => transform.localScale = Vector3.one * factor, 0.8f, 1f, HitTime).setOnComplete(() =>
		{
			CanOnClick = true;
			if (OnHitFinishedAction != null)
				OnHitFinishedAction();
		});
	}

	public void SetLocked(bool locked)
	{
		if (LockedIcon)
			LockedIcon.SetActive(locked);
	}

	/// <summary>
	/// Points the menu hands at this button when it can be clicked.
	/// </summary>
	public void ShowHandIfCan()
	{
		if (CanOnClick && MainMenuHands.Instance)
			MainMenuHands.Instance.Show(gameObject);
	}
}
