using UnityEngine;

/// <summary>
/// The start screen (main menu): the splash shows first and input waits; a menu choice fades out
/// and OnFadedOut loads the chosen scene.
/// </summary>
public class NewStartController : MonoBehaviour
{
	public static NewStartController Instance;

	public GameObject SplashScreenBackground;
	public float SplashTime = 1.0f;
	[HideInInspector] public string SceneToLoad;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Hides the loading screen left by a fight; the after-fight menu's Change scene or Change
	/// character goes on to the stage or fighter choice.
	/// </summary>
	void Start()
	{
		LoadingScreen.Instance.Hide();
		GameSettings settings = GameSettings.Instance;
		if (settings.ChangeSceneAfterFight || settings.ChangeCharacterAfterFight)
		{
			NewSelectionController.StartWithSceneChoice = settings.ChangeSceneAfterFight;
			settings.ChangeSceneAfterFight = settings.ChangeCharacterAfterFight = false;
			LoadScene("newselection");
		}
	}

	void Update()
	{
		SplashTime -= Time.deltaTime;
		if (SplashTime <= 0.0f && SplashScreenBackground.activeSelf)
			SplashScreenBackground.SetActive(false);
	}

	public void OnStory()
	{
		GameSettings.Instance.GameType = GameSettings.EGameType.SINGLEPLAYER;
		GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.STORY;
		LoadScene("newselection");
	}

	public void OnVersus()
	{
		GameSettings.Instance.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER;
		LoadScene("newselection");
	}

	public void OnWorkshop()
	{
		LoadScene("workshopselection");
	}

	public void LoadScene(string sceneName)
	{
		SceneToLoad = sceneName;
		if (CameraController.Instance)
			CameraController.Instance.FadeOut();
		else
			OnFadedOut();
	}

	public void OnOnline()
	{
		LoadScene("multijoining");
	}

	public void OnFadedOut()
	{
		GameSettings.Instance.LoadScene(SceneToLoad);
	}
}
