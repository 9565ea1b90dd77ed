using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the screen controllers: links the scene's camera fader, keeps the network leave state
/// and the two portrait panels of the results screens.
/// </summary>
public class GameController : MonoBehaviour
{
	[System.Serializable]
	public class PortraitPanel
	{
		public Text PortraitName;
		public GameObject PortraitMultiStat;
		public Image PortraitImage;
	}

	public static GameController GCInstance;

	public CameraController CameraController;
	public PortraitPanel LeftPortraitPanel = new PortraitPanel();
	public PortraitPanel RightPortraitPanel = new PortraitPanel();

	public bool WasConnected;
	public bool Abandoned, AbandonedInGame;
	public bool OpponentAbandoned, OpponentAbandonedInGame;
	public bool Disconnected;

	protected void Awake()
	{
		GCInstance = this;

		CameraController = FindObjectOfType<CameraController>();
		if (CameraController)
			CameraController.GameController = this;

		// A leave or disconnect seen while the previous scene was hiding comes back here once.
		GameSettings settings = GameSettings.Instance;
		Disconnected = settings.WinLoseDisconnected;
		OpponentAbandoned = settings.WinLosePlayerLeft;
		OpponentAbandonedInGame = settings.WinLosePlayerLeft && settings.WinLosePlayerLeftInGame;
		settings.WinLoseDisconnected = settings.WinLosePlayerLeft = settings.WinLosePlayerLeftInGame = false;
	}

	protected void Update()
	{
	}

	public virtual void OnFadedIn()
	{
	}

	public virtual void OnFadedOut()
	{
	}

	public virtual void OnResolutionMutliplayerCalculated(float multiplayer)
	{
	}

	public virtual void OnAbandoned(bool inGame)
	{
		Abandoned = true;
		AbandonedInGame = inGame;
	}

	public virtual void OnOpponentAbandoned(bool inGame)
	{
		OpponentAbandoned = true;
		OpponentAbandonedInGame = inGame;
	}

	public virtual void OnDisconnected()
	{
		Disconnected = true;
	}

	/// <summary>
	/// Shows the session's wins under each portrait (slot one is the master's fighter). With
	/// countLastFight the last fight's winner is counted first, once.
	/// </summary>
	public void UpdateMultiStatsUI(bool countLastFight)
	{
		GameSettings settings = GameSettings.Instance;
		if (countLastFight && settings.FinalWinner != WinLoseController.WinLoseFinalWinner.NONE)
		{
			int mySlot = settings.NetGentelmanIndex;
			settings.NetWins[settings.FinalWinner == WinLoseController.WinLoseFinalWinner.ME ? mySlot : 1 - mySlot]++;
			settings.FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;
		}
		LeftPortraitPanel.PortraitMultiStat.GetComponentInChildren<Text>().text = settings.NetWins[0].ToString();
		RightPortraitPanel.PortraitMultiStat.GetComponentInChildren<Text>().text = settings.NetWins[1].ToString();
	}
}
