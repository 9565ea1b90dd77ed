using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using WL = WinLoseController;

/// <summary>The results screen (jobs J21a-J21e), driven from the "winlose" scene.</summary>
public class WinLoseTests
{
	const string Buttons = "Canvas/Buttons/";
	const string Header = "Canvas/Labels/Header/LabelContainer/";

	static GameSettings Settings { get { return GameSettings.Instance; } }

	static string TextAt(string path) { return Host.Find(path).GetComponent<Text>().text; }
	static string SpriteAt(string path) { return Host.Find(path).GetComponent<Image>().sprite.name; }
	static bool Interactable(string button) { return Host.Find(Buttons + button).GetComponent<Button>().interactable; }
	static List<string> Sent() { return PhotonNetwork.Outbox.Select(rpc => rpc.Method).ToList(); }

	static void Fresh()
	{
		World.Fresh();
		Host.Load("multijoining");
		Settings.SceneId = "Nursing";
		Settings.StartWithFadeIn = true;
	}

	/// <summary>What an online fight leaves: both fighters, the result, a room of two, the net controller.</summary>
	static void Online(bool master, WL.WinLoseFinalWinner winner)
	{
		Fresh();
		PhotonNetwork.isMasterClient = master;
		OSNetController.Get().Connected = true;
		OSNetController.Get().PlayersInRoom = 2;
		Settings.GameType = GameSettings.EGameType.MULTIPLAYER;
		Settings.MyNetGentelmanId = "butler";
		Settings.OpponentNetGentelmanId = "captain";
		Settings.FinalWinner = winner;
		Settings.WinLoseType = winner == WL.WinLoseFinalWinner.ME ? WL.WinLose.MULTIPLAYER_WIN : WL.WinLose.MULTIPLAYER_LOSE;
		GameObject net = new GameObject("NetController", typeof(PhotonView), typeof(NetControllerReceiver));
		Object.DontDestroyOnLoad(net);
		Settings.NetController = net;
	}

	static void Show()
	{
		Host.Load("winlose");
		Host.Frames(90);
	}

	static void Click(string button, int frames = 120)
	{
		Host.Run("click " + Buttons + button);
		Host.Frames(frames);
	}

	[Fact]
	public void SingleLoseShowsTheStageAndContinueReplaysIt()
	{
		Fresh();
		Settings.WinLoseType = WL.WinLose.SINGLE_LOSE;
		Show();
		Assert.Equal("Stage 1/3", TextAt(Header + "Label"));
		Assert.Equal("You Lose", TextAt(Header + "Subtitle"));
		Assert.Equal("ParrotLose", SpriteAt("Canvas/WinLoseImage"));
		Assert.False(Host.Find(Buttons + "Rematch").activeSelf);
		Click("Continue");
		Assert.Equal("nursing", Application.loadedLevelName);
	}

	[Fact]
	public void SingleLoseBackGoesToTheCampaign()
	{
		Fresh();
		Settings.WinLoseType = WL.WinLose.SINGLE_LOSE;
		Show();
		Click("Back");
		Assert.Equal("singlemodeinfo", Application.loadedLevelName);
	}

	[Fact]
	public void OnlineResultShowsBothFightersAndSendsMyState()
	{
		Online(false, WL.WinLoseFinalWinner.ME);
		Show();
		Assert.Equal("You Win!", TextAt(Header + "Label"));
		Assert.Equal("ParrotWin", SpriteAt("Canvas/WinLoseImage"));
		// Not the master: slot one is the opponent's fighter, and my win counts on slot two.
		Assert.Equal("Captain", SpriteAt("Canvas/LeftPortrait/Image"));
		Assert.Equal("Butler", SpriteAt("Canvas/RightPortrait/Image"));
		Assert.Equal("0", TextAt("Canvas/LeftPortrait/MultiStat/Wins"));
		Assert.Equal("1", TextAt("Canvas/RightPortrait/MultiStat/Wins"));
		Assert.Equal(new[] { "OnOpponentState" }, Sent());
	}

	[Fact]
	public void RematchWaitsForTheOpponentThenReloadsTheStage()
	{
		Online(true, WL.WinLoseFinalWinner.OPPONENT);
		Show();
		Assert.Equal("ParrotLose", SpriteAt("Canvas/WinLoseImage"));
		Click("Rematch", 30);
		Assert.Contains("OnRematch", Sent());
		Assert.False(Interactable("RandomRematch"));
		Assert.Equal("winlose", Application.loadedLevelName);
		Host.Run("net OnRematch false");
		Host.Frames(120);
		Assert.Equal("nursing", Application.loadedLevelName);
	}

