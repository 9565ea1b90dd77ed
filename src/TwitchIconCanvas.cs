using UnityEngine;

/// <summary>
/// The Twitch icon shown over the game while Twitch is on.
/// </summary>
public class TwitchIconCanvas : MonoBehaviour
{
	public static TwitchIconCanvas Instance;

	public GameObject Icon;

	void Awake()
	{
		Instance = this;
	}

	public void Show()
	{
		Icon.SetActive(true);
	}

	public void Hide()
	{
		Icon.SetActive(false);
	}
}
