using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yes/no dialog; shown by activating its object.
/// </summary>
public class ConfirmBox : MonoBehaviour
{
	/// <summary>
	/// The box shown now, or null.
	/// </summary>
	public static ConfirmBox ActiveInstance;
	static ConfirmBox LastOpened;

	public Button AcceptButton;
	public Button DeclineButton;
	public Toggle DontShowAgainToggle;
	/// <summary>
	/// Submit presses Decline instead of Accept.
	/// </summary>
	public bool DeclineIsMainButton;

	/// <summary>
	/// The box opened last.
	/// </summary>
	public static ConfirmBox Get()
	{
		return LastOpened;
	}

	void OnEnable()
	{
		ActiveInstance = LastOpened = this;
	}

	void OnDisable()
	{
		if (ActiveInstance == this)
			ActiveInstance = null;
	}
}
