using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fight's controller: deals the atoms at the start, passes the turns, speaks and scores the
/// one round, records what the fight gives and hands on.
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

	// the buttons a deal makes, each row under its container (the cloud, a player)
	public CloudButton CloudButtonTemplate;
	public HandButton HandButtonTemplate;
	public float SpeakTime = 2f;
	public float OutroTime = 2f;

	string SceneToLoad;
	float Timer, RoundTime;
	int Winner;

	new void Awake()
	{
		base.Awake();
		Instance = this;
	}

	void Start()
	{
		Deal();
		if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
			gameObject.AddComponent<AIController>();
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
		Timer = 0f;
	}

	/// <summary>
	/// The sheet's and the mods' atoms of this scene: fighter atoms to that fighter's hand, cloud
	/// atoms to the cloud, the other sentence atoms to the hands in turn; one use of each comeback
	/// strength the fighters hold.
	/// </summary>
	void Deal()
	{
		AtomManager atoms = AtomManager.Instance;
		atoms.PrepareGame();
		atoms.CurrentCloud.Clear();
		string[] fighters = { GameSettings.Instance.GetGentelmanOneId(), GameSettings.Instance.GetGentelmanTwoId() };
		List<HandButton>[] hands = { new List<HandButton>(), new List<HandButton>() };
		int dealt = 0;
		foreach (Atom atom in atoms.Atoms)
		{
			if (atom.IsSceneRestricted() && atom.SceneRestricted.ToLower() != Application.loadedLevelName)
				continue;
			// a fighter's own atom only when that fighter fights
			if (atom.IsGentelmanRestricted() && System.Array.IndexOf(fighters, atom.GentelmanRestricted.ToLower()) < 0)
				continue;
			if (atom.GiveToCloud)
			{
				atoms.CurrentCloud.Add(atom);
				Cloud.Instance.CloudButtons.Add(MakeButton(CloudButtonTemplate, Cloud.Instance.transform, atom, Cloud.Instance.CloudButtons.Count));
			}
			else if (atom.IsObject() || atom.IsVerbphrase() || atom.IsConnector() || atom.IsFinisher())
			{
				int p = atom.IsGentelmanRestricted() ? System.Array.IndexOf(fighters, atom.GentelmanRestricted.ToLower()) : dealt++ % 2;
				hands[p].Add(MakeButton(HandButtonTemplate, Players[p].transform, atom, hands[p].Count));
			}
		}
		for (int p = 0; p < 2; p++)
		{
			Players[p].Hand = hands[p].ToArray();
			atoms.ResetPlayerComebacks(p);
			foreach (KeyValuePair<Atom.ComebackStrengthType, AtomList> pair in atoms.CurrentPlayerComebacks[p])
				Players[p].MyComebackPanel.Loaded[(int)pair.Key] = pair.Value.List.Count > 0;
		}
	}

	T MakeButton<T>(T template, Transform row, Atom atom, int index) where T : AtomButton
	{
		T button = Instantiate(template, row);
		button.name = atom.ID;
		RectTransform rect = (RectTransform)button.transform;
		rect.anchoredPosition = new Vector2(index * rect.sizeDelta.x, 0);
		button.AtomHolder.Atom = atom;
		button.GetComponentInChildren<Text>().text = atom.Text;
		return button;
	}

	new void Update()
	{
		OSInputController input = OSInputController.Instance;
		GameSettings settings = GameSettings.Instance;
		// the online opponent left or the connection is lost: the results screen shows it
		if (OpponentAbandoned || Disconnected || settings.WinLosePlayerLeft)
		{
			enabled = false;
			settings.WinLosePlayerLeft |= OpponentAbandoned;
			settings.WinLosePlayerLeftInGame |= OpponentAbandonedInGame;
			settings.WinLoseDisconnected = Disconnected;
			FadeOutTo("winlose");
			return;
		}
		if (State != RoundState.OUTRO && (Input.GetKeyDown(KeyCode.Escape) || input.IsMenu()))
		{
			input.UpdateMenu();
			// an open confirm box closes first
			if (!CanvasController.Instance.Menu.gameObject.activeSelf)
				CanvasController.Instance.OnPause();
			else if (!GameSettings.TryCloseConfirmBox())
				CanvasController.Instance.OnResume();
		}
		if (Paused)
			return;
		Timer += Time.deltaTime;
		if (State == RoundState.ROUND)
		{
			bool human = IsHuman(CurrentPlayerIndex);
			if (AtomManager.Instance.CurrentSentences[CurrentPlayerIndex].Atoms.Exists(atom => atom.IsEndingAtom()) || human && input.IsEndSentence(CurrentPlayerIndex))
				EndTurn();
			else if (human && input.IsComeback(CurrentPlayerIndex))
				Players[CurrentPlayerIndex].MyComebackPanel.OnClick();
		}
		else if (State == RoundState.END_ROUND && Timer >= SpeakTime)
		{
			Timer = 0f;
			if (PersonController.CurrentGameSentenceSpeakPlayerIndex == 0)
				PersonController.CurrentGameSentenceSpeakPlayerIndex = 1;
			else
			{
				// the higher score wins; a tie goes to the answer
				Winner = Score(0) > Score(1) ? 0 : 1;
				State = RoundState.OUTRO;
			}
		}
		else if (State == RoundState.OUTRO && Timer >= OutroTime)
		{
			enabled = false;
			Record();
			EndFight(Winner);
		}
	}

	/// <summary>
	/// Ends the current player's turn: player 0's passes to player 1, player 1's ends the round.
	/// Online, this machine's sentence goes to the other one in one call.
	/// </summary>
	public void EndTurn()
	{
		Sentence.LastPlayedRoleIndex = CurrentPlayerIndex;
		if (IsRemote(1 - CurrentPlayerIndex))
			GameSettings.Instance.GetNetController().GetComponent<PhotonView>().RPC("OnOpponentSentence", PhotonTargets.Others, string.Join(",", AtomManager.Instance.CurrentSentences[CurrentPlayerIndex].Atoms.ConvertAll(atom => atom.ID)));
		if (CurrentPlayerIndex == 0)
		{
			CurrentPlayerIndex = 1;
			return;
		}
		State = RoundState.END_ROUND;
		RoundTime = Timer;
		Timer = 0f;
		PersonController.CurrentGameSentenceSpeakPlayerIndex = 0;
	}

	/// <summary>
	/// Whether a player here may add atoms to that player's sentence now: on its turn in the round,
	/// not paused, unless it is the computer or the online opponent.
	/// </summary>
	public bool CanPlay(int playerIndex)
	{
		return State == RoundState.ROUND && !Paused && playerIndex == CurrentPlayerIndex && IsHuman(playerIndex);
	}

	int MyIndex()
	{
		return GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER ? GameSettings.Instance.NetGentelmanIndex : 0;
	}

	// played here by keys and pads: both players in a local fight, else this machine's player
	bool IsHuman(int playerIndex)
	{
		return GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER || playerIndex == MyIndex();
	}

	bool IsRemote(int playerIndex)
	{
		return GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && playerIndex != MyIndex();
	}

	float Score(int playerIndex)
	{
		float score = 0f;
		foreach (Atom atom in AtomManager.Instance.CurrentSentences[playerIndex].Atoms)
			score += atom.FinisherScore;
		return score;
	}

	/// <summary>
	/// Player 0's statistics; a won story fight finishes once each condition of the stage whose rule
	/// the statistics meet, unlocks the comebacks its parrots now reach, and shows the credits when
	/// the stage's first finished condition completes the campaign.
	/// </summary>
	void Record()
	{
		GameSettings settings = GameSettings.Instance;
		GameState state = GameState.Instance;
		state.LastGameStats = new GameState.GameData.GameStatsData
		{
			TotalTimeInGame = RoundTime,
			BestInsultScore = Score(0),
			TotalComebacksUsed = AtomManager.Instance.CurrentSentences[0].Atoms.FindAll(atom => atom.IsComeback()).Count
		};
		if (Winner == 0 && settings.GameType == GameSettings.EGameType.SINGLEPLAYER && settings.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
		{
			string id = settings.GetGentelmanOneId();
			GameState.GameData.StageData stage = state.Data.GetOrGreateGentelman(id).CampaignStageData[settings.CurrentCampaignStageIndex];
			Google2u.SingleModeRow row = Google2u.SingleMode.Instance.Rows[settings.CurrentCampaignStageIndex];
			System.Predicate<GameState.GameData.GameStatsData>[] rules = { row._Rule1, row._Rule2, row._Rule3 };
			int finished = stage.FinishedConditions.List.Count;
			for (int condition = 0; condition < rules.Length; condition++)
			{
				if (!stage.FinishedConditions.List.Contains(condition) && rules[condition](state.LastGameStats))
				{
					stage.FinishedConditions.List.Add(condition);
					stage.FreshFinishedConditions.List.Add(condition);
					settings.FreshFinishedConditionsInLastGame++;
				}
			}
			if (stage.FinishedConditions.List.Count > finished)
			{
				state.CheckCanCollectNewReward(settings.CurrentCampaignStageIndex);
				if (finished == 0 && state.IsCareerCompleted(id))
					settings.IsShowingCreditsAfterLastUnlock = true;
			}
			stage.StageStats = state.LastGameStats;
		}
		state.Save();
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

	/// <summary>
	/// Leaving an online fight tells the opponent and ends the session.
	/// </summary>
	public void OnMainMenu()
	{
		GameSettings settings = GameSettings.Instance;
		if (settings.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			settings.GetNetController().GetComponent<PhotonView>().RPC("OnPlayerLeft", PhotonTargets.Others, true);
			settings.ResetMultiplayerData();
			OSNetController.Get().Disconnect();
			settings.DestroyNetController();
		}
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
		bool won = winnerIndex == MyIndex();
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
