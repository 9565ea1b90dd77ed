using UnityEngine;

/// <summary>
/// A full-screen blocker; while it shows, menu input waits.
/// </summary>
public class ScreenLocker : MonoBehaviour
{
	public static ScreenLocker Instance;

	public GameObject Blocker;

	void Awake()
	{
		Instance = this;
	}

	public bool IsActive()
	{
		return Blocker.activeSelf;
	}
}
