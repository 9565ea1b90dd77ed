using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The frame around the wheel's centre with its Info, Previous and Next buttons.
/// </summary>
public class SelectionFrame : MonoBehaviour
{
	public static SelectionFrame Instance;

	public Button InfoButton;
	public Button LeftButton;
	public Button RightButton;
	[HideInInspector] public bool IsSelectedByInputController = false;

	protected virtual void Awake()
	{
		Instance = this;
	}
}
