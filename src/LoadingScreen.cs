using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The loading screen kept across scene loads: shown while a scene fades out, hidden again once
/// the next scene has faded in.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public static LoadingScreen Instance;
	public static bool IsVisible;

	public Canvas MyCanvas;
	public GameObject Content;
	public Button CloseButton;
	public float TimeToFadeIn = 0.5f;
	public float TimeToFadeOut = 0.5f;

	/// <summary>
	/// Show the loading screen on the next fade-out.
	/// </summary>
	public bool ShowLoadingScreen;

	void Awake()
	{
		Instance = this;
		IsVisible = false;
		Content.SetActive(false);
	}

	/// <summary>
	/// While it shows, Return or pad Submit presses its close button.
	/// </summary>
	void Update()
	{
		if (IsVisible && CloseButton && OSInputController.Instance.IsSubmit())
		{
			OSInputController.Instance.SetWasSubmit();
			CloseButton.onClick.Invoke();
		}
	}

	public void Show()
	{
		ShowLoadingScreen = false;
		IsVisible = true;
		Content.SetActive(true);
	}

	/// <summary>
	/// Hides on the close button when there is one, else after TimeToFadeOut.
	/// </summary>
	public void PrepareToHide()
	{
		if (CloseButton)
		{
			CloseButton.onClick.RemoveListener(Hide);
			CloseButton.onClick.AddListener(Hide);
		}
		else
			LeanTween.delayedCall(TimeToFadeOut, Hide);
	}

	/// <summary>
	/// Also called by the screens without a fade-in of their own when they start.
	/// </summary>
	public void Hide()
	{
		IsVisible = false;
		Content.SetActive(false);
		// The close button outlives the scenes: drop this scene's listeners (the camera's too), and
		// the selection a click on it left.
		if (CloseButton)
		{
			CloseButton.onClick = new Button.ButtonClickedEvent();
			if (EventSystem.current && EventSystem.current.currentSelectedGameObject == CloseButton.gameObject)
				EventSystem.current.SetSelectedGameObject(null);
		}
	}

	public void UpdateCanvasScale()
	{
		MyCanvas.scaleFactor = CameraController.Instance.Multiplier;
	}
}
