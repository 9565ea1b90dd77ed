using UnityEngine;

/// <summary>
/// A fight scene's own object: its music.
/// </summary>
public class SceneController : MonoBehaviour
{
	public static SceneController Instance;

	public AudioSource InGameMusic;

	void Awake()
	{
		Instance = this;
	}
}
