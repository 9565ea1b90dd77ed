using UnityEngine;

/// <summary>
/// Plays the fighters' voice lines.
/// </summary>
public class VOPlayer : MonoBehaviour
{
	public static VOPlayer Instance;

	public AudioSource Voice;

	void Awake()
	{
		Instance = this;
	}

	public bool IsAudioPlaying()
	{
		return Voice.isPlaying;
	}

	public void PlayStereo(AudioClip clip)
	{
		Voice.clip = clip;
		Voice.Play();
	}
}
