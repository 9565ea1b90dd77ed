/*
 * Turns the bottom buttons and Cancel into screen changes. Next stores the wheel's selected id in
 * GameSettings, which the editor's Start reads to choose the mod folder, and then loads the editor
 * scene. Back closes the info panel if it is open, and otherwise loads the menu.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The workshop screen: pick the built-in fighter a workshop character is made on, then edit it.
/// </summary>
public class WorkshopSelectionController : MonoBehaviour
{
	public enum SelectionState
	{
		GENTELMAN,
		INFO_GENTELMAN
	}

	public static WorkshopSelectionController Instance;

	public SelectionState State = SelectionState.GENTELMAN;
	public GameObject InfoPanel;
	public Text InfoNameText;
	public SelectionBottomButton ButtonLeft;
	public SelectionBottomButton ButtonRight;

	void Awake()
	{
		Instance = this;
		ButtonLeft.OnClickAction = delegate { OnBack(); };
		ButtonRight.OnClickAction = delegate { OnNext(); };
		InfoPanel.SetActive(false);
	}

	void Update()
	{
		// Cancel is ignored while the wheel is still turning, so a press made during movement is
		// neither consumed nor acted on.
		if (OSInputController.Instance.IsCancel() && !WorkshopSelectionWheeler.Instance.IsDuringMovement())
		{
			OSInputController.Instance.UpdateEscape();
			OnBack();
		}
	}

	public SelectionBottomButton GetButtonRight()
	{
		return ButtonRight;
	}

	public void OnInfo()
	{
		// Each call flips between the two states, and the name text is refreshed even when the
		// panel is being hidden.
		bool show = State == SelectionState.GENTELMAN;
		State = show ? SelectionState.INFO_GENTELMAN : SelectionState.GENTELMAN;
		InfoNameText.text = WorkshopSelectionWheeler.Instance.GetSelected().NameText.text;
		InfoPanel.SetActive(show);
	}

	public void OnNext()
	{
		GameSettings.Instance.SetGentelmanOneId(WorkshopSelectionWheeler.Instance.GetSelected().Id);
		GameSettings.Instance.LoadScene("workshopeditor");
	}

	public void OnBack()
	{
		if (State == SelectionState.INFO_GENTELMAN)
			OnInfo();
		else
			GameSettings.Instance.LoadScene("menu");
	}
}
