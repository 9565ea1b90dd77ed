using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The campaign screen, each test from "singlemodeinfo" with a save made for it.</summary>
public class CampaignTests
{
	// The butler finished stage 1 with conditions 1 and 3, the third not yet shown.
	const string Stage1Done = """{"Gentelmans":{"butler":{"CampaignStageData":[{"FinishedConditions":{"List":[0,2]},"FreshFinishedConditions":{"List":[2]},"OpponentGentelmanID":"captain"}]}}}""";

	static void Open(string save, string fighter = "butler")
	{
		// A null save leaves the fresh folder without gamestate.json, which the tests treat as a
		// new player.
		string dir = World.Fresh();
		if (save != null) File.WriteAllText(Path.Combine(dir, "gamestate.json"), save);
		Host.Load("singlemodeinfo");
		GameSettings.Instance.SetGentelmanOneId(fighter);
	}

	static GameObject Find(string path) { return Host.Find("Canvas/" + path); }
	static string Text(string path) { return Find(path).GetComponent<Text>().text; }
	static bool Interactable(string path) { return Find(path).GetComponent<Selectable>().interactable; }
	/// <summary>
	/// Condition numbers here start at 1, while the save's condition lists start at 0: Stage1Done's
	/// [0, 2] shows ticks 1 and 3.
	/// </summary>
	static Image Tick(int condition) { return Find("InfoPanels/StageInfo/Condition" + condition + "/Check").GetComponent<Image>(); }
	static void Click(string path, int frames) { StandInEngine.Click(Find(path)); Host.Frames(frames); }
	static void Key(KeyCode key, int frames) { StandInEngine.PressKey(key); Host.Frames(frames); }

	/// <summary>Steps up to frames frames; true once the named menu sound plays.</summary>
	static bool Heard(string sound, int frames)
	{
		AudioSource source = Host.Find("SoundManager/" + sound).GetComponent<AudioSource>();
		// The check comes after each step, so a sound that is already playing only counts once a
		// frame has passed. False means it was not playing after any of the frames.
		for (int i = 0; i < frames; i++)
		{
			Host.Frames(1);
			if (source.isPlaying) return true;
		}
		return false;
	}

	static string[] InfoRows()
	{
		// The first four Text components, in hierarchy order, are dropped; the rest are the row
		// texts the tests compare.
		return Find("InfoPanels/GentelmanInfo/Rows").GetComponentsInChildren<Text>().Skip(4).Select(t => t.text).ToArray();
	}

	static string[] RowIcons()
	{
		// Only images named IconImage count, giving one sprite name per comeback row.
		return Find("InfoPanels/GentelmanInfo/Rows").GetComponentsInChildren<Image>().Where(i => i.name == "IconImage").Select(i => i.sprite.name).ToArray();
	}

	[Fact]
	public void StagesAndParrotsFollowTheSave()
	{
		Open(Stage1Done);
		Host.Frames(30);
		Image fresh = Find("Stages/Stage1/Content/Parrots/Slot2/Parrot").GetComponent<Image>();
		// The fresh parrot of slot 2 starts 300 units up and must be at 0 by the later check, with
		// its trophy sound within 90 frames.
		Assert.Equal(300f, fresh.rectTransform.anchoredPosition.y);
		Assert.True(Heard("ParrotTrophyMain", 90));
		Host.Frames(30);

		Assert.Equal("Stage 2/3", Text("LabelContainer/Label"));
		// Stage1Done finished conditions 0 and 2, so slots 1 and 3 are gold and slot 2 is
		// disabled.
		Assert.Equal(new[] { "ParrotGold", "ParrotDisabled", "ParrotGold" },
			Find("Stages/Stage1").GetComponentsInChildren<Image>().Where(i => i.name == "Parrot").Select(i => i.sprite.name));
		Assert.Equal(0f, fresh.rectTransform.anchoredPosition.y);
		// When the last slot has dropped in, the newly reached stage 2 lights its frame, then opens.
		StageElement stage2 = Find("Stages/Stage2").GetComponent<StageElement>();
		Assert.False(Interactable("Stages/Stage2"));
		// Stage 2 lights its frame within 15 frames but only becomes interactable 45 frames later.
		Host.Frames(15);
		Assert.Same(stage2.ActiveFrameSprite, stage2.FrameImage.sprite);
		Assert.False(Interactable("Stages/Stage2"));
		Host.Frames(45);
		Assert.True(Interactable("Stages/Stage2"));
		Assert.False(Interactable("Stages/Stage3"));
		// The count reads 2x for the two finished conditions of Stage1Done.
		Assert.Equal("2x", Text("Stages/MainStage/Content/Parrot/Count"));
	}

