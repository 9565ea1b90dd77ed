using UnityEngine;

/// <summary>
/// The results screen's buttons: Buttons [0] rematch, [1] random rematch (online), [2] continue
/// (single player), [3] back. LeaveState is the note shown when no opponent is left to play.
/// </summary>
public class WinLoseButtonPanel : VerticalButtonPanel
{
	public GameObject LeaveState;
	public float HiddenY = -300f;

	protected override void Awake()
	{
		base.Awake();
		RectTransform rect = (RectTransform)transform;
		rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, HiddenY);
		LeaveState.SetActive(false);
	}

	/// <summary>
	/// Shows the buttons of the screen's outcome and slides them in.
	/// </summary>
	public void RiseUp()
	{
		WinLoseController controller = WinLoseController.Instance;
		bool single = controller.Type == WinLoseController.WinLose.SINGLE_LOSE;
		Buttons[0].gameObject.SetActive(!single);
		Buttons[1].gameObject.SetActive(!single);
		Buttons[2].gameObject.SetActive(single);

		if (!single && controller.State != WinLoseController.WinLoseState.CHOICE)
		{
			Buttons[0].SetInteractable(false);
			Buttons[1].SetInteractable(false);
			OnDisconnectOrOpponentAbandoned();
		}
		else if (controller.RematchReceived)
			Buttons[1].SetInteractable(false);
		else if (controller.RandomRematchReceived)
			Buttons[0].SetInteractable(false);

		LeanTween.moveY((RectTransform)transform, 0f, 0.4f);
	}

	public void OnFadeOut()
	{
		foreach (MainMenuButton button in Buttons)
			button.SetInteractable(false);
		LeanTween.moveY((RectTransform)transform, HiddenY, 0.25f);
	}

	public void OnDisconnectOrOpponentAbandoned()
	{
		LeaveState.SetActive(true);
	}
}
