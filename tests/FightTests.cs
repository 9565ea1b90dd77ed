/*
 * Drives the fight scene through Host commands and checks the controllers' state, the objects
 * under Canvas and what ends up in gamestate.json. Every entry point calls Fresh, which resets the
 * world through World.Fresh and keeps its directory in Dir; Saved later reads that directory.
 * Fresh can write a save first, so the menu and campaign read it. Fight loads the west stage
 * directly at 1920×1080, while Menu, Story, Versus and ThirdStage click through the menu,
 * selection and loading screen as a player would. Until and NextScene step single frames under a
 * cap, so a goal that is never reached shows up as a failed assertion rather than an endless loop.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The fight scene played through its turns, its menus and camera, and what it records.</summary>
public class FightTests
{
	/// <summary>
	/// Directory returned by the latest Fresh call, read by Saved to look for gamestate.json.
	/// </summary>
	static string Dir;

	/// <summary>
	/// Resets the world and, when save is not null, writes it as gamestate.json before any scene
	/// loads. With null there is no save file, so a later Saved() that returns true means some step
	/// in the test wrote one.
	/// </summary>
	static void Fresh(string save)
	{
		Dir = World.Fresh();
		if (save != null) File.WriteAllText(Path.Combine(Dir, "gamestate.json"), save);
	}

	/// <summary>
	/// Loads the west stage directly, with no menu and no loading screen, at 1920×1080.
	/// ResolutionMultiplier relies on that size for its multiplier of 3. One frame is stepped
	/// before GameBaseController.Instance is read.
	/// </summary>
	static GameBaseController Fight()
	{
		Fresh(null);
		StandInEngine.SetScreen(1920, 1080);
		Host.Load("west");
		Host.Frames(1);
		return GameBaseController.Instance;
	}

	// menu → mode → each click (fighters, stage, Play)
	static void Menu(string mode, string save, params string[] clicks)
	{
		Fresh(save);
		Host.Load("menu");
		// 60 frames let the menu come up before the mode button is clicked. Every click, here and
		// in the loop below, is followed by 120 frames for the next screen to settle.
		Run("frames 60", "click Canvas/Buttons/" + mode, "frames 120");
		foreach (string path in clicks)
			Run("click Canvas/" + path, "frames 120");
	}

	// ... then the fight, past the loading screen's fade-in
	static void Story(string save = null, string stage = "Stages/Stage1") { Menu("Story", save, "ButtonRight", stage, "Bottom/Right/Button"); Close(); }

	/// <summary>
	/// Versus with no save and ButtonRight clicked three times on the selection screen, then past
	/// the loading screen through Close.
	/// </summary>
	static void Versus() { Menu("Versus", null, "ButtonRight", "ButtonRight", "ButtonRight"); Close(); }

	/// <summary>
	/// 30 frames for the loading screen to appear before its close button is clicked, then 90
	/// frames for the fight's fade-in to run.
	/// </summary>
	static void Close() { Run("frames 30", "click LoadingScreen/Content/CloseButton", "frames 90"); }

	/// <summary>
	/// The condition is checked before each frame, so one that already holds costs no frames. At
	/// 900 frames the method returns without failing, and the test's next assertion is what reports
	/// the timeout.
	/// </summary>
	static void Until(System.Func<bool> condition) { for (int i = 0; i < 900 && !condition(); i++) Host.Frames(1); }

	static void Run(params string[] lines) { foreach (string line in lines) Host.Run(line); }

	/// <summary>
	/// Reads player's current sentence from AtomManager at the moment of the call, so a test sees
	/// what the clicks and frames before it produced.
	/// </summary>
	static System.Collections.Generic.List<Atom> Said(int player) { return AtomManager.Instance.CurrentSentences[player].Atoms; }

	static T Get<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

	static void Click(string path) { Host.Run("click " + path); }

	/// <summary>
	/// Tests that start with a null save use this to show that a menu action has written the state.
	/// </summary>
	static bool Saved() { return File.Exists(Path.Combine(Dir, "gamestate.json")); }

	// runs frames until the scene changes (at most 20 s)
	static string NextScene()
	{
		string from = Application.loadedLevelName;
		// The loop stops at 1200 frames (the 20 s above at 60 frames a second). On timeout the old
		// scene name is returned, so the caller's Assert.Equal fails showing where it stayed.
		for (int i = 0; i < 1200 && Application.loadedLevelName == from; i++)
			Host.Frames(1);
		return Application.loadedLevelName;
	}

	// the butler has won the first two stages, so the third (the professor, zombie) is open
	const string TwoStagesWon = """[{"FinishedConditions":{"List":[0]}},{"FinishedConditions":{"List":[0]}}]""";

	/// <summary>
	/// Puts stages in the butler's CampaignStageData inside a save and starts Story on Stage3. A
	/// test can pass a list that has a third entry in order to replay that stage.
	/// </summary>
	static void ThirdStage(string stages = TwoStagesWon) { Story("""{"Gentelmans":{"butler":{"CampaignStageData":""" + stages + "}}}", "Stages/Stage3"); }

	[Fact]
	public void ComputerPlaysCloudThenHandAndEndsWithNoChoice()
	{
		// the professor holds no comeback, so the computer builds a sentence
		ThirdStage();
		GameBaseController game = GameBaseController.Instance;
		// Player 0 ends its turn without playing anything, so player 1, the computer, moves next,
		// and player 0's sentence stays empty.
		Run("pad 0 EndSentence", "frames 1");
		Assert.Equal(1, game.GetCurrentPlayerIndex());
		Assert.Empty(Said(0));
		// the player's click does not join the computer's sentence
		Click("Canvas/Cloud/fin_ha");

		// After 61 frames the computer has played one atom, taken from the cloud, and that cloud
		// button is no longer interactable.
		Host.Frames(61);
		Assert.Equal("obj_farmer", Said(1).Single().ID);
		Assert.False(Get<Button>("Canvas/Cloud/obj_farmer").interactable);
		// Four more 61-frame steps finish the computer's sentence with a conjunction as its fourth
		// atom. With no choice left, the fight enters its end round with role 1 recorded as the
		// last to play.
		Host.Frames(61 * 4);
		Assert.Equal(new[] { "obj_farmer", "vp_dance", "obj_trousers", "con_and" }, Said(1).Select(a => a.ID));
		Assert.False(Get<Button>("Canvas/Player1/obj_trousers").interactable);
		Assert.True(game.IsDuringEndRound());
		Assert.Equal(1, Sentence.LastPlayedRoleIndex);
	}

	[Fact]
	public void PauseStopsStageAndSelectsResumeUnderKeys()
	{
		GameBaseController game = Fight();
		Transform train = Host.Find("Stage/Train").transform;
		// A key press comes before the pause, so the menu opens under key input, and Resume is
		// expected to be selected.
		StandInEngine.PressKey(KeyCode.DownArrow);
		Host.Frames(2);

		Click("Canvas/Pause");
		Assert.True(game.Paused);
		Assert.True(Host.Find("Canvas/InGameMenu").activeSelf);
		Assert.Equal(Host.Find("Canvas/InGameMenu/Resume"), EventSystem.current.currentSelectedGameObject);
		// A hand atom clicked during the pause does not reach player 0's sentence.
		Click("Canvas/Player0/obj_cow");
		Assert.Empty(Said(0));
		Host.Frames(2);
		// The x position is sampled two frames into the pause. After 60 more frames it must be
		// unchanged, which shows the stage's motion is halted.
		float x = train.localPosition.x;
		Host.Frames(60);
		Assert.Equal(x, train.localPosition.x);

		Click("Canvas/InGameMenu/Resume");
		// Fight started with no save, so the file existing here means Resume wrote it.
		Assert.True(Saved());
		Assert.False(game.Paused);
		Assert.False(Host.Find("Canvas/InGameMenu").activeSelf);
		Host.Frames(60);
		Assert.NotEqual(x, train.localPosition.x);
	}

	[Fact]
	public void VersusByKeysAndPadsEndsOnTheAfterFightMenu()
	{
		Versus();
		GameBaseController game = GameBaseController.Instance;
		// Escape opens the in-game menu and pauses the fight; pad 0's Menu action closes the menu
		// and unpauses.
		Run("key Escape", "frames 1");
		Assert.True(Host.Find("Canvas/InGameMenu").activeSelf && game.Paused);
		Run("pad 0 Menu", "frames 1");
		Assert.False(Host.Find("Canvas/InGameMenu").activeSelf || game.Paused);

		// player 0 by keys and its pad, player 1 by its pad on its turn
		Run("joysticks 0 1", "joysticks 1 1", "key RightArrow", "frames 2", "key Return", "frames 1");
		Assert.Equal("obj_cow", Said(0).Single().ID);
		// Player 1 ends its turn by pad with nothing played, and the turn returns to player 0.
		Run("pad 1 EndSentence", "frames 1");
		Assert.Equal(0, game.GetCurrentPlayerIndex());
		Run("pad 0 EndSentence", "frames 1", "pad 1 Comeback", "frames 1");
		Assert.True(Said(1).Single().IsComeback());

		// Waits up to 900 frames for a final winner. Player 1's comeback wins, which is recorded
		// as OPPONENT.
		Until(() => GameSettings.Instance.FinalWinner != WinLoseController.WinLoseFinalWinner.NONE);
		Assert.Equal(WinLoseController.WinLoseFinalWinner.OPPONENT, GameSettings.Instance.FinalWinner);
		Host.Frames(15);
		RectTransform panel = Get<RectTransform>("Canvas/MenuAfterFight/Panel");
		// 15 frames in, the after-fight panel is still sliding, with its y strictly between 0 and
		// 800. 30 frames later it rests at 0 over a half-transparent background.
		Assert.InRange(panel.anchoredPosition.y, 1f, 799f);
		Host.Frames(30);
		Assert.Equal(0f, panel.anchoredPosition.y);
		Assert.Equal(0.5f, Get<Image>("Canvas/MenuAfterFight/Background").color.a, 3);

		Click("Canvas/MenuAfterFight/Panel/Rematch");
		Assert.True(Saved());
		// After Rematch the state is saved and the menu's CanvasGroup stops taking input before
		// west loads again.
		Assert.False(Get<CanvasGroup>("Canvas/MenuAfterFight").interactable);
		Assert.Equal("west", NextScene());
	}

	[Theory]
	[InlineData("ChangeScene", "newselection", NewSelectionController.SelectionState.SCENE)]
	[InlineData("ChangeCharacter", "newselection", NewSelectionController.SelectionState.GENTELMAN)]
	[InlineData("MainMenu", "menu", null)]
	public void AfterFightMenuGoesToTheMenuAndOnToTheChoice(string button, string scene, NewSelectionController.SelectionState? state)
	{
		Versus();
		// Both players play a comeback, then 400 frames let the fight end and the after-fight menu
		// come up.
		Run("click Canvas/Player0/Comeback", "frames 1", "click Canvas/Player1/Comeback", "frames 400");
		Click("Canvas/MenuAfterFight/Panel/" + button);
		Assert.True(Saved());
		// Every button leads to the menu scene first. For the two Change buttons the menu then
		// goes on to newselection within 120 frames, in the selection state that the button asked
		// for.
		Assert.Equal("menu", NextScene());
		Host.Frames(120);
		Assert.Equal(scene, Application.loadedLevelName);
		// For MainMenu both sides are null, since no selection controller is read.
		Assert.Equal(state, scene == "menu" ? null : NewSelectionController.Instance.State);
		// Once the choice has been used, the flags that carried it are cleared and the loading
		// screen is gone.
		Assert.False(LoadingScreen.IsVisible || GameSettings.Instance.ChangeSceneAfterFight || GameSettings.Instance.ChangeCharacterAfterFight);
	}

	[Fact]
	public void StoryWinSpeaksScoresAndRecordsTheStage()
	{
		Story();
		GameBaseController game = GameBaseController.Instance;
		Assert.False(LoadingScreen.IsVisible);
		// Story has already closed the loading screen, so the round is running.
		Assert.True(game.IsDuringRound());
		// the other hand's atom waits for its owner's turn
		foreach (string atom in new[] { "Player0/obj_cow", "Player0/vp_fight", "Player1/obj_trousers", "Cloud/obj_farmer", "Player0/fin_sothere" })
			Click("Canvas/" + atom);
		Host.Frames(1);
		// Four of the five clicks land: the cloud atom joins player 0's sentence, the Player1 atom
		// does not, and the finisher passes the turn to player 1.
		Assert.Equal(new[] { "obj_cow", "vp_fight", "obj_farmer", "fin_sothere" }, Said(0).Select(a => a.ID));
		Assert.Equal(1, game.GetCurrentPlayerIndex());

		// the computer's loaded comeback (1) ends its sentence; the finisher (2) wins
		Until(() => game.IsDuringEndRound());
		Assert.True(Said(1).Single().IsComeback());
		// While player 0's sentence is being spoken the speaker index is 0. 125 frames later it
		// has moved to 1.
		Assert.Equal(0, PersonController.CurrentGameSentenceSpeakPlayerIndex);
		Host.Frames(125);
		Assert.Equal(1, PersonController.CurrentGameSentenceSpeakPlayerIndex);
		Assert.Equal("singlemodefinished", NextScene());
		GameState.GameData.StageData stage = GameState.Instance.Data.Gentelmans["butler"].CampaignStageData[0];
		// The win records conditions 0 and 1 as fresh for stage 0, and a best insult score of 2,
		// which is the finisher's value.
		Assert.Equal(new[] { 0, 1 }, stage.FreshFinishedConditions.List);
		Assert.Equal(2f, stage.StageStats.BestInsultScore);

		Run("frames 30", "click LoadingScreen/Content/CloseButton", "frames 120");
		Assert.Equal("You Win!", Get<Text>("Canvas/LabelContainer/Label").text);
		// Skip(4) passes the panel's first four texts. The remaining texts alternate between a
		// label and its value.
		Assert.Equal(new[] { "Best Insult Score", "2", "Total Combos", "0", "Comebacks Used", "0" },
			Host.Find("Canvas/SummaryPanel/Content").GetComponentsInChildren<Text>().Skip(4).Select(t => t.text));
		// the clicked close button is gone: Return accepts
		Run("key Return");
		Assert.Equal("singlemodeinfo", NextScene());
		Host.Frames(240);
		// 240 frames into the campaign screen the next stage can be chosen, and Stage1's first
		// parrot slot shows gold.
		Assert.True(Get<Selectable>("Canvas/Stages/Stage2").interactable);
		Assert.Equal("ParrotGold", Get<Image>("Canvas/Stages/Stage1/Content/Parrots/Slot0/Parrot").sprite.name);
	}

	[Fact]
	public void TheButlerBeatsTheDuchessAndHisSecondParrotUnlocksAtOnce()
	{
		// the mediocre comeback (none of his) came with the first parrot; the strong one needs two
		Story("""{"Gentelmans":{"butler":{"CampaignStageData":[{"FinishedConditions":{"List":[0]}}],"UnlockedComebackStrength":1}}}""", "Stages/Stage2");
		Assert.Equal("nursing", Application.loadedLevelName);
		// A single finisher click wins on the nursing stage.
		Click("Canvas/Player0/fin_indeed");
		Assert.Equal("singlemodefinished", NextScene());
		Run("frames 30", "click LoadingScreen/Content/CloseButton", "frames 120");
		Assert.True(Host.Find("Canvas/ComebackUnlockedHand").activeSelf);
		// The win raises UnlockedComebackStrength from 1 to 2, and the results show the
		// comeback-unlocked hand.
		Assert.Equal(2, GameState.Instance.Data.Gentelmans["butler"].UnlockedComebackStrength);
	}

	[Fact]
	public void LostStoryFightShowsTheSingleLose()
	{
		Story();
		// the cloud's finisher (1) ties the computer's comeback (1): the answer wins
		Click("Canvas/Cloud/fin_ha");
		// A lost story fight goes to winlose rather than singlemodefinished.
		Assert.Equal("winlose", NextScene());
		Run("frames 30", "click LoadingScreen/Content/CloseButton", "frames 120");
		Assert.Equal("You Lose", Get<Text>("Canvas/Labels/Header/LabelContainer/Subtitle").text);
		Assert.Equal("ParrotLose", Get<Image>("Canvas/WinLoseImage").sprite.name);
	}

	[Fact]
	public void WinningAFinishedLastStageAgainCountsOnlyItsNewConditionAndShowsNoCredits()
	{
		// The third stage already has condition 0 and the professor as its opponent, so this fight
		// is a replay.
		ThirdStage("""[{"FinishedConditions":{"List":[0]}},{"FinishedConditions":{"List":[0]}},{"FinishedConditions":{"List":[0]},"OpponentGentelmanID":"professor"}]""");
		Assert.Equal("zombie", Application.loadedLevelName);
		Click("Canvas/Player0/fin_indeed");
		Assert.Equal("singlemodefinished", NextScene());
		GameState.GameData.StageData stage = GameState.Instance.Data.Gentelmans["butler"].CampaignStageData[2];
		// under a minute, but 1.5 short of a best insult score of 3
		Assert.Equal(new[] { 0, 1 }, stage.FinishedConditions.List);
		// FinishedConditions adds 1 to the stored 0, while FreshFinishedConditions holds only the
		// new 1.
		Assert.Equal(new[] { 1 }, stage.FreshFinishedConditions.List);
		Host.Frames(60);
		// Replaying a finished last stage does not bring up the credits.
		Assert.False(Host.Find("Canvas/Credits").activeSelf);
	}

	[Fact]
	public void AStageFightTicksEachConditionItMeetsOnce()
	{
		// without a comeback: the win and the second condition
		Story();
		// The finisher alone wins the first stage with no comeback.
		Click("Canvas/Player0/fin_sothere");
		Assert.Equal("singlemodefinished", NextScene());
		Run("frames 30", "click LoadingScreen/Content/CloseButton", "frames 120");
		Assert.True(Host.Find("Canvas/ConditionCompletedHand").activeSelf);
		Run("key Return");
		Assert.Equal("singlemodeinfo", NextScene());
		Host.Frames(240);
		// The MainStage parrot count reads 2x after conditions 0 and 1.
		Assert.Equal("2x", Get<Text>("Canvas/Stages/MainStage/Content/Parrot/Count").text);

		// again with the butler's comeback: the third alone, the win not twice
		Run("click Canvas/Stages/Stage1", "frames 60", "click Canvas/Bottom/Right/Button", "frames 120");
		Close();
		Click("Canvas/Player0/Comeback");
		Assert.Equal("singlemodefinished", NextScene());
		// The comeback win meets the stored conditions again, but only one of them is new, so the
		// fresh count is 1. The parrot count then reaches 3x with all three conditions checked.
		Assert.Equal(1, GameSettings.Instance.FreshFinishedConditionsInLastGame);
		Run("frames 30", "click LoadingScreen/Content/CloseButton", "frames 120", "key Return");
		Assert.Equal("singlemodeinfo", NextScene());
		Host.Frames(240);
		Assert.Equal("3x", Get<Text>("Canvas/Stages/MainStage/Content/Parrot/Count").text);
		Assert.All(new[] { 1, 2, 3 }, n => Assert.True(Host.Find("Canvas/InfoPanels/StageInfo/Condition" + n + "/Check").activeSelf));
	}

	[Fact]
	public void MainMenuAsksFirstAndKeysReachEachButton()
	{
		GameBaseController game = Fight();
		StandInEngine.PressKey(KeyCode.DownArrow);
		// With keys active, Escape opens the pause menu and one DownArrow moves the selection from
		// Resume to MainMenu.
		Run("frames 2", "key Escape", "frames 1", "key DownArrow", "frames 2");
		Assert.Equal(Host.Find("Canvas/InGameMenu/MainMenu"), EventSystem.current.currentSelectedGameObject);
		// Return opens the confirm box, and two RightArrow presses end the selection on No.
		Run("key Return", "frames 1", "key RightArrow", "frames 2", "key RightArrow", "frames 2");
		Assert.Equal(Host.Find("Canvas/ConfirmBox/No"), EventSystem.current.currentSelectedGameObject);
		// Return on No closes the box, and the fight stays in west.
		Run("key Return", "frames 1");
		Assert.False(Host.Find("Canvas/ConfirmBox").activeSelf);
		Host.Frames(30);
		Assert.Equal("west", Application.loadedLevelName);
		// Escape closes the box, not the menu under it; Return presses the box's Yes
		Run("click Canvas/InGameMenu/MainMenu", "key Escape", "frames 1");
		Assert.False(Host.Find("Canvas/ConfirmBox").activeSelf);
		Assert.True(Host.Find("Canvas/InGameMenu").activeSelf && game.Paused);
		// With the box open, Return presses Yes, which saves the state and loads the menu.
		Run("click Canvas/InGameMenu/MainMenu", "key Return", "frames 1");
		Assert.True(Saved());
		Assert.Equal("menu", NextScene());
	}

	[Fact]
	public void ResolutionMultiplier()
	{
		Fight();
		CameraController cam = CameraController.Instance;
		Canvas canvas = Get<Canvas>("Canvas");
		// At 1920×1080 the camera multiplier and the canvas scale are both 3, and the camera
		// covers the whole screen.
		Assert.Equal(3f, cam.Multiplier);
		Assert.Equal(3.6f, cam.Camera.orthographicSize, 3);
		Assert.Equal(new Rect(0, 0, 1, 1), cam.Camera.rect);
		Assert.Equal(3f, canvas.scaleFactor);

		StandInEngine.SetScreen(1280, 720);
		Host.Frames(1);
		// At 1280×720 the multiplier drops to 2 and the canvas scale follows it.
		Assert.Equal(2f, cam.Multiplier);
		Assert.Equal(2f, canvas.scaleFactor);

		StandInEngine.SetScreen(1000, 1080);
		Host.Frames(1);
		Assert.Equal(2f, cam.Multiplier);
		// At 1000×1080 the multiplier stays 2 and the viewport is letterboxed: 820 of the 1080
		// pixels tall and centred, so y = (1 − 820/1080)/2 ≈ 0.120.
		Assert.Equal(820f / 1080f, cam.Camera.rect.height, 4);
		Assert.Equal((1f - 820f / 1080f) / 2f, cam.Camera.rect.y, 4);

		StandInEngine.SetScreen(900, 500);
		Host.Frames(1);
		// At 900×500 the multiplier is no longer a whole number, 900/690 ≈ 1.304, and the canvas
		// scale still matches it.
		Assert.Equal(900f / 690f, cam.Multiplier, 4);
		Assert.Equal(cam.Multiplier, canvas.scaleFactor);
	}

	[Fact]
	public void FadesWithMusicAndLoadingScreen()
	{
		// Stops one click short of Versus so that the last click is made here, and NextScene
		// returns the moment west loads, before any fixed wait.
		Menu("Versus", null, "ButtonRight", "ButtonRight");
		Click("Canvas/ButtonRight");
		Assert.Equal("west", NextScene());
		Host.Frames(30);
		GameBaseController game = GameBaseController.Instance;
		CameraController cam = CameraController.Instance;
		AudioSource music = SceneController.Instance.InGameMusic;
		// 30 frames after the load, the music is partway through its fade and the loading screen
		// is still showing.
		Assert.InRange(music.volume, 0.2f, 0.8f);
		Assert.True(LoadingScreen.IsVisible);
		Run("click LoadingScreen/Content/CloseButton", "frames 30");
		// Closing the loading screen starts the camera fade-in. The round begins only when the
		// fade finishes, about 32 frames later.
		Assert.InRange(cam.FadeInProgress, 0.2f, 0.8f);
		Assert.False(game.IsDuringRound() || LoadingScreen.IsVisible);
		Host.Frames(32);
		Assert.True(game.IsDuringRound());	// the controller's OnFadedIn

		Run("click Canvas/Pause", "click Canvas/InGameMenu/MainMenu", "click Canvas/ConfirmBox/Yes", "frames 4");
		// Yes starts the camera fade-out and its sound. Six frames later the loading screen is
		// back and the music is fading, while the scene is still west.
		Assert.InRange(cam.FadeInProgress, 0.01f, 0.99f);
		Assert.Contains(SoundManager.Instance.MenuSounds, s => s.clip.name == "ScreenFadeOut" && s.isPlaying);
		Host.Frames(6);
		Assert.True(LoadingScreen.IsVisible);
		Assert.InRange(music.volume, 0.01f, 0.99f);
		Assert.Equal("west", Application.loadedLevelName);
		Assert.Equal("menu", NextScene());
	}
}
