using UnityEngine;

/// <summary>
/// Plays the menu and game sounds by name; each sound is an AudioSource holding a clip of that name.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	public AudioSource[] MenuSounds;
	public AudioSource[] GameSounds;
	public AudioSource ButtonFinishSound;

	void Awake()
	{
		Instance = this;
	}

	public void PlayMenuSound(string soundName)
	{
		Play(MenuSounds, soundName);
	}

	public void PlayGameSound(string soundName)
	{
		Play(GameSounds, soundName);
	}

	public void PlayButtonFinish()
	{
		ButtonFinishSound.Play();
	}

	static void Play(AudioSource[] sources, string soundName)
	{
		foreach (AudioSource source in sources)
		{
			if (source.clip.name == soundName)
			{
				source.Play();
				return;
			}
		}
		Debug.LogWarning("SoundManager: no sound " + soundName);
	}
}
