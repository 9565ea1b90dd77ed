using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Winner = WinLoseController.WinLoseFinalWinner;

/// <summary>The results screen after a single-player fight (issue 10), each job from "singlemodefinished".</summary>
public class ResultsTests
{
	// The butler's campaign, every stage with a golden parrot.
	const string CareerDone = """{"Gentelmans":{"butler":{"CampaignStageData":[{"FinishedConditions":{"List":[0]}},{"FinishedConditions":{"List":[1]}},{"FinishedConditions":{"List":[0,2]}}]}}}""";

	/// <summary>The persistent objects as a fight leaves them (a story win on stage 1 by default), then the results.</summary>
	static string Results(Action<GameSettings> fight, string save = null)
	{
		string dir = World.Fresh();
		if (save != null) File.WriteAllText(Path.Combine(dir, "gamestate.json"), save);
		Host.Load("multijoining");
		GameSettings.Instance.FinalWinner = Winner.ME;
		fight(GameSettings.Instance);
		Host.Load("singlemodefinished");
		return dir;
	}

	static GameObject Find(string path) { return Host.Find("Canvas/" + path); }
	static string Text(string path) { return Find(path).GetComponent<Text>().text; }
	static void Click(string path, int frames) { StandInEngine.Click(Find(path)); Host.Frames(frames); }
	static SelectionBottomButton Center { get { return Find("Bottom/Center/Button").GetComponent<SelectionBottomButton>(); } }

	/// <summary>Steps frames frames; how many times the sound at path started.</summary>
	static int Starts(string path, int frames)
	{
		AudioSource source = Host.Find(path).GetComponent<AudioSource>();
		int starts = 0;
		bool was = source.isPlaying;
		for (int i = 0; i < frames; i++)
		{
			Host.Frames(1);
			if (source.isPlaying && !was) starts++;
			was = source.isPlaying;
		}
		return starts;
	}

	[Fact]
	public void J20a_StoryWinShowsStatisticsAndAHandPerNews()
	{
		Results(s =>
		{
			s.FreshFinishedConditionsInLastGame = 1;
			s.FreshUnlockedComebacksInLastGame = 2;
			GameSettings.IsSomeFreshNewUnlock = true;
			GameState.Instance.LastGameStats = new GameState.GameData.GameStatsData
				{ TotalCliffhangers = 3, TotalTimeInGame = 125.6f, BestInsultScore = 7, TotalCombos = 2, TotalComebacksUsed = 1 };
		}, CareerDone);

		Assert.Equal(4, Starts("SoundManager/ButtonFinish", 180));
		Assert.Equal("You Win!", Text("LabelContainer/Label"));
		Assert.Equal("FaceWin", Find("Face").GetComponent<Image>().sprite.name);
		Assert.Equal(("Butler", "Captain"), (Text("LeftPortrait/Name"), Text("RightPortrait/Name")));
		Assert.Equal("Captain", Find("RightPortrait/Image").GetComponent<Image>().sprite.name);
		Assert.Equal(new[] { "Cliffhangers", "3", "Time In Game", "02:06", "Best Insult Score", "7", "Total Combos", "2", "Comebacks Used", "1" },
			Find("SummaryPanel/Content").GetComponentsInChildren<Text>().Select(t => t.text));
		foreach (string hand in new[] { "ConditionCompletedHand", "ComebackUnlockedHand", "CampaignCompletedHand", "NewUnlockHand" })
			Assert.Equal(0.5f, Find(hand).GetComponent<RectTransform>().pivot.x);
		Assert.Equal("butler_HAHA", VOPlayer.Instance.Voice.clip.name);
		Assert.Equal((0, 0), (GameSettings.Instance.FreshFinishedConditionsInLastGame, GameSettings.Instance.FreshUnlockedComebacksInLastGame));
	}

	[Theory]
	[InlineData(Winner.OPPONENT, "You Lose")]
	[InlineData(Winner.NONE, "Match Abandoned")]
	public void J20b_LoseAndAbandonedShowTheLoseFace(Winner winner, string label)
	{
		Results(s => { s.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER; s.FinalWinner = winner; });
		Host.Frames(60);
		Assert.Equal(label, Text("LabelContainer/Label"));
		Assert.Equal("FaceLose", Find("Face").GetComponent<Image>().sprite.name);
		Assert.False(Find("ConditionCompletedHand").activeSelf);
	}

	[Fact]
	public void J20c_StoryLeftPlaysTheStageAgainEscapeGoesBack()
	{
		Results(s => s.CurrentCampaignStageIndex = 1);
		Host.Frames(60);
		Click("Bottom/Left/Button", 120);
		Assert.Equal("nursing", Application.loadedLevelName);
		Assert.True(GameSettings.Instance.StartWithFadeIn);

		Results(s => { });
		Host.Frames(60);
		StandInEngine.PressKey(KeyCode.Escape);
		Host.Frames(60);
		Assert.Equal("singlemodeinfo", Application.loadedLevelName);
	}

	[Fact]
	public void J20d_OtherModesGoBackToTheMenuOrOnToSelection()
	{
		Results(s => s.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER);
		Host.Frames(60);
		Assert.Equal(("Back", "Back"), (Text("Bottom/Left/Button/Text"), Text("Bottom/Center/Button/Text")));
		Click("Bottom/Left/Button", 60);
		Assert.Equal("menu", Application.loadedLevelName);

		// Mods are loaded again even when they already were.
		string dir = Results(s => s.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER);
		Host.Frames(60);
		World.AddMod(dir);
		Click("Bottom/Right/Button", 120);
		Assert.Equal("newselection", Application.loadedLevelName);
		Assert.True(GentelmenListManager.WorkshopGentelmen.ContainsKey("m1"));
	}

	[Fact]
	public void J20e_CreditsCloseWithTheCentreButtonOnceItIsUp()
	{
		Results(s => s.IsShowingCreditsAfterLastUnlock = true);
		Host.Frames(650);
		Assert.True(Find("Credits").activeSelf);
		Assert.Equal(-600f, Find("LeftPortrait").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(-100f, Find("Bottom/Center").GetComponent<RectTransform>().anchoredPosition.y);
		Host.Frames(50);
		Assert.False(Center.interactable);
		Host.Frames(30);
		Assert.True(Center.interactable);
		Assert.Equal(0f, Find("Bottom/Center").GetComponent<RectTransform>().anchoredPosition.y);

		Click("Bottom/Center/Button", 60);
		Assert.False(Find("Credits").activeSelf);
		Assert.False(GameSettings.Instance.IsShowingCreditsAfterLastUnlock);
		Assert.Equal(0f, Find("LeftPortrait").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal("Butler", Text("LeftPortrait/Name"));
	}

	[Fact]
	public void J20f_InactivityLeadsToTheMenu()
	{
		World.Fresh();
		Environment.SetEnvironmentVariable("GAME_INACTIVE_SECONDS", "5");
		Host.Load("multijoining");
		GameSettings.Instance.FinalWinner = Winner.ME;
		Host.Load("singlemodefinished");
		Host.Frames(240);
		Host.Run("mouse 10 10");
		Host.Frames(240);
		Assert.Equal("singlemodefinished", Application.loadedLevelName);
		Host.Frames(120);
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
