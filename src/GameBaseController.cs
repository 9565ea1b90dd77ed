using UnityEngine;

/// <summary>
/// The fight's controller. The fight's own rules (scoring, rounds' timing, who wins) are not here:
/// the round state and the current player are plain settable fields.
/// </summary>
public class GameBaseController : GameController
{
	public enum RoundState { INTRO, ROUND, END_ROUND, OUTRO }

	public static GameBaseController Instance;

	public GamePlayer[] Players = new GamePlayer[2];
	public RoundState State = RoundState.INTRO;
	public int CurrentPlayerIndex = 0;
	public bool Paused = false;

	public TestGrammarAtomsContainer _TestGrammarAtomsContainer;

	string SceneToLoad;

	new void Awake()
	{
		base.Awake();
		Instance = this;
		// a new fight starts with empty sentences
		foreach (Sentence sentence in AtomManager.Instance.CurrentSentences)
			sentence.Atoms.Clear();
	}

	void Start()
	{
		this.CameraController.SetFadeInProgress(0f);
		if (GameSettings.Instance.StartWithFadeIn)
			this.CameraController.FadeIn(0f);
		else
			this.OnFadedIn();
	}

	/// <summary>
	/// The intro ends with the fade-in: player 0's turn in the first round.
	/// </summary>
	public override void OnFadedIn()
	{
		base.OnFadedIn();
		if (State == RoundState.INTRO)
			State = RoundState.ROUND;
	}

	public bool IsDuringIntro() { return State == RoundState.INTRO; }
	public bool IsDuringRound() { return State == RoundState.ROUND; }
	public bool IsDuringEndRound() { return State == RoundState.END_ROUND; }
	public bool IsDuringOutro() { return State == RoundState.OUTRO; }

	public int GetCurrentPlayerIndex()
	{
		return CurrentPlayerIndex;
	}

	public void Pause()
	{
		Paused = true;
	}

	public void Resume()
	{
		Paused = false;
	}

	public void OnMainMenu()
	{
		FadeOutTo("menu");
	}

	public void OnRematch()
	{
		FadeOutTo(Application.loadedLevelName);
	}

	/// <summary>
	/// Ends the fight with the given player (0 or 1) as the winner and hands on to the next screen.
	/// In multiplayer "me" is this machine's player, else player 0.
	/// </summary>
	public void EndFight(int winnerIndex)
	{
		State = RoundState.OUTRO;
		GameSettings settings = GameSettings.Instance;
		int myIndex = settings.GameType == GameSettings.EGameType.MULTIPLAYER ? settings.NetGentelmanIndex : 0;
		bool won = winnerIndex == myIndex;
		settings.FinalWinner = won ? WinLoseController.WinLoseFinalWinner.ME : WinLoseController.WinLoseFinalWinner.OPPONENT;

		if (settings.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
		{
			CanvasController.Instance.ShowMenuAfterFight();
		}
		else if (settings.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			settings.WinLoseType = won ? WinLoseController.WinLose.MULTIPLAYER_WIN : WinLoseController.WinLose.MULTIPLAYER_LOSE;
			FadeOutTo("winlose");
		}
		else if (!won && settings.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
		{
			settings.WinLoseType = WinLoseController.WinLose.SINGLE_LOSE;
			FadeOutTo("winlose");
		}
		else
		{
			FadeOutTo("singlemodefinished");
		}
	}

	void FadeOutTo(string sceneName)
	{
		SceneToLoad = sceneName;
		// the next screen fades in, which hides the loading screen the fade-out shows
		GameSettings.Instance.StartWithFadeIn = true;
		this.CameraController.FadeOut(0f);
	}

	public override void OnFadedOut()
	{
		base.OnFadedOut();
		GameSettings.Instance.LoadScene(SceneToLoad);
	}
}
