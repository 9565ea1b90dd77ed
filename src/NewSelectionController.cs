using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selection screen: the first player's fighter, then in a local versus game the second
/// player's fighter and the stage (online: this player's fighter, and the stage on the master);
/// each can show its info panel.
/// </summary>
public class NewSelectionController : MonoBehaviour
{
	public enum SelectionState
	{
		GENTELMAN,
		GENTELMAN_2,
		INFO_GENTELMAN,
		INFO_GENTELMAN_2,
		SCENE,
		INFO_SCENE
	}

	[System.Serializable]
	public class InfoPanel
	{
		public RectTransform Panel;
		public Text NameText;
		/// <summary>GenericButtons; tab i shows TabPages[i].</summary>
		public List<Button> TabButtons = new List<Button>();
		public List<GameObject> TabPages = new List<GameObject>();
		public ScrollRect InfoScrollRect;
	}

	public static NewSelectionController Instance;
	/// <summary>
	/// Set by the main menu: open at the stage choice (the fighters kept) rather than the fighter choice.
	/// </summary>
	public static bool StartWithSceneChoice;

	public SelectionState State = SelectionState.GENTELMAN;
	public InfoPanel Info;
	public SelectionBottomButton ButtonLeft;
	public SelectionBottomButton ButtonRight;
	public float InfoHiddenY = -400.0f;
	public float InfoSlideTime = 0.25f;
	public float ApproveTime = 0.5f;

	void Awake()
	{
		Instance = this;
		ButtonLeft.OnClickAction = delegate { OnBack(); };
		ButtonRight.OnClickAction = delegate { OnNext(); };
		for (int i = 0; i < Info.TabButtons.Count; i++)
		{
			int tab = i;
			Info.TabButtons[i].onClick.AddListener(delegate { OnTab(tab); });
		}
		Info.Panel.gameObject.SetActive(false);
	}

	void Start()
	{
		LoadingScreen.Instance.Hide();
		if (StartWithSceneChoice)
		{
			StartWithSceneChoice = false;
			State = SelectionState.SCENE;
			SelectionWheeler.Instance.ShowScenes();
		}
	}

	void Update()
	{
		SelectionWheeler wheeler = SelectionWheeler.Instance;
		if (OSInputController.Instance.IsCancel() && !wheeler.IsSelectionApproved() && !wheeler.IsDuringMovement() && !wheeler.IsInfoSliding())
		{
			OSInputController.Instance.UpdateEscape();
			OnBack();
		}
	}

	public SelectionBottomButton GetButtonRight()
	{
		return ButtonRight;
	}

	private bool IsInfo()
	{
		return State == SelectionState.INFO_GENTELMAN || State == SelectionState.INFO_GENTELMAN_2 || State == SelectionState.INFO_SCENE;
	}

	private SelectionState WithInfo(bool info)
	{
		if (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN)
			return info ? SelectionState.INFO_GENTELMAN : SelectionState.GENTELMAN;
		if (State == SelectionState.GENTELMAN_2 || State == SelectionState.INFO_GENTELMAN_2)
			return info ? SelectionState.INFO_GENTELMAN_2 : SelectionState.GENTELMAN_2;
		return info ? SelectionState.INFO_SCENE : SelectionState.SCENE;
	}

	/// <summary>
	/// Info button: slides the centre element's info in (first tab), or out again.
	/// </summary>
	public void OnInfo()
	{
		SelectionWheeler wheeler = SelectionWheeler.Instance;
		bool show = !IsInfo();
		State = WithInfo(show);
		if (show)
		{
			Info.NameText.text = wheeler.GetSelected().NameText.text;
			Info.Panel.anchoredPosition = new Vector2(Info.Panel.anchoredPosition.x, InfoHiddenY);
			Info.Panel.gameObject.SetActive(true);
			OnTab(0);
		}
		wheeler.InfoSliding = true;
		LeanTween.moveY(Info.Panel, show ? 0.0f : InfoHiddenY, InfoSlideTime).setOnComplete(delegate
		{
			wheeler.InfoSliding = false;
			Info.Panel.gameObject.SetActive(show);
		});
	}

