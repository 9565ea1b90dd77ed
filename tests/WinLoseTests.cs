/*
 * Xunit tests that drive the game through Host for the results screen: a story loss, and online
 * sessions where this machine is the master or the guest. Online builds the session by feeding
 * fake peer and net messages, Fight plays one round's finishing sentences, and Results waits for
 * the winlose scene. The assertions read UI text, sprites and button state through Host.Find, and
 * check outgoing messages by searching Dump for "sent: ..." lines. The helpers advance fixed
 * numbers of frames, so their steps must run in the order written.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The results screen: online sessions started from the menu, the other machine played by `peer` and `net`.</summary>
public class WinLoseTests
{
	/// <summary>
	/// Click puts this prefix before any path without a slash, so Click("Back") clicks
	/// "Canvas/Buttons/Back".
	/// </summary>
	const string Buttons = "Canvas/Buttons/";
	const string Header = "Canvas/Labels/Header/LabelContainer/";

	static GameSettings Settings { get { return GameSettings.Instance; } }

	static string TextAt(string path) { return Host.Find(path).GetComponent<Text>().text; }
	static string SpriteAt(string path) { return Host.Find(path).GetComponent<Image>().sprite.name; }
	static bool Interactable(string button) { return Host.Find(Buttons + button).GetComponent<Button>().interactable; }
	/// <summary>
	/// The dump text holds the UI tree and the "sent: ..." lines that the assertions search for.
	/// </summary>
	static string Dump() { return Host.Run("dump"); }
	/// <summary>
	/// Tests compare this against lower-case scene names such as "nursing" and "winlose".
	/// </summary>
	static string Level { get { return Application.loadedLevelName; } }

	/// <summary>menu, Online, the opponent in the room (there first when this machine is the guest); butler
	/// (and Nursing on the master) chosen, the opponent's captain (and West) received: the stage loads.</summary>
	static void Online(bool master)
	{
		World.Fresh();
		Host.Load("menu");
		Host.Frames(70);
		// As guest, the opponent is already in the room before Online is clicked.
		if (!master) Host.Run("peer join");
		Click("Canvas/Buttons/Online", 30);
		// Only the master waits alone in the room, so only the master shows the waiting text
		// before the peer joins.
		if (master) Assert.Contains("Canvas/Waiting text=\"Waiting for an opponent...\"", Dump());
		Host.Run("peer join");
		Host.Frames(2);
		Assert.Equal("newselection", Level);
		Click("Canvas/ButtonRight", 60);
		// Only the master picks the stage, one step right to Nursing; the guest's choice message
		// carries West instead.
		if (master) { Click("Canvas/Frame/Right", 30); Click("Canvas/ButtonRight", 30); }
		Assert.Contains("sent: OnOpponentChoice butler " + (master ? "Nursing" : "West"), Dump());
		// Both roles get the same reply, but the stage that loads differs: the master's own pick,
		// nursing, or West for the guest.
		Host.Run("net OnOpponentChoice captain West");
		Host.Frames(2);
		Assert.Equal(master ? "nursing" : "west", Level);
		PastLoading(30);
	}

	/// <summary>The fight (West for the guest, Nursing for the master): the master's sentence, then the
	/// guest's, one of them this machine's finisher and the other the opponent's sent sentence.</summary>
	static void Fight(bool master, bool win = true)
	{
		// The master clicks its own fin_indeed to win, or takes the cloud's fin_ha to lose; the
		// guest always plays Player1/fin_indeed.
		string mine = master ? (win ? "Player0/fin_indeed" : "Cloud/fin_ha") : "Player1/fin_indeed";
		// The master plays first, so the guest receives the master's sentence before clicking its
		// own.
		if (!master) Host.Run("net OnOpponentSentence fin_ha");
		Click("Canvas/" + mine, 2);
		// The sent sentence is the path after its first slash, e.g. "Cloud/fin_ha" sends "fin_ha".
		Assert.Contains("sent: OnOpponentSentence " + mine.Substring(mine.IndexOf('/') + 1), Dump());
		// After the master's click the guest answers: fin_ha when the master wins, fin_sothere
		// when the master has used fin_ha.
		if (master) Host.Run("net OnOpponentSentence " + (win ? "fin_ha" : "fin_sothere"));
		// the cloud's HA!, played by either side, is used on this machine
		Assert.False(Host.Find("Canvas/Cloud/fin_ha").GetComponent<Button>().interactable);
		Results();
	}

	/// <summary>The round's speeches, the outro and the results screen past its loading screen.</summary>
	static void Results()
	{
		// Polls one frame at a time for up to 900 frames; if winlose never loads, the loop just
		// ends and the later assertions fail.
		for (int i = 0; i < 900 && Level != "winlose"; i++) Host.Frames(1);
		PastLoading(2);
	}

	static void PastLoading(int frames)
	{
		Host.Frames(frames);
		Click("LoadingScreen/Content/CloseButton", 90);
	}

	/// <summary>A story fight that player 0 ends empty by pad: the computer's answer wins.</summary>
	static void LoseStory()
	{
		PastLoading(30);
		// Player 0 ends its sentence by pad without playing anything, so the computer's answer
		// decides the round.
		Host.Run("pad 0 EndSentence");
		Results();
	}

	static void Click(string path, int frames = 120)
	{
		Host.Run("click " + (path.Contains("/") ? path : Buttons + path));
		Host.Frames(frames);
	}

	[Fact]
	public void SingleLoseContinueReplaysTheStageAndBackGoesToTheCampaign()
	{
		World.Fresh();
		Host.Load("menu");
		Host.Frames(70);
		foreach (string path in new[] { "Buttons/Story", "ButtonRight", "Stages/Stage1", "Bottom/Right/Button" })
			Click("Canvas/" + path);
		LoseStory();
		Assert.Equal("Stage 1/3", TextAt(Header + "Label"));
		// Story results hide Rematch, which only online sessions use.
		Assert.False(Host.Find(Buttons + "Rematch").activeSelf);
		// Continue replays the same stage, West, and LoseStory then plays it through again.
		Click("Continue", 60);
		Assert.Equal("west", Level);
		LoseStory();
		Click("Back");
		Assert.Equal("singlemodeinfo", Level);
	}

	[Fact]
	public void OnlineFightEndsOnMyResultWithTheSessionsWins()
	{
		Online(true);
		Fight(true);
		Assert.Equal("You Win!", TextAt(Header + "Label"));
		Assert.Equal("ParrotWin", SpriteAt("Canvas/WinLoseImage"));
		Assert.Equal("Butler", SpriteAt("Canvas/LeftPortrait/Image"));
		Assert.Equal("Captain", SpriteAt("Canvas/RightPortrait/Image"));
		// The master won this round, so the left counter reads 1 and the opponent's 0.
		Assert.Equal("1", TextAt("Canvas/LeftPortrait/MultiStat/Wins"));
		Assert.Equal("0", TextAt("Canvas/RightPortrait/MultiStat/Wins"));
		// The results screen sends OnOpponentState with 1.0 to the opponent.
		Assert.Contains("sent: OnOpponentState 1.0", Dump());
	}

	[Fact]
	public void GuestPlaysSlotTwoOnTheMastersStage()
	{
		Online(false);
		Fight(false);
		// On the guest the left portrait shows the master's captain, and the win counts are read 0
		// on the left and 1 on the right.
		Assert.Equal("Captain", SpriteAt("Canvas/LeftPortrait/Image"));
		Assert.Equal("0", TextAt("Canvas/LeftPortrait/MultiStat/Wins"));
		Assert.Equal("1", TextAt("Canvas/RightPortrait/MultiStat/Wins"));
	}

	[Fact]
	public void RematchWaitsForTheOpponentThenReloadsTheStage()
	{
		Online(true);
		Fight(true, false);
		Assert.Equal("ParrotLose", SpriteAt("Canvas/WinLoseImage"));
		// A plain rematch sends OnRematch False and disables the random rematch button. The screen
		// stays on winlose until the opponent's OnRematch arrives, then reloads nursing.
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
		// This OnRematch arrives during the fight, before the results screen opens. It is kept, so
		// the later click reloads the stage straight away.
		Host.Run("net OnRematch false");
		Fight(true);
		Assert.False(Interactable("RandomRematch"));
		Click("Rematch");
		Assert.Equal("nursing", Level);
	}

	[Fact]
	public void MasterPicksARandomSceneBothMayPlay()
	{
		Online(true);
		// The current version is 2.0, which adds Zombie; 1.0 adds West and Whitehouse. The
		// opponent reports 1.0, so from the received list [Zombie, Whitehouse] the master must
		// pick Whitehouse, the only one both can play, and send it.
		Settings.CurrentMatchVer = "2.0";
		Settings.MatchVerDiffDesc = new List<GameSettings.MatchVerDesc>
		{
			new GameSettings.MatchVerDesc { ForMatchVer = "1.0", NewScenes = new List<string> { "West", "Whitehouse" } },
			new GameSettings.MatchVerDesc { ForMatchVer = "2.0", NewScenes = new List<string> { "Zombie" } },
		};
		Host.Run("net OnOpponentState 1.0");
		Fight(true);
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
		Fight(false);
		Click("RandomRematch", 30);
		// The guest does not choose from the list. It stays on winlose until the master's
		// OnSetRandomScene, then loads that scene, Zombie, which is not even in the list, and
		// sends no scene of its own.
		Host.Run("net OnRandomRematch {\"List\":[\"West\"]} false");
		Host.Frames(60);
		Assert.Equal("winlose", Level);
		Host.Run("net OnSetRandomScene Zombie");
		Host.Frames(120);
		Assert.Equal("zombie", Level);
		Assert.DoesNotContain("OnSetRandomScene", Dump());
	}

	[Fact]
	public void OpponentLeavingOrALostConnectionEndsTheSession()
	{
		Online(true);
		Fight(true);
		// The peer leaves after the results: both rematch buttons are disabled and LeaveState
		// shows. Back then sends no OnPlayerLeft and returns to waiting, where a new join starts
		// another selection.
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
		Fight(true);
		// Back while the opponent is still there sends OnPlayerLeft False; once the peer leaves,
		// the net controller is gone.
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
		Fight(false);
		Host.Run("peer lost");
		Assert.False(Interactable("Rematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
	}

	[Fact]
	public void LeaveDuringTheHideReloadsWithTheDisconnectedLabel()
	{
		Online(true);
		Fight(true);
		Click("Rematch", 30);
		// The opponent agrees, and five frames later, while the screen is hiding, leaves. The
		// results screen then reloads with the Disconnected label behind a loading screen, which
		// is closed by hand below.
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
	public void OnlineFightGoesOnBehindThePauseMenu()
	{
		Online(true);
		Click("Canvas/Pause", 2);
		Assert.True(Host.Find("Canvas/InGameMenu").activeSelf);
		// The pause menu opens but the online game keeps running.
		Assert.False(GameBaseController.Instance.Paused);
	}

	[Theory]
	[InlineData("peer leave", "You Win!")]
	[InlineData("net OnPlayerLeft true", "You Win!")]
	[InlineData("peer lost", "Disconnected")]
	public void AFightTheOpponentLeavesEndsOnTheLeaveState(string leave, string label)
	{
		// The opponent leaves before any sentence: leaving by peer or by OnPlayerLeft true ends in
		// "You Win!", while a lost connection ends in "Disconnected".
		Online(true);
		Host.Run(leave);
		Results();
		Assert.Equal(label, TextAt(Header + "Label"));
		Assert.False(Interactable("Rematch") || Interactable("RandomRematch"));
		Assert.True(Host.Find(Buttons + "LeaveState").activeSelf);
	}

	[Fact]
	public void LeavingTheFightTellsTheOpponentAndEndsTheSession()
	{
		Online(false);
		// The guest quits from the pause menu. It sends OnPlayerLeft True and drops both the net
		// controller and the room at once, and reaches the menu later.
		foreach (string path in new[] { "Canvas/Pause", "Canvas/InGameMenu/MainMenu", "Canvas/ConfirmBox/Yes" })
			Click(path, 2);
		Assert.Contains("sent: OnPlayerLeft True", Dump());
		Assert.Null(Settings.GetNetController());
		Assert.Null(PhotonNetwork.room);
		Host.Frames(120);
		Assert.Equal("menu", Level);
	}
}
