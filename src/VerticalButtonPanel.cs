using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A column of MainMenuButtons; each button's Index is its place in Buttons.
/// </summary>
public class VerticalButtonPanel : MonoBehaviour
{
	public static VerticalButtonPanel Instance;

	public List<MainMenuButton> Buttons = new List<MainMenuButton>();

	protected virtual void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Selects the button; when not selected by the mouse, the menu hands point at it.
	/// </summary>
	public void OnSelect(int index, bool byMouse)
	{
		EventSystem.current.SetSelectedGameObject(Buttons[index].gameObject);
		if (!byMouse && MainMenuHands.Instance)
			MainMenuHands.Instance.Show(Buttons[index].gameObject);
	}

	public void OnDeselect(int index)
	{
		if (MainMenuHands.Instance && MainMenuHands.Instance.CurrentTargetObject == Buttons[index].gameObject)
			MainMenuHands.Instance.Hide();
	}
}