	public void OnTab(int tab)
	{
		for (int i = 0; i < Info.TabButtons.Count; i++)
		{
			((GenericButton)Info.TabButtons[i]).SetIsSelected(i == tab);
			Info.TabPages[i].SetActive(i == tab);
		}
	}

	/// <summary>
	/// Right button: takes the centre fighter for the player choosing, or the centre stage and
	/// starts the fight. A single player goes on to the campaign.
	/// </summary>
	public void OnNext()
	{
		SelectionWheeler wheeler = SelectionWheeler.Instance;
		string id = wheeler.GetSelected().Id;
		if (null == id)
			return;
		if (IsInfo())
		{
			LeanTween.cancel(Info.Panel.gameObject);
			Info.Panel.gameObject.SetActive(false);
			wheeler.InfoSliding = false;
			State = WithInfo(false);
		}
		wheeler.SelectionApproved = true;
		bool online = GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER;
		if (State == SelectionState.SCENE)
		{
			GameSettings.Instance.SceneId = id;
			if (online)
				SendOnlineChoice();
			else
				GameState.Instance.LoadScene();
			return;
		}
		wheeler.GetSelected().GentelmanAnimator.OnSelectAndApprove();
		bool first = State == SelectionState.GENTELMAN;
		if (first)
			GameSettings.Instance.SetGentelmanOneId(id);
		else
			GameSettings.Instance.SetGentelmanTwoId(id);
		LeanTween.delayedCall(gameObject, ApproveTime, delegate
		{
			wheeler.SelectionApproved = false;
			if (online && GameSettings.Instance.NetGentelmanIndex == 1)
			{
				SendOnlineChoice();
			}
			else if (first && GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
			{
				GameSettings.Instance.LastWasSelectionScene = true;
				GameSettings.Instance.LoadScene("singlemodeinfo");
			}
			else if (first && !online)
			{
				State = SelectionState.GENTELMAN_2;
				wheeler.ShowGentelmen(true);
			}
			else
			{
				State = SelectionState.SCENE;
				wheeler.ShowScenes();
			}
		});
	}

	/// <summary>
	/// Online: sends this player's fighter and stage in one call (the guest's stage is not used).
	/// </summary>
	void SendOnlineChoice()
	{
		GameSettings settings = GameSettings.Instance;
		settings.MyNetGentelmanId = settings.GetGentelmanOneId(false);
		settings.GetNetController().GetComponent<PhotonView>().RPC("OnOpponentChoice", PhotonTargets.Others, settings.MyNetGentelmanId, settings.SceneId);
		OnOnlineChoice();
	}

	/// <summary>
	/// Online: once both choices are known, the stage loads with the master's fighter in slot one.
	/// </summary>
	public void OnOnlineChoice()
	{
		GameSettings settings = GameSettings.Instance;
		string my = settings.MyNetGentelmanId, opponent = settings.OpponentNetGentelmanId;
		if (my == null || opponent == null)
			return;
		settings.SetGentelmanOneId(settings.NetGentelmanIndex == 0 ? my : opponent);
		settings.SetGentelmanTwoId(settings.NetGentelmanIndex == 0 ? opponent : my);
		GameState.Instance.LoadScene();
	}

	/// <summary>
	/// Left button or cancel: closes the info, steps back a choice, or returns to the menu.
	/// </summary>
	public void OnBack()
	{
		SelectionWheeler wheeler = SelectionWheeler.Instance;
		if (IsInfo())
		{
			OnInfo();
		}
		else if (State == SelectionState.GENTELMAN_2)
		{
			State = SelectionState.GENTELMAN;
			wheeler.ShowGentelmen(false);
		}
		else if (State == SelectionState.SCENE)
		{
			State = SelectionState.GENTELMAN_2;
			wheeler.ShowGentelmen(true);
		}
		else
		{
			GameSettings.Instance.LoadScene("menu");
		}
	}
}
