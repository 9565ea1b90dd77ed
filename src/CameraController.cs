/*
 * Sizes the orthographic camera and UI scale to the screen, and runs the full-screen fade used on
 * scene changes. CalculateAndSetResolutionMultiplayer picks an integer-step Multiplier from the
 * screen size, letterboxes the camera rect when needed, shrinks orthographicSize by the multiplier
 * and passes it on to CanvasController; Update reruns it whenever the screen size changes. FadeOut
 * and FadeIn tween FadeInProgress between 0 and FadeThreshold. OnRenderImage feeds that value to
 * PostprocessMaterial every frame. The tween callbacks hand control to OnFadedOut or OnFadedIn,
 * which call back into GameController or NewStartController, with LoadingScreen able to hold or
 * delay either step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RVComponents;
using UnityEngine.SocialPlatforms;

public class CameraController : MonoBehaviour
{
	public static CameraController Instance;

	public GameController GameController;
	public Camera Camera;
	public float FadeTime;
	public float Multiplier;
	public bool IsFadeOut = false;

	private int ScreenHeight;
	private int ScreenWidth;

	/// <summary>
	/// Upper end of the fade tween range: FadeOut runs FadeInProgress from here down to 0, and
	/// DoFadeIn runs it from 0 back up to here.
	/// </summary>
	private float FadeThreshold = 1f;
	/// <summary>
	/// Set in DoFadeIn and cleared by the next OnRenderImage, so the Twitch icon is shown once, on
	/// the first rendered frame after a fade-in starts.
	/// </summary>
	private bool ShowTwitchLogo;

	public Material PostprocessMaterial;

	public float FadeInProgress;
	private void Awake()
	{
		Instance = this;
		Camera = gameObject.GetComponent<Camera>();

		// Otherwise FadeInProgress keeps its serialized value until a fade sets it.
		if (LoadingScreen.IsVisible)
			FadeInProgress = FadeThreshold;

		// Disable umi-UI keyboard navigation
		DisableKeyboardNavigation();
	}

	// Use this for initialization
	void Start ()
	{
		CalculateAndSetResolutionMultiplayer();
		if (GameController.GCInstance)
			GameController.GCInstance.OnResolutionMutliplayerCalculated(Multiplier);
	}

	public void DisableKeyboardNavigation() {
		if (EventSystem.current) {
			EventSystem.current.sendNavigationEvents = false;
		}
	}

	private void CalculateAndSetResolutionMultiplayer()
	{
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("CalculateAndSetResolutionMultiplayer:" + Screen.height);
		// Cached so that Update can spot a resolution change and rerun this method.
		ScreenHeight = Screen.height;
		ScreenWidth = Screen.width;

		// Base view height in world units at multiplier 1. For example, a 1080-pixel screen gives
		// 1080 / 2 / 50 = 10.8, which is divided by Multiplier at the end of the method.
		Camera.orthographicSize = Screen.height / 2f / 50f;
		// measured in camera height units, not in pixels
		Multiplier = 1f;
		int min_width = 480;
		int min_height = 270;

		//calculate multiplayer:
		while (min_width * (Multiplier + 1f) <= Screen.width && min_height * (Multiplier + 1f) <= Screen.height)
		{
			Multiplier++;
		}

		int max_width = 690;
		int max_height = 410;

		// && binds tighter than ||, so bars are added either when a multiplier above 1 leaves the
		// maximum area smaller than the screen, or when Multiplier is 1 and the screen is shorter
		// than max_height.
		if (Multiplier > 1f && (max_width * Multiplier < Screen.width || max_height * Multiplier < Screen.height) ||
			Multiplier == 1f && Screen.height < max_height)
		{
			//Black bar on the left and right OR top and bottom of the screen
			BlackBar(max_width * Multiplier, max_height * Multiplier);
			if (max_height * Multiplier < Screen.height) {
				//Always keep the vertical dimension maxed
				Camera.orthographicSize = Screen.height*Camera.rect.height /2f / 50f;
			}
		}
		else
		{
			RemoveBlackBar();
			// For 1920x1080, Multiplier 4 drops to 3 on desktop, because 690*3=2070 and 410*3=1230
			// still cover the screen. The final orthographicSize becomes 10.8 / 3 = 3.6.
			if(!Application.isMobilePlatform && Multiplier > 1f &&
				max_width * (Multiplier - 1f) >= Screen.width && max_height * (Multiplier - 1f) >= Screen.height){
				//Don't allow the camera to zoom in further then maximum in desktop device, dint work so well on android
				Multiplier--;
			}
		}

		// Gives a fractional multiplier. For example, 800x480 gives 480/410 ≈ 1.17; since 800 does
		// not exceed 690*1.17, the height-based value is kept.
		if (Multiplier==1f && Screen.height > max_height) //mobile devices with high definition
		{
			Multiplier = (float)Screen.height / (float)max_height;
			if (Screen.width> (max_width*Multiplier))
			{
				float widthMultiplier = (float)Screen.width / (float)max_width;
				// The width-based multiplier is used only if the screen height divided by it still
				// exceeds min_height. Otherwise the height-based one stays, and the sides are
				// letterboxed.
				if (Screen.height / widthMultiplier > min_height) {
					Multiplier = widthMultiplier;
				}
				else {
					BlackBar(max_width * Multiplier, max_height * Multiplier);
				}

			}
		}

		//to keep the level the same size
		Camera.orthographicSize /= Multiplier;

		// Must come after Multiplier is final, because CanvasController reads
		// CameraController.Instance.Multiplier directly.
		CanvasController.Instance.SetResolutionMultiplayer(Multiplier);
	}

	/// <summary>
	/// Centres a viewport of the given pixel size as a fraction of the screen. For example, an
	/// extendedWidth of 1380 on a 1600-wide screen gives width 0.8625 and x 0.06875. A dimension
	/// that is not smaller than the screen stays at 1.
	/// </summary>
	private void BlackBar(float extendedWidth, float extendedHeight)
	{
		float height = 1f;
		if (extendedHeight < Screen.height) {
			height = extendedHeight / Screen.height;
		}

		float width = 1f;
		if (extendedWidth < Screen.width) {
			width = extendedWidth/ Screen.width;
		}

		Rect rect = Camera.rect;

		rect.width = width;
		rect.height = height;
		rect.x = (1f - width) / 2f;
		rect.y = (1f - height) / 2f;

		Camera.rect = rect;
	}

	private void RemoveBlackBar()
	{
		Rect rect = Camera.rect;

		rect.width = 1f;
		rect.height = 1f;
		rect.x = 0;
		rect.y = 0;

		Camera.rect = rect;

	}

	// Update is called once per frame
	void Update ()
	{
		if (ScreenHeight != Screen.height || ScreenWidth != Screen.width)
		{
			CalculateAndSetResolutionMultiplayer();
		}
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		PostprocessMaterial.SetFloat("_Progress", FadeInProgress);
		Graphics.Blit(source, destination, PostprocessMaterial);
		if (ShowTwitchLogo) {
			ShowTwitchLogo = false;
			TwitchIconCanvas.Instance.Show();
		}
	}

	public void FadeOut (float delay = 0f)
	{
		// The music fade starts after half the delay. The in-game music pitch drops as
		// 1-(1-factor)^2 while its volume falls to 0.
		LeanTween.delayedCall(delay*0.5f, () => {
			if(MainMenuMusic._Instance){
				MainMenuMusic._Instance.FadingPitch = true;
				MainMenuMusic._Instance.FadeOut();
			}
			if(SceneController.Instance && SceneController.Instance.InGameMusic){
				LeanTween.value (SceneController.Instance.InGameMusic.gameObject, factor => {
					if(SceneController.Instance.InGameMusic)
					{
						SceneController.Instance.InGameMusic.volume = factor;
						SceneController.Instance.InGameMusic.pitch = 1f-Mathf.Pow(1f-factor, 2);
					}
				}, SceneController.Instance.InGameMusic.volume, 0, FadeTime);
			}
        });
		IsFadeOut = true;
		if (GameSettings.Instance.ShowFadeLogs)
			Debug.Log("FadeOut " + delay + " LoadingScreen.Instance.ShowLoadingScreen: " + LoadingScreen.Instance.ShowLoadingScreen);
		// Unless the application is quitting, the sound's extra delay and the visual fade's
		// duration are both cut to a tenth.
		LeanTween.delayedCall(delay+0.5f * (!GameState.Instance.IsApplicationQuitting()?0.1f:1f), () => {
			SoundManager.Instance.PlayMenuSound("ScreenFadeOut");
		});
		// When the tween reaches 0, OnFadedOut continues the scene change.
		LeanTween.value(gameObject, OnUpdatePostprocess, FadeThreshold, 0, FadeTime * (!GameState.Instance.IsApplicationQuitting()?0.1f:1f)).setOnComplete(OnFadedOut).setDelay(delay);
	}

	/// <param name="delay">Delay in seconds.</param>
	public void FadeIn (float delay = 0f)
	{
		if(SceneController.Instance && SceneController.Instance.InGameMusic){
			LeanTween.value (SceneController.Instance.InGameMusic.gameObject, factor => {
				if(SceneController.Instance.InGameMusic)
					SceneController.Instance.InGameMusic.volume = factor;
			}, 0, SceneController.Instance.InGameMusic.volume, FadeTime);
		}
		if (SceneController.Instance) {
			// Makes the next OnFadedOut show the loading screen.
			LoadingScreen.Instance.ShowLoadingScreen = true;
		}
		if (GameSettings.Instance.ShowFadeLogs)
			Debug.Log("FadeIn " + delay + " LoadingScreen.Instance.ShowLoadingScreen: " + LoadingScreen.Instance.ShowLoadingScreen);
		if (LoadingScreen.IsVisible)
			SetFadeInProgress(FadeThreshold);
		LeanTween.delayedCall(delay, () => 
		{
			if (LoadingScreen.IsVisible)
			{
				SetFadeInProgress(FadeThreshold);
				if (LoadingScreen.IsVisible)
					LoadingScreen.Instance.PrepareToHide();
				if (LoadingScreen.Instance.CloseButton)
				{
					// Removing before adding keeps a single DoFadeIn listener when FadeIn runs
					// more than once.
					LoadingScreen.Instance.CloseButton.onClick.RemoveListener(DoFadeIn);
					LoadingScreen.Instance.CloseButton.onClick.AddListener(DoFadeIn);
				}
				else
					LeanTween.delayedCall(LoadingScreen.Instance.TimeToFadeOut, DoFadeIn);
			}
			else
			{
				SetFadeInProgress(0);
				DoFadeIn();
			}
		});
	}

	void DoFadeIn ()
	{
		if (GameSettings.Instance.ShowFadeLogs)
			Debug.Log("DoFadeIn, LoadingScreen.IsVisible: " + LoadingScreen.IsVisible);
		if (LoadingScreen.IsVisible)
		{
			SetFadeInProgress(0);
			if(!GameSettings.Instance.IsShowingCreditsAfterLastUnlock)
				SoundManager.Instance.PlayMenuSound("ScreenFadeIn");
			LeanTween.value(gameObject, OnUpdatePostprocess, 0, FadeThreshold, FadeTime).setOnComplete(OnFadedIn);
		}
		else
		{
			if(!GameSettings.Instance.IsShowingCreditsAfterLastUnlock)
				SoundManager.Instance.PlayMenuSound("ScreenFadeIn");
			LeanTween.value(gameObject, OnUpdatePostprocess, 0, FadeThreshold, FadeTime).setOnComplete(OnFadedIn);
		}
		if(GameSettings.Instance.TwitchEnabled){
			ShowTwitchLogo = true;
		}
	}

	public void OnFadedOut ()
	{
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("ShowLoadingScreen " + LoadingScreen.Instance.ShowLoadingScreen);
		if(GameSettings.Instance.TwitchEnabled){
			TwitchIconCanvas.Instance.Hide();
		}
		// With a loading screen, GameController.OnFadedOut is put off by TimeToFadeIn. Without
		// one, NewStartController takes the callback whenever it exists.
		if (LoadingScreen.Instance.ShowLoadingScreen)
		{
			SetFadeInProgress(FadeThreshold);
			LoadingScreen.Instance.Show();
			LeanTween.delayedCall(LoadingScreen.Instance.TimeToFadeIn, () => GameController.OnFadedOut ());
		}
		else
		{
			if (NewStartController.Instance)
				NewStartController.Instance.OnFadedOut ();
			else
				GameController.OnFadedOut ();
		}
	}

	public void OnFadedIn ()
	{
		if (GameSettings.Instance.ShowFadeLogs)
			Debug.Log("OnFadedIn");
		GameController.OnFadedIn ();
	}

	void OnUpdatePostprocess (float progress)
	{
		FadeInProgress = progress;
	}

	public void SetFadeInProgress(float newValue, bool onFadeIn = false)
	{
		// Parsed as (LoadingScreen present and visible) or StartWithFadeIn off. When onFadeIn is
		// true and the app is not being killed, either case forces full progress and ignores
		// newValue.
		if (!GameState.KillingApp && onFadeIn && (LoadingScreen.Instance && LoadingScreen.IsVisible || !GameSettings.Instance.StartWithFadeIn))
            FadeInProgress = 1.0f;
		else
            FadeInProgress = newValue;
		if (GameSettings.Instance.ShowFadeLogs)
			Debug.Log("SetFadeInProgress newValue "+ newValue+ " > "+FadeInProgress + " onFadeIn: " + onFadeIn);
	}
}
