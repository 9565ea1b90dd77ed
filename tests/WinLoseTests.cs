using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using WL = WinLoseController;

/// <summary>The results screen (jobs J21a-J21e): online sessions started from the menu, the other machine played by `peer` and `net`.</summary>
public class WinLoseTests
{
	const string Buttons = "Canvas/Buttons/";
	const string Header = "Canvas/Labels/Header/LabelContainer/";

	static GameSettings Settings { get { return GameSettings.Instance; } }

	static string TextAt(string path) { return Host.Find(path).GetComponent<Text>().text; }
	static string SpriteAt(string path) { return Host.Find(path).GetComponent<Image>().sprite.name; }
	static bool Interactable(string button) { return Host.Find(Buttons + button).GetComponent<Button>().interactable; }
	static string Dump() { return Host.Run("dump"); }
	static string Level { get { return Application.loadedLevelName; } }

	static void Fresh()
	{
		World.Fresh();
		Host.Load("menu");
		Settings.SceneId = "Nursing";
		Settings.StartWithFadeIn = true;
	}

	/// <summary>menu, Online, the opponent in the room (there first when this machine is the guest); butler
	/// (and Nursing on the master) chosen, the opponent's captain (and West) received: the stage loads.</summary>
	static void Online(bool master)
	{
		World.Fresh();
		Host.Load("menu");
		Host.Frames(70);
		if (!master) Host.Run("peer join");
		Click("Canvas/Buttons/Online", 30);
		if (master) Assert.Contains("Canvas/Waiting text=\"Waiting for an opponent...\"", Dump());
		Host.Run("peer join");
		Host.Frames(2);
		Assert.Equal("newselection", Level);
		Click("Canvas/ButtonRight", 60);
		if (master) { Click("Canvas/Frame/Right", 30); Click("Canvas/ButtonRight", 30); }
		Assert.Contains("sent: OnOpponentChoice butler " + (master ? "Nursing" : "West"), Dump());
		Host.Run("net OnOpponentChoice captain West");
		Host.Frames(2);
		Assert.Equal(master ? "nursing" : "west", Level);
	}

	/// <summary>The fight ends (this machine wins or not) and the results screen shows.</summary>
	static void End(bool win)
	{
		GameBaseController.Instance.EndFight(win == (Settings.NetGentelmanIndex == 0) ? 0 : 1);
		for (int i = 0; i < 300 && Level != "winlose"; i++) Host.Frames(1);
		Host.Frames(2);
		Click("LoadingScreen/Content/CloseButton", 90);
	}

	static void Click(string path, int frames = 120)
	{
		Host.Run("click " + (path.Contains("/") ? path : Buttons + path));
		Host.Frames(frames);
	}

	[Fact]
	public void SingleLoseShowsTheStageAndContinueReplaysIt()
	{
		Fresh();
		Settings.WinLoseType = WL.WinLose.SINGLE_LOSE;
		Host.Load("winlose");
		Host.Frames(90);
		Assert.Equal("Stage 1/3", TextAt(Header + "Label"));
		Assert.Equal("You Lose", TextAt(Header + "Subtitle"));
		Assert.Equal("ParrotLose", SpriteAt("Canvas/WinLoseImage"));
		Assert.False(Host.Find(Buttons + "Rematch").activeSelf);
		Click("Continue");
		Assert.Equal("nursing", Level);
	}

	[Fact]
	public void SingleLoseBackGoesToTheCampaign()
	{
		Fresh();
		Settings.WinLoseType = WL.WinLose.SINGLE_LOSE;
		Host.Load("winlose");
		Host.Frames(90);
		Click("Back");
		Assert.Equal("singlemodeinfo", Level);
	}

	[Fact]
	public void J21b_OnlineFightEndsOnMyResultWithTheSessionsWins()
	{
		Online(true);
		Assert.Equal("captain", Settings.GetGentelmanTwoId());
		End(true);
		Assert.Equal("You Win!", TextAt(Header + "Label"));
		Assert.Equal("ParrotWin", SpriteAt("Canvas/WinLoseImage"));
		Assert.Equal("Butler", SpriteAt("Canvas/LeftPortrait/Image"));
		Assert.Equal("Captain", SpriteAt("Canvas/RightPortrait/Image"));
		Assert.Equal("1", TextAt("Canvas/LeftPortrait/MultiStat/Wins"));
		Assert.Equal("0", TextAt("Canvas/RightPortrait/MultiStat/Wins"));
		Assert.Contains("sent: OnOpponentState 1.0", Dump());
	}

