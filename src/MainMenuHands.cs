using UnityEngine;

/// <summary>
/// The pointing hands beside the button the player is on.
/// </summary>
public class MainMenuHands : MonoBehaviour
{
	public static MainMenuHands Instance;

	public RectTransform Hands;
	public bool IsShowed;
	public GameObject CurrentTargetObject;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// The target's screen is gone (destroyed with its scene).
		if (IsShowed && !CurrentTargetObject)
			Hide();
	}

	public void Show(GameObject target)
	{
		IsShowed = true;
		CurrentTargetObject = target;
		Hands.position = target.transform.position;
		Hands.gameObject.SetActive(true);
	}

	public void Hide()
	{
		IsShowed = false;
		CurrentTargetObject = null;
		Hands.gameObject.SetActive(false);
	}
}
