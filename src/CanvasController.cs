/*
 * Holds the in-game UI canvas: the pause menu, the quit-confirmation box, the after-fight menu and
 * a highlight frame. It reaches the rest of the game through the static Instance set in Awake. Its
 * button handlers save GameState before they hand control to GameBaseController for pause, resume,
 * rematch or return to the menu. Its scale factor is set from CameraController's resolution
 * multiplier.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CanvasController: MonoBehaviour {

	private static CanvasController _Instance;

	public RectTransform Menu;
	public RectTransform MenuAfterFight;
	public RectTransform MenuAfterFightPanel;
	public Image MenuAfterFightBackground;
	public CanvasGroup MenuAfterFightCanvasGroup;
	public RectTransform ConfirmBox;
	public Sprite GentelmanButton;
	public Sprite GentelmanButtonHighlighted;
	public Sprite GentelmanButtonPressed;
	public Sprite GentelmanButtonDisabled;
	public Button Pause;
	public Button ResumeButton;
	public Button MainMenuButton;
	public Button MenuAfterFightRematchButton;
	public Canvas MyCanvas;
	public Image ElementFrameNotify;

	public TestGrammarAtomsContainer _TestGrammarAtomsContainer;
	public List<Image> ImagesToSetBackgroundColor = new List<Image>();

	public static CanvasController Instance {
		get {
			return _Instance;
		}
	}

	void Awake()
	{
		_Instance = this;
		MyCanvas = gameObject.GetComponent<Canvas> ();

		// Each listed image that is not null is recoloured to the default background colour from
		// GameSettings.
		foreach (var iamge in ImagesToSetBackgroundColor)
		{
			if (iamge && iamge.color != GameSettings.Instance.DefaultBackgroundColor)
				iamge.color = GameSettings.Instance.DefaultBackgroundColor;
		}
	}

	void Start()
	{
		// Outside the test-grammar controller, the test container is destroyed unless GameSettings
		// enables it in game, in which case it is handed to the game controller.
		if (GameBaseController.Instance && GameBaseController.Instance.GetType() != typeof(TestGrammarController) && _TestGrammarAtomsContainer)
		{
			if (!GameSettings.Instance.TestGrammarAtomContainerInGame)
			{
				Destroy(_TestGrammarAtomsContainer.gameObject);
			}
			else
			{
				GameBaseController.Instance._TestGrammarAtomsContainer = Instance._TestGrammarAtomsContainer;
			}
		}
	}

	void Update () {
	}

	public void SetResolutionMultiplayer (float mutliplayer) {
		// Takes the value from CameraController.Instance.Multiplier, then lets the loading screen
		// rescale itself to match.
		MyCanvas.scaleFactor = CameraController.Instance.Multiplier;
		LoadingScreen.Instance.UpdateCanvasScale();
	}

	public void OnPause () {
		Menu.gameObject.SetActive (true);

		// The Resume button is preselected only when gamepad or keyboard navigation is enabled and
		// digital navigation is currently active.
		if (ResumeButton && OSInputController.Instance) {
			if (OSInputController.Instance.GamePadsEnabled || OSInputController.Instance.KeyboardNavigationEnabled) {
				if (OSInputController.Instance.IsDigitalNavigationActive) {
					ResumeButton.Select ();
				}
			}
		}

		// In multiplayer the menu opens, but the game itself is not paused.
		if(GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER)
			GameBaseController.Instance.Pause ();
	}

	public void OnResume () {
		GameState.Instance.Save ();
		Menu.gameObject.SetActive (false);
		if(GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER)
			GameBaseController.Instance.Resume ();
	}

	public void ShowMenuAfterFight () {
		MenuAfterFight.gameObject.SetActive (true);

		// The panel starts 800 units higher and slides down to 0 over half a second. Meanwhile the
		// background fades from alpha 0 to 0.5.
		MenuAfterFightPanel.anchoredPosition = new Vector2(0, 800);

		LeanTween.moveY (MenuAfterFightPanel.gameObject, 0, 0.5f);

		Color color = MenuAfterFightBackground.color;
		color.a = 0;
		MenuAfterFightBackground.color = color;

		LeanTween.alpha (MenuAfterFightBackground.rectTransform, 0.5f, 0.5f);

		if (MenuAfterFightRematchButton && OSInputController.Instance) {
			if (OSInputController.Instance.GamePadsEnabled || OSInputController.Instance.KeyboardNavigationEnabled) {
				if (OSInputController.Instance.IsDigitalNavigationActive) {
					MenuAfterFightRematchButton.Select ();
				}
			}
		}
	}

	public void OnMainMenu()
	{
		ConfirmBox.gameObject.SetActive (true);
	}

	public void OnConfirm() {
		GameState.Instance.Save ();
		GameBaseController.Instance.OnMainMenu ();
	}

	public void OnNonConfirm() {
		ConfirmBox.gameObject.SetActive (false);
	}

	public void OnRematchAfterFigh() {
		// Turning off interaction first stops a second click from starting another transition. The
		// after-fight handlers below do the same.
		MenuAfterFightCanvasGroup.interactable = false;
		GameState.Instance.Save ();
		GameBaseController.Instance.OnRematch ();
	}

	public void OnChangeSceneAfterFigh() {
		MenuAfterFightCanvasGroup.interactable = false;
		GameState.Instance.Save ();
		// The flag is set before OnMainMenu, so that it is already in place when the menu flow
		// runs.
		GameSettings.Instance.ChangeSceneAfterFight = true;
		GameBaseController.Instance.OnMainMenu ();
	}

	public void OnChangeCharacterAfterFigh() {
		MenuAfterFightCanvasGroup.interactable = false;
		GameState.Instance.Save ();
		GameSettings.Instance.ChangeCharacterAfterFight = true;
		GameBaseController.Instance.OnMainMenu ();
	}

	public void OnMainMenuAfterFigh() {
		MenuAfterFightCanvasGroup.interactable = false;
		GameState.Instance.Save ();
		GameBaseController.Instance.OnMainMenu ();
	}

	public void EnablePause(bool enable)
	{
		Pause.interactable = enable;
	}

	public void ShowElementFrameNotify(RectTransform rect)
	{
		if (rect && ElementFrameNotify)
		{
			ElementFrameNotify.gameObject.SetActive(true);
			ElementFrameNotify.rectTransform.position = rect.position;
			// Moves by the target's pivot share of its size. For example, a 100x40 rect with pivot
			// (0.5, 0.5) shifts the frame by (50, 20).
			ElementFrameNotify.rectTransform.anchoredPosition -= new Vector2(rect.rect.size.x * rect.pivot.x, rect.rect.size.y * rect.pivot.y);
			ElementFrameNotify.rectTransform.sizeDelta = rect.rect.size;
			LeanTween.value(ElementFrameNotify.gameObject, factor =>
			{
				// The frame may be gone before the half-second alpha fade from 1 to 0 ends, so
				// each step checks it first.
				if (ElementFrameNotify)
				{
					var color = ElementFrameNotify.color;
					color.a = factor;
					ElementFrameNotify.color = color;
				}
			}, 1f, 0, 0.5f);
		}
	}
}