	[Fact]
	public void GuestPlaysSlotTwoOnTheMastersStage()
	{
		Online(false);
		Assert.Equal("captain", Settings.GetGentelmanOneId());
		End(true);
		Assert.Equal("Captain", SpriteAt("Canvas/LeftPortrait/Image"));
		Assert.Equal("0", TextAt("Canvas/LeftPortrait/MultiStat/Wins"));
		Assert.Equal("1", TextAt("Canvas/RightPortrait/MultiStat/Wins"));
	}

	[Fact]
	public void J21c_RematchWaitsForTheOpponentThenReloadsTheStage()
	{
		Online(true);
		End(false);
		Assert.Equal("ParrotLose", SpriteAt("Canvas/WinLoseImage"));
		Click("Rematch", 30);
		Assert.Contains("sent: OnRematch False", Dump());
		Assert.False(Interactable("RandomRematch"));
		Assert.Equal("winlose", Level);
		Host.Run("net OnRematch true");
		Host.Frames(120);
		Assert.Equal("nursing", Level);
	}

	[Fact]
	public void RematchReceivedBeforeTheScreenStartsOnTheClick()
	{
		Online(true);
		Host.Run("net OnRematch false");
		End(true);
		Assert.False(Interactable("RandomRematch"));
		Click("Rematch");
		Assert.Equal("nursing", Level);
	}

	[Fact]
	public void J21d_MasterPicksARandomSceneBothMayPlay()
	{
		Online(true);
		Settings.CurrentMatchVer = "2.0";
		Settings.MatchVerDiffDesc = new List<GameSettings.MatchVerDesc>
		{
			new GameSettings.MatchVerDesc { ForMatchVer = "1.0", NewScenes = new List<string> { "West", "Whitehouse" } },
			new GameSettings.MatchVerDesc { ForMatchVer = "2.0", NewScenes = new List<string> { "Zombie" } },
		};
		Host.Run("net OnOpponentState 1.0");
		End(true);
		Click("RandomRematch", 30);
		Assert.Contains("sent: OnRandomRematch", Dump());
		Assert.False(Interactable("Rematch"));
		Host.Run("net OnRandomRematch {\"List\":[\"Zombie\",\"Whitehouse\"]} false");
		Host.Frames(120);
		Assert.Contains("sent: OnSetRandomScene Whitehouse", Dump());
		Assert.Equal("whitehouse", Level);
	}

	[Fact]
	public void GuestLoadsTheRandomSceneItReceives()
	{
		Online(false);
		End(true);
		Click("RandomRematch", 30);
		Host.Run("net OnRandomRematch {\"List\":[\"West\"]} false");
		Host.Frames(60);
		Assert.Equal("winlose", Level);
		Host.Run("net OnSetRandomScene Zombie");
		Host.Frames(120);
		Assert.Equal("zombie", Level);
		Assert.DoesNotContain("OnSetRandomScene", Dump());
	}

	[Fact]
	public void J21e_OpponentLeavingOrALostConnectionEndsTheSession()
	{
		Online(true);
		End(true);
		Host.Run("peer leave");
		Assert.False(Interactable("Rematch"));
		Assert.False(Interactable("RandomRematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
		Click("Back");
		Assert.DoesNotContain("OnPlayerLeft", Dump());
		Assert.Contains("Waiting for an opponent", Dump());

		Host.Run("peer join");
		Host.Frames(2);
		Assert.Equal("newselection", Level);
	}

	[Fact]
	public void BackTellsTheOpponentAndOpensTheJoiningScreen()
	{
		Online(true);
		End(true);
		Click("Back", 20);
		Assert.Contains("sent: OnPlayerLeft False", Dump());
		Host.Run("peer leave");
		Host.Frames(60);
		Assert.Null(Settings.GetNetController());
		Assert.Contains("Waiting for an opponent", Dump());
	}

	[Fact]
	public void LostConnectionDisablesRematch()
	{
		Online(false);
		End(true);
		Host.Run("peer lost");
		Assert.False(Interactable("Rematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
	}

	[Fact]
	public void LeaveDuringTheHideReloadsWithTheDisconnectedLabel()
	{
		Online(true);
		End(true);
		Click("Rematch", 30);
		Host.Run("net OnRematch false");
		Host.Frames(5);
		Host.Run("net OnPlayerLeft false");
		Host.Frames(120);
		Assert.Equal("winlose", Level);
		Assert.Equal("Disconnected", TextAt(Header + "Label"));
		Host.Run("click LoadingScreen/Content/CloseButton");
		Host.Frames(90);
		Assert.False(Interactable("Rematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
	}

	[Fact]
	public void OpponentLeftInTheFightIsMyWin()
	{
		Online(true);
		Host.Run("net OnPlayerLeft true");
		End(false);
		Assert.Equal("You Win!", TextAt(Header + "Label"));
		Assert.False(Interactable("RandomRematch"));
	}
}
