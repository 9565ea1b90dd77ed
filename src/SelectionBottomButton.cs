using UnityEngine;

/// <summary>
/// A bottom button of the menu screens: a click runs OnClickAction and a short hit animation,
/// at whose end OnHitFinishedAction runs.
/// </summary>
public class SelectionBottomButton : HitButton
{
	public System.Action OnClickAction;
	public System.Action OnHitFinishedAction;
	public GameObject LockedIcon;

	protected override void Awake()
	{
		base.Awake();
		onClick.AddListener(OnClick);
	}

	public void OnClick()
	{
		Hit(delegate { if (OnClickAction != null) OnClickAction(); }, delegate { if (OnHitFinishedAction != null) OnHitFinishedAction(); });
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
