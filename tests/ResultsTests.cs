/*
 * Checks the single-player results screen: its labels, portraits, statistics and hands, where its
 * bottom buttons lead, the credits after the last stage, and the return to the menu after
 * inactivity. Won plays the full route from the menu with a given save, stage and winning click,
 * and stops once the loading screen over the results is closed. Results instead loads
 * multijoining, lets the caller set GameSettings by hand, and loads the results directly. Starts
 * counts how often a sound begins over a number of frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Winner = WinLoseController.WinLoseFinalWinner;

/// <summary>The results screen after a single-player fight, reached by a story fight won from the menu.</summary>
public class ResultsTests
{
	/// <summary>The persistent objects set by hand as no fight can leave them, then the results.</summary>
	static string Results(Action<GameSettings> fight)
	{
		string dir = World.Fresh();
		Host.Load("multijoining");
		// FinalWinner is set to ME before fight runs, so an action that leaves it alone gets a
		// win. The world directory is returned for World.AddMod.
		GameSettings.Instance.FinalWinner = Winner.ME;
		fight(GameSettings.Instance);
		Host.Load("singlemodefinished");
		return dir;
	}

	/// <summary>The menu, the butler's story (save: earlier progress), that stage, the mouse moved and a click, on to the results.</summary>
	static void Won(string save, int stage, string click, string inactiveSeconds = null)
	{
		File.WriteAllText(Path.Combine(World.Fresh(), "gamestate.json"), save);
		// A null value removes the variable, so a limit set by one test does not carry over into
		// the next.
		Environment.SetEnvironmentVariable("GAME_INACTIVE_SECONDS", inactiveSeconds);
		Host.Load("menu");
		Run("frames 60", "click Canvas/Buttons/Story", "frames 120", "click Canvas/ButtonRight", "frames 120", "click Canvas/Stages/Stage" + stage, "frames 120",
			"click Canvas/Bottom/Right/Button", "frames 150", "click LoadingScreen/Content/CloseButton", "frames 90", "mouse 1 1", "click Canvas/" + click);
		// Waits up to 1200 frames for the results scene, then 30 frames for its loading screen
		// before closing it.
		for (int i = 0; i < 1200 && Application.loadedLevelName != "singlemodefinished"; i++) Host.Frames(1);
		Run("frames 30", "click LoadingScreen/Content/CloseButton");
	}

	static void Run(params string[] lines) { foreach (string line in lines) Host.Run(line); }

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
			// Only rising edges of isPlaying are counted, so a sound already playing when counting
			// starts is not counted until it stops and starts again.
			if (source.isPlaying && !was) starts++;
			was = source.isPlaying;
		}
		return starts;
	}

	[Fact]
	public void StoryWinShowsStatisticsAndAHandPerNews()
	{
		// 2 parrots: the campaign screen unlocks 3 comebacks; the strong one beats the duchess
		Won("""{"Gentelmans":{"butler":{"CampaignStageData":[{"FinishedConditions":{"List":[0,1]}}]}}}""", 2, "Player0/Comeback");

		// The button finish sound starts three times within 200 frames.
		Assert.Equal(3, Starts("SoundManager/ButtonFinish", 200));
		Assert.Equal("You Win!", Text("LabelContainer/Label"));
		Assert.Equal("FaceWin", Find("Face").GetComponent<Image>().sprite.name);
		Assert.Equal(("Butler", "Duchess"), (Text("LeftPortrait/Name"), Text("RightPortrait/Name")));
		Assert.Equal("Duchess", Find("RightPortrait/Image").GetComponent<Image>().sprite.name);
		Assert.Equal(new[] { "Cliffhangers", "0", "Time In Game", "00:02", "Best Insult Score", "4", "Total Combos", "0", "Comebacks Used", "1" },
			Find("SummaryPanel/Content").GetComponentsInChildren<Text>().Select(t => t.text));
		foreach (string hand in new[] { "ConditionCompletedHand", "ComebackUnlockedHand", "NewUnlockHand" })
			Assert.Equal(0.5f, Find(hand).GetComponent<RectTransform>().pivot.x);
		Assert.Equal((0, 0), (GameSettings.Instance.FreshFinishedConditionsInLastGame, GameSettings.Instance.FreshUnlockedComebacksInLastGame));
	}

	[Theory]
	[InlineData(Winner.OPPONENT, "You Lose")]
	[InlineData(Winner.NONE, "Match Abandoned")]
	public void LoseAndAbandonedShowTheLoseFace(Winner winner, string label)
	{
		// A local multiplayer game with the given winner. Neither a loss nor an abandoned match
		// shows the condition hand.
		Results(s => { s.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER; s.FinalWinner = winner; });
		Host.Frames(60);
		Assert.Equal(label, Text("LabelContainer/Label"));
		Assert.Equal("FaceLose", Find("Face").GetComponent<Image>().sprite.name);
		Assert.False(Find("ConditionCompletedHand").activeSelf);
	}

	[Fact]
	public void StoryLeftPlaysTheStageAgain()
	{
		Won("{}", 1, "Player0/fin_sothere");
		Host.Frames(120);
		Click("Bottom/Left/Button", 120);
		Assert.Equal("west", Application.loadedLevelName);
		// The left button replays the stage: it loads west with StartWithFadeIn set.
		Assert.True(GameSettings.Instance.StartWithFadeIn);
	}

	[Fact]
	public void OtherModesGoBackToTheMenuOrOnToSelection()
	{
		Results(s => s.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER);
		Host.Frames(60);
		// Outside story mode both the left and centre buttons read Back, and the left one goes to
		// the menu.
		Assert.Equal(("Back", "Back"), (Text("Bottom/Left/Button/Text"), Text("Bottom/Center/Button/Text")));
		Click("Bottom/Left/Button", 60);
		Assert.Equal("menu", Application.loadedLevelName);

		// Mods are loaded again even when they already were.
		string dir = Results(s => s.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER);
		Host.Frames(60);
		// The mod is added after the results have loaded. The right button still finds m1 among
		// the workshop gentlemen once newselection opens.
		World.AddMod(dir);
		Click("Bottom/Right/Button", 120);
		Assert.Equal("newselection", Application.loadedLevelName);
		Assert.True(GentelmenListManager.WorkshopGentelmen.ContainsKey("m1"));
	}

	[Fact]
	public void CreditsCloseWithTheCentreButtonOnceItIsUp()
	{
		Won("""{"Gentelmans":{"butler":{"CampaignStageData":[{"FinishedConditions":{"List":[0]}},{"FinishedConditions":{"List":[0]}}]}}}""", 3, "Player0/fin_indeed");
		// neither Return nor pad Y acts over the credits
		Run("frames 200", "joysticks 0 1", "key Return", "frames 2", "pad 0 YButton", "frames 418");
		// After 620 frames the credits are up, the left portrait sits off screen at −600 and the
		// centre button is hidden below at −100.
		Assert.True(Find("Credits").activeSelf);
		Assert.Equal(-600f, Find("LeftPortrait").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(-100f, Find("Bottom/Center").GetComponent<RectTransform>().anchoredPosition.y);
		Host.Frames(50);
		Assert.False(Center.interactable);
		Host.Frames(30);
		// The centre button becomes interactable between 50 and 80 frames later, once it has risen
		// to 0.
		Assert.True(Center.interactable);
		Assert.Equal(0f, Find("Bottom/Center").GetComponent<RectTransform>().anchoredPosition.y);

		Click("Bottom/Center/Button", 60);
		// Closing the credits clears IsShowingCreditsAfterLastUnlock and brings the portrait back
		// to 0. 60 frames later the campaign hand is showing and the butler's voice line is
		// playing.
		Assert.False(Find("Credits").activeSelf);
		Assert.False(GameSettings.Instance.IsShowingCreditsAfterLastUnlock);
		Assert.Equal(0f, Find("LeftPortrait").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal("Butler", Text("LeftPortrait/Name"));
		Host.Frames(60);
		Assert.True(Find("CampaignCompletedHand").activeSelf);
		Assert.Equal("butler_HAHA", VOPlayer.Instance.Voice.clip.name);
	}

	[Fact]
	public void InactivityLeadsToTheMenu()
	{
		// the fight's last 8 s without input count
		Won("{}", 1, "Player0/fin_sothere", "10");
		Host.Frames(60);
		// Moving the mouse restarts the count: 540 frames later the results are still up, and
		// within 120 more frames the menu has loaded.
		Host.Run("mouse 10 10");
		Host.Frames(540);
		Assert.Equal("singlemodefinished", Application.loadedLevelName);
		Host.Frames(120);
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