	[Fact]
	public void RematchReceivedBeforeTheScreenStartsOnTheClick()
	{
		Online(true, WL.WinLoseFinalWinner.ME);
		Host.Run("net OnRematch false");
		Show();
		Assert.False(Interactable("RandomRematch"));
		Click("Rematch");
		Assert.Equal("nursing", Application.loadedLevelName);
	}

	[Fact]
	public void MasterPicksARandomSceneBothMayPlay()
	{
		Online(true, WL.WinLoseFinalWinner.ME);
		Settings.SceneId = "West";
		Settings.CurrentMatchVer = "2.0";
		Settings.MatchVerDiffDesc = new List<GameSettings.MatchVerDesc>
		{
			new GameSettings.MatchVerDesc { ForMatchVer = "1.0", NewScenes = new List<string> { "West", "Nursing" } },
			new GameSettings.MatchVerDesc { ForMatchVer = "2.0", NewScenes = new List<string> { "Zombie" } },
		};
		Host.Run("net OnOpponentState 1.0");
		Show();
		Click("RandomRematch", 30);
		Assert.Contains("OnRandomRematch", Sent());
		Assert.False(Interactable("Rematch"));
		Host.Run("net OnRandomRematch {\"List\":[\"Zombie\",\"Nursing\"]} false");
		Host.Frames(120);
		Assert.Equal(new object[] { "Nursing" }, PhotonNetwork.Outbox.Last(rpc => rpc.Method == "OnSetRandomScene").Args);
		Assert.Equal("nursing", Application.loadedLevelName);
	}

	[Fact]
	public void OtherSideLoadsTheSceneItReceives()
	{
		Online(false, WL.WinLoseFinalWinner.ME);
		Show();
		Click("RandomRematch", 30);
		Host.Run("net OnRandomRematch {\"List\":[\"West\"]} false");
		Host.Frames(60);
		Assert.Equal("winlose", Application.loadedLevelName);
		Host.Run("net OnSetRandomScene Zombie");
		Host.Frames(120);
		Assert.Equal("zombie", Application.loadedLevelName);
		Assert.DoesNotContain("OnSetRandomScene", Sent());
	}

	[Fact]
	public void OpponentLeavingDisablesRematchAndBackLeavesQuietly()
	{
		Online(true, WL.WinLoseFinalWinner.ME);
		Show();
		Host.Run("net OnPlayerLeft false");
		Assert.False(Interactable("Rematch"));
		Assert.False(Interactable("RandomRematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
		Click("Back");
		Assert.DoesNotContain("OnPlayerLeft", Sent());
		Assert.Equal("multijoining", Application.loadedLevelName);
	}

	[Fact]
	public void BackTellsTheOpponentAndDisconnects()
	{
		Online(true, WL.WinLoseFinalWinner.ME);
		Show();
		Click("Back");
		Assert.Contains("OnPlayerLeft", Sent());
		Assert.False(OSNetController.IsConnectedInRoomAndTwoPlayers());
		Assert.Null(Settings.GetNetController());
		Assert.Equal("multijoining", Application.loadedLevelName);
	}

	[Fact]
	public void DisconnectDisablesRematch()
	{
		Online(true, WL.WinLoseFinalWinner.ME);
		Show();
		OSNetController.Get().OnConnectionLost();
		Assert.False(Interactable("Rematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
	}

	[Fact]
	public void LeaveDuringTheHideReloadsWithTheDisconnectedLabel()
	{
		Online(true, WL.WinLoseFinalWinner.ME);
		Show();
		Click("Rematch", 30);
		Host.Run("net OnRematch false");
		Host.Frames(5);
		Host.Run("net OnPlayerLeft false");
		Host.Frames(120);
		Assert.Equal("winlose", Application.loadedLevelName);
		Assert.Equal("Disconnected", TextAt(Header + "Label"));
		Host.Run("click LoadingScreen/Content/CloseButton");
		Host.Frames(90);
		Assert.False(Interactable("Rematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
	}

	[Fact]
	public void OpponentLeftInTheFightIsMyWin()
	{
		Online(true, WL.WinLoseFinalWinner.OPPONENT);
		Host.Run("net OnPlayerLeft true");
		Show();
		Assert.Equal("You Win!", TextAt(Header + "Label"));
		Assert.False(Interactable("RandomRematch"));
	}
}