	[Fact]
	public void ChoosingAStageShowsItsSceneConditionsAndPlay()
	{
		Open(Stage1Done);
		Host.Frames(60);
		// Back from a fight the stage with fresh parrots is chosen; its fresh tick fills once.
		Assert.Equal("The Wild West - Captain", Text("InfoPanels/StageInfo/Header"));
		Assert.Equal("Win with a comeback", Text("InfoPanels/StageInfo/Condition3/Text"));
		Assert.True(Tick(1).gameObject.activeSelf && Tick(3).gameObject.activeSelf && !Tick(2).gameObject.activeSelf);
		Assert.True(Tick(3).fillAmount < 1f);
		// The fresh list is already empty while the tick is still filling, so showing the stage
		// consumes it at once.
		Assert.Empty(GameState.Instance.Data.Gentelmans["butler"].CampaignStageData[0].FreshFinishedConditions.List);
		Host.Frames(120);
		Assert.Equal(1f, Tick(3).fillAmount);

		// The right arrow moves the choice to the next stage, which switches scene, portrait,
		// opponent and conditions.
		Key(KeyCode.RightArrow, 60);
		Assert.Equal("Nursing", GameSettings.Instance.SceneId);
		Assert.Equal("ScenePortrait1", Find("InfoPanels/ScenePanel/Portrait").GetComponent<Image>().sprite.name);
		Assert.EndsWith(" - Duchess", Text("InfoPanels/StageInfo/Header"));
		Assert.Equal("Use a comeback", Text("InfoPanels/StageInfo/Condition2/Text"));
		Assert.False(Tick(1).gameObject.activeSelf);
		Assert.True(Interactable("Bottom/Right/Button"));

		// Going back to stage 1 leaves tick 3 full, so its fill runs only once.
		Click("Stages/Stage1", 30);
		Assert.Equal(1f, Tick(3).fillAmount);

		// A fighter that is not built in may look at a stage but not play it.
		Open(null, "somemod");
		Host.Frames(60);
		Assert.False(Interactable("Bottom/Right/Button"));
		Assert.True(Find("Bottom/Right/Button/Locked").activeSelf);
	}

	[Fact]
	public void MainPortraitShowsSummaryAndComebackTabs()
	{
		// In this save, stage 0 has conditions 0 and 1 done, comeback strength 2 is unlocked, and
		// comeback 2 of stage "0" is fresh.
		Open("""{"Gentelmans":{"butler":{"CampaignStageData":[{"FinishedConditions":{"List":[0,1]}}],"UnlockedComebackStrength":2,"FreshUnlockedComebacks":{"0":{"List":[2]}}}}}""");
		Host.Frames(60);
		Click("Stages/MainStage", 60);
		Assert.Equal(-1, SingleModeInfoController.Instance.GetCurrentStageElementID());
		// Sample data: of his own 3 (2 weak, 1 strong) he holds the first weak and the strong one.
		Assert.Equal(new[] { "Golden parrots: 2/9", "Comebacks unlocked: 2/3", "Reach 4 parrots, and the last comeback is yours" }, InfoRows());
		Assert.True(Find("Stages/MainStage/Content/NewIcon").activeSelf);

		// Each tab gets 5 frames; held comebacks show their text and unheld ones "???".
		Click("InfoPanels/GentelmanInfo/Rows/Tabs/Weak", 5);
		Assert.Equal(new[] { "Sir is too kind.", "???" }, InfoRows());
		Assert.Equal(new[] { "ComebackOld", "ComebackHidden" }, RowIcons());
		Click("InfoPanels/GentelmanInfo/Rows/Tabs/Strong", 5);
		Assert.Equal(new[] { "I shall fetch you a better insult, sir.", "???" }, InfoRows());
		// The strong comeback shows ComebackNew, matching the fresh entry. By the check below,
		// viewing the tabs has emptied that fresh list.
		Assert.Equal(new[] { "ComebackNew", "ComebackHidden" }, RowIcons());
		Assert.Empty(GameState.Instance.Data.Gentelmans["butler"].FreshUnlockedComebacks["0"].List);

		// A new butler holds one of his three.
		Open(null);
		Host.Frames(60);
		Click("Stages/MainStage", 60);
		Assert.Equal("Comebacks unlocked: 1/3", InfoRows()[1]);
	}

