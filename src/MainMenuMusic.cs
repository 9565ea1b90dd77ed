using UnityEngine;

/// <summary>
/// The menu music, kept across the menu screens and destroyed before a fight.
/// </summary>
public class MainMenuMusic : MonoBehaviour
{
	public static MainMenuMusic _Instance;

	public AudioSource Music;
	public float FadeInSpeed = 0.5f;
	public float FadeOutSpeed = 1f;
	/// <summary>
	/// Bend the pitch with the volume while fading.
	/// </summary>
	public bool FadingPitch;

	float TargetVolume = 1f;

	public static MainMenuMusic Get()
	{
		if (!_Instance)
		{
			GameObject go = new GameObject("MainMenuMusic");
			DontDestroyOnLoad(go);
			_Instance = go.AddComponent<MainMenuMusic>();
		}
		if (!_Instance.Music.isPlaying)
			_Instance.Music.Play();
		return _Instance;
	}

	void Awake()
	{
		Music = gameObject.AddComponent<AudioSource>();
		Music.clip = AudioClip.Create("MainMenuMusic", 44100, 1, 44100, false);
		Music.loop = true;
	}

	void Update()
	{
		if (TargetVolume > Music.volume)
			Music.volume = Mathf.Min(TargetVolume, Music.volume + FadeInSpeed * Time.deltaTime);
		else
			Music.volume = Mathf.Max(TargetVolume, Music.volume - FadeOutSpeed * Time.deltaTime);
		Music.pitch = FadingPitch ? 1f - Mathf.Pow(1f - Music.volume, 2) : 1f;
	}

	public void FadeIn()
	{
		TargetVolume = 1f;
	}

	public void FadeOut()
	{
		TargetVolume = 0f;
	}

	public void Destroy()
	{
		Destroy(gameObject);
		_Instance = null;
	}
}
