using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent settings object (OSInputController sits beside it). Holds the switches set in the
/// inspector and the values the screens hand over to each other between scene loads.
/// </summary>
public class GameSettings : MonoBehaviour
{
	public enum EGameType
	{
		SINGLEPLAYER,
		LOCAL_MULTIPLAYER,
		MULTIPLAYER
	}

	public enum ESinglePlayerGameType
	{
		STORY
	}

	/// <summary>
	/// The scenes a match version added, for the random rematch.
	/// </summary>
	[Serializable]
	public class MatchVerDesc
	{
		public string ForMatchVer;
		public List<string> NewScenes = new List<string>();
	}

	public static GameSettings Instance;

	/// <summary>
	/// Some new content was unlocked in the last fight; GameState.IsFreshNewContentUnlocked reads it.
	/// </summary>
	public static bool IsSomeFreshNewUnlock;

	public EGameType GameType = EGameType.SINGLEPLAYER;
	public ESinglePlayerGameType SinglePlayerGameType = ESinglePlayerGameType.STORY;

	public bool ShowOtherLogs;
	public bool ShowFadeLogs;
	public bool ShowWorkshopLogs;

	public bool StartWithFadeIn;
	public bool IsShowingCreditsAfterLastUnlock;
	public bool TwitchEnabled;
	public Color DefaultBackgroundColor = Color.white;
	public bool TestGrammarAtomContainerInGame;
	public bool ChangeSceneAfterFight;
	public bool ChangeCharacterAfterFight;
	public bool LastWasSelectionScene;
	public int NewGrammarIteration;

	/// <summary>
	/// The fighter shown in each slot, and the built-in fighter it is made on (the save key; the
	/// same id for a built-in fighter).
	/// </summary>
	public string GentelmanOneId = "butler";
	public string GentelmanOneBuiltInId = "butler";
	public string GentelmanTwoId = "captain";
	public string GentelmanTwoBuiltInId = "captain";
	public string GentelmanOneName;
	public string GentelmanTwoName;

	public string MyNetGentelmanId;
	public string OpponentNetGentelmanId;
	public int NetGentelmanIndex;
	/// <summary>
	/// The object with the PhotonView of the online session; null when there is none.
	/// </summary>
	public GameObject NetController;

	public string SceneId = "West";
	public int CurrentCampaignStageIndex;
	public WinLoseController.WinLoseFinalWinner FinalWinner;
	public WinLoseController.WinLose WinLoseType;
	public int FreshFinishedConditionsInLastGame;
	public int FreshUnlockedComebacksInLastGame;

	public float PortraitsOffset = 600.0f;
	public float PortraitsOffsetSpeed = 0.5f;
	public float TimeOfInactiveToBackToMain;
	public float TimeOfInactiveToBackToMainCounter;

	public bool WinLoseRematchReceived;
	public bool WinLoseRandomRematchReceived;
	public string WinLoseAvailableScenes;
	public bool WinLoseDisconnected;
	public bool WinLosePlayerLeft;
	public bool WinLosePlayerLeftInGame;
	/// <summary>
	/// Wins of slot one and slot two in this online session.
	/// </summary>
	public int[] NetWins = new int[2];

	public string CurrentMatchVer = "1.0";
	public string NetOpponentMatchVer = "1.0";
	public List<MatchVerDesc> MatchVerDiffDesc = new List<MatchVerDesc>
	{
		new MatchVerDesc { ForMatchVer = "1.0", NewScenes = new List<string> { "West", "Nursing", "Whitehouse", "Zombie", "Petstore" } }
	};

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Counts the seconds without input; past TimeOfInactiveToBackToMain (when set) the counter
	/// becomes -1 and the results or win/lose screen goes back, to the main menu.
	/// </summary>
	void Update()
	{
		if (OSInputController.Instance.WasSomeInput())
			TimeOfInactiveToBackToMainCounter = 0;
		else if (TimeOfInactiveToBackToMainCounter >= 0)
			TimeOfInactiveToBackToMainCounter += Time.deltaTime;
		if (TimeOfInactiveToBackToMain <= 0 || TimeOfInactiveToBackToMainCounter <= TimeOfInactiveToBackToMain)
			return;
		if (WinLoseController.Instance)
		{
			TimeOfInactiveToBackToMainCounter = -1;
			WinLoseController.Instance.OnBack();
			WinLoseController.Instance.OnHitFinished();
		}
		else if (SingleModeFinishedController.Instance)
		{
			TimeOfInactiveToBackToMainCounter = -1;
			SingleModeFinishedController.Instance.OnBack();
			SingleModeFinishedController.Instance.OnHitFinished(true);
		}
	}

	public bool IsGamePaused()
	{
		return GameBaseController.Instance != null && GameBaseController.Instance.Paused;
	}

	public string GetGentelmanOneId(bool builtIn = true)
	{
		return builtIn ? GentelmanOneBuiltInId : GentelmanOneId;
	}

	public string GetGentelmanTwoId(bool builtIn = true)
	{
		return builtIn ? GentelmanTwoBuiltInId : GentelmanTwoId;
	}

	public void SetGentelmanOneId(string id)
	{
		GentelmanOneId = id;
		GentelmanOneBuiltInId = id;
	}

	public void SetGentelmanTwoId(string id)
	{
		GentelmanTwoId = id;
		GentelmanTwoBuiltInId = id;
	}

	public string GetMyNetGentelmanId(bool builtIn)
	{
		return MyNetGentelmanId;
	}

	public string GetOpponentNetGentelmanId(bool builtIn)
	{
		return OpponentNetGentelmanId;
	}

	/// <summary>
	/// A blank placeholder picture named after the portrait index.
	/// </summary>
	public Sprite GetScenePortrait(int portraitIndex)
	{
		return OSAnimationManager.Placeholder("ScenePortrait" + portraitIndex);
	}

	public void LoadScene(string sceneName, bool withLoadingScreen = false)
	{
		// a scene loaded under the loading screen fades in, which hides it
		StartWithFadeIn |= withLoadingScreen;
		if (withLoadingScreen && LoadingScreen.Instance && !LoadingScreen.IsVisible)
		{
			LoadingScreen.Instance.Show();
		}
		SceneManager.LoadScene(sceneName);
	}

	/// <summary>
	/// Closes the confirm box shown now; true if there was one.
	/// </summary>
	public static bool TryCloseConfirmBox()
	{
		ConfirmBox box = ConfirmBox.ActiveInstance;
		if (box != null && box.gameObject.GetActive())
		{
			box.gameObject.SetActive(false);
			return true;
		}
		return false;
	}

	public GameObject GetNetController()
	{
		return NetController;
	}

	public void DestroyNetController()
	{
		if (NetController)
		{
			Destroy(NetController);
		}
		NetController = null;
	}

	public void ResetMultiplayerData()
	{
		WinLoseRematchReceived = false;
		WinLoseRandomRematchReceived = false;
		WinLoseAvailableScenes = null;
		WinLoseDisconnected = false;
		WinLosePlayerLeft = false;
		WinLosePlayerLeftInGame = false;
		NetWins = new int[2];
		MyNetGentelmanId = OpponentNetGentelmanId = null;
	}
}