	[Fact]
	public void StoryOpensTheNextStageAndWhatItShowedIsSavedOnQuit()
	{
		string dir = World.Fresh();
		File.WriteAllText(Path.Combine(dir, "gamestate.json"), Stage1Done);
		Host.Load("menu");
		Host.Frames(70);
		Host.Run("click Canvas/Buttons/Story");
		Host.Frames(5);
		// The menu's Story button leads to the selection, and ButtonRight there moves on to the
		// campaign screen.
		Click("ButtonRight", 120);
		// From the selection (not a fight) the stage with the fresh parrot is not chosen.
		Assert.Equal(1, SingleModeInfoController.Instance.GetCurrentStageElementID());
		// Quitting writes the save, and the fresh condition that was shown is gone from it.
		Application.Quit();
		Assert.Contains("\"FreshFinishedConditions\":{\"List\":[]}", File.ReadAllText(Path.Combine(dir, "gamestate.json")));
	}

	[Fact]
	public void PlayLoadsTheStageScene()
	{
		Open(null);
		Host.Frames(60);
		Click("Bottom/Right/Button", 60);
		// Play slides the stages up to 300 and starts the camera fade. The menu music is still
		// alive, and it is gone 60 frames later, when "west" has loaded.
		Assert.Equal(300f, Find("Stages").GetComponent<RectTransform>().anchoredPosition.y);
		Assert.True(CameraController.Instance.IsFadeOut);
		Assert.NotNull(MainMenuMusic._Instance);
		Host.Frames(60);
		Assert.Null(MainMenuMusic._Instance);
		Assert.Equal("west", Application.loadedLevelName);
	}

	[Fact]
	public void BackLoadsTheSelection()
	{
		// The mod folder is added to a fresh world before the scene loads; after Back, the
		// selection lists the workshop fighter "m1".
		World.AddMod(World.Fresh());
		Host.Load("singlemodeinfo");
		Host.Frames(60);
		Key(KeyCode.Escape, 30);
		// Escape slides the bottom-left panel down to -100, and the selection loads 30 frames
		// later.
		Assert.Equal(-100f, Find("Bottom/Left").GetComponent<RectTransform>().anchoredPosition.y);
		Host.Frames(30);
		Assert.Equal("newselection", Application.loadedLevelName);
		Assert.True(GentelmenListManager.WorkshopGentelmen.ContainsKey("m1"));
	}

	[Fact]
	public void ResetAsksThenClearsTheFighter()
	{
		Open(Stage1Done);
		Host.Frames(60);
		Click("Bottom/Center/Button", 30);
		// Answering No only closes the box and keeps the scene.
		Click("ResetConfirmBox/No", 5);
		Assert.False(Find("ResetConfirmBox").activeSelf);
		Assert.Equal("singlemodeinfo", Application.loadedLevelName);

		Click("Bottom/Center/Button", 30);
		Click("ResetConfirmBox/Yes", 60);
		Host.Frames(60);
		Assert.Equal("Stage 1/3", Text("LabelContainer/Label"));
		Assert.True(Interactable("Stages/Stage1"));
		Assert.False(Interactable("Stages/Stage2"));
		// Yes wipes every finished condition of the butler and leaves only stage 1 open.
		Assert.Empty(GameState.Instance.Data.Gentelmans["butler"].CampaignStageData.SelectMany(s => s.FinishedConditions.List));
	}

	[Fact]
	public void ResetAfterPlayOnTheMainPortraitStillResets()
	{
		Open(Stage1Done);
		Host.Frames(60);
		Click("Stages/MainStage", 30);
		// Play is pressed on the main portrait before the reset, and the reset must still bring
		// the label back to Stage 1/3.
		Click("Bottom/Right/Button", 30);
		Click("Bottom/Center/Button", 30);
		Click("ResetConfirmBox/Yes", 120);
		Assert.Equal("Stage 1/3", Text("LabelContainer/Label"));
	}
}
