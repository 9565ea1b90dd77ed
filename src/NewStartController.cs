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

	void Update()
	{
		SplashTime -= Time.deltaTime;
		if (SplashTime <= 0.0f && SplashScreenBackground.activeSelf)
			SplashScreenBackground.SetActive(false);
	}

	public void LoadScene(string sceneName)
	{
		SceneToLoad = sceneName;
		if (CameraController.Instance)
			CameraController.Instance.FadeOut();
		else
			OnFadedOut();
	}

	/// <summary>
	/// Online entry: the joining screen.
	/// </summary>
	public void OnOnline()
	{
		LoadScene("multijoining");
	}

	public void OnFadedOut()
	{
		GameSettings.Instance.LoadScene(SceneToLoad);
	}
}
