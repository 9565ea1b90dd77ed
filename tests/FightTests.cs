using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 6: the fight scene's controller, cloud and hands, computer player, menus and camera.</summary>
public class FightTests
{
	static string Dir;

	static GameBaseController Fight(int width = 1920, int height = 1080)
	{
		Dir = World.Fresh();
		StandInEngine.SetScreen(width, height);
		Host.Load("west");
		Host.Frames(1);
		return GameBaseController.Instance;
	}

	static T Get<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

	static void Click(string path) { Host.Run("click " + path); }

	static bool Saved() { return File.Exists(Path.Combine(Dir, "gamestate.json")); }

	// runs frames until the scene changes (at most 10 s)
	static string NextScene()
	{
		string from = Application.loadedLevelName;
		for (int i = 0; i < 600 && Application.loadedLevelName == from; i++)
			Host.Frames(1);
		return Application.loadedLevelName;
	}

	[Fact]
	public void J4_ComputerPlaysAnObjectFromCloudThenHandThenNothing()
	{
		GameBaseController game = Fight();
		game.State = GameBaseController.RoundState.ROUND;
		game.CurrentPlayerIndex = 1;
		var sentence = AtomManager.Instance.CurrentSentences[1].Atoms;

		Host.Frames(61);
		Assert.Single(sentence);
		Assert.True(sentence[0].IsObject());
		Assert.True(Cloud.Instance.CloudButtons.Single(b => b.AtomHolder.Atom == sentence[0]).Used);

		// no object left in the cloud: one from the computer's hand
		sentence.Clear();
		Host.Frames(61);
		Assert.True(sentence[0].IsObject());
		Assert.True(game.Players[1].Hand.Single(b => b.AtomHolder.Atom == sentence[0]).Used);

		// no object anywhere: nothing
		foreach (HandButton b in game.Players[1].Hand) b.Used = b.Used || b.AtomHolder.Atom.IsObject();
		sentence.Clear();
		Host.Frames(121);
		Assert.Empty(sentence);

		// a loaded comeback comes first and ends the sentence
		ComebackPanel panel = game.Players[1].MyComebackPanel;
		panel.Loaded[(int)Atom.ComebackStrengthType.WEAK] = true;
		Host.Frames(121);
		Assert.True(sentence.Single().IsComeback());
		Assert.False(panel.CanBeUsed());
	}

	[Fact]
	public void J5_PauseStopsStageAndSelectsResumeUnderKeys()
	{
		GameBaseController game = Fight();
		Transform train = Host.Find("Stage/Train").transform;
		StandInEngine.PressKey(KeyCode.DownArrow);
		Host.Frames(2);

		Click("Canvas/Pause");
		Assert.True(game.Paused);
		Assert.True(Host.Find("Canvas/InGameMenu").activeSelf);
		Assert.Equal(Host.Find("Canvas/InGameMenu/Resume"), EventSystem.current.currentSelectedGameObject);
		Host.Frames(2);
		float x = train.localPosition.x;
		Host.Frames(60);
		Assert.Equal(x, train.localPosition.x);

		Click("Canvas/InGameMenu/Resume");
		Assert.True(Saved());
		Assert.False(game.Paused);
		Assert.False(Host.Find("Canvas/InGameMenu").activeSelf);
		Host.Frames(60);
		Assert.NotEqual(x, train.localPosition.x);

		// an online fight goes on behind the menu
		GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
		Click("Canvas/Pause");
		Assert.True(Host.Find("Canvas/InGameMenu").activeSelf);
		Assert.False(game.Paused);
	}

	[Theory]
	[InlineData("Rematch", "west")]
	[InlineData("ChangeScene", "menu")]
	[InlineData("ChangeCharacter", "menu")]
	[InlineData("MainMenu", "menu")]
	public void J6_AfterFightMenu(string button, string scene)
	{
		GameBaseController game = Fight();
		GameSettings.Instance.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER;
		game.EndFight(1);
		Assert.Equal(WinLoseController.WinLoseFinalWinner.OPPONENT, GameSettings.Instance.FinalWinner);
		RectTransform panel = Get<RectTransform>("Canvas/MenuAfterFight/Panel");
		Assert.Equal(800f, panel.anchoredPosition.y);
		Host.Frames(15);
		Assert.InRange(panel.anchoredPosition.y, 1f, 799f);
		Host.Frames(16);
		Assert.Equal(0f, panel.anchoredPosition.y);
		Assert.Equal(0.5f, Get<Image>("Canvas/MenuAfterFight/Background").color.a, 3);

		Click("Canvas/MenuAfterFight/Panel/" + button);
		Assert.True(Saved());
		Assert.False(Get<CanvasGroup>("Canvas/MenuAfterFight").interactable);
		Assert.Equal(button == "ChangeScene", GameSettings.Instance.ChangeSceneAfterFight);
		Assert.Equal(button == "ChangeCharacter", GameSettings.Instance.ChangeCharacterAfterFight);
		Assert.Equal(scene, NextScene());
	}

	[Theory]
	[InlineData(GameSettings.EGameType.MULTIPLAYER, 0, "winlose", WinLoseController.WinLose.MULTIPLAYER_WIN)]
	[InlineData(GameSettings.EGameType.MULTIPLAYER, 1, "winlose", WinLoseController.WinLose.MULTIPLAYER_LOSE)]
	[InlineData(GameSettings.EGameType.SINGLEPLAYER, 1, "winlose", WinLoseController.WinLose.SINGLE_LOSE)]
	[InlineData(GameSettings.EGameType.SINGLEPLAYER, 0, "singlemodefinished", WinLoseController.WinLose.MULTIPLAYER_ABANDONED)]
	public void EndOfFightHandsOn(GameSettings.EGameType type, int winner, string scene, WinLoseController.WinLose result)
	{
		GameBaseController game = Fight();
		GameSettings.Instance.GameType = type;
		GameSettings.Instance.WinLoseType = WinLoseController.WinLose.MULTIPLAYER_ABANDONED;
		game.EndFight(winner);
		Assert.Equal(winner == 0 ? WinLoseController.WinLoseFinalWinner.ME : WinLoseController.WinLoseFinalWinner.OPPONENT, GameSettings.Instance.FinalWinner);
		Assert.Equal(result, GameSettings.Instance.WinLoseType);
		Assert.Equal(scene, NextScene());
	}

	[Fact]
	public void J7_MainMenuAsksFirst()
	{
		Fight();
		Click("Canvas/Pause");
		Click("Canvas/InGameMenu/MainMenu");
		Assert.True(Host.Find("Canvas/ConfirmBox").activeSelf);
		Click("Canvas/ConfirmBox/No");
		Assert.False(Host.Find("Canvas/ConfirmBox").activeSelf);
		Host.Frames(30);
		Assert.Equal("west", Application.loadedLevelName);

		Click("Canvas/InGameMenu/MainMenu");
		Click("Canvas/ConfirmBox/Yes");
		Assert.True(Saved());
		Assert.Equal("menu", NextScene());
	}

	[Fact]
	public void J9_ResolutionMultiplier()
	{
		Fight();
		CameraController cam = CameraController.Instance;
		Canvas canvas = Get<Canvas>("Canvas");
		Assert.Equal(3f, cam.Multiplier);
		Assert.Equal(3.6f, cam.Camera.orthographicSize, 3);
		Assert.Equal(new Rect(0, 0, 1, 1), cam.Camera.rect);
		Assert.Equal(3f, canvas.scaleFactor);

		StandInEngine.SetScreen(1280, 720);
		Host.Frames(1);
		Assert.Equal(2f, cam.Multiplier);
		Assert.Equal(2f, canvas.scaleFactor);

		StandInEngine.SetScreen(1000, 1080);
		Host.Frames(1);
		Assert.Equal(2f, cam.Multiplier);
		Assert.Equal(820f / 1080f, cam.Camera.rect.height, 4);
		Assert.Equal((1f - 820f / 1080f) / 2f, cam.Camera.rect.y, 4);

		StandInEngine.SetScreen(900, 500);
		Host.Frames(1);
		Assert.Equal(900f / 690f, cam.Multiplier, 4);
		Assert.Equal(cam.Multiplier, canvas.scaleFactor);
	}

	[Fact]
	public void J10_FadesWithMusicAndLoadingScreen()
	{
		Fight();
		GameSettings.Instance.StartWithFadeIn = true;
		Host.Load("west");
		GameBaseController game = GameBaseController.Instance;
		CameraController cam = CameraController.Instance;
		Host.Frames(30);
		AudioSource music = SceneController.Instance.InGameMusic;
		Assert.InRange(music.volume, 0.2f, 0.8f);
		Assert.InRange(cam.FadeInProgress, 0.2f, 0.8f);
		Assert.False(game.IsDuringRound());
		Host.Frames(32);
		Assert.True(game.IsDuringRound());	// the controller's OnFadedIn

		game.OnMainMenu();
		Host.Frames(4);
		Assert.InRange(cam.FadeInProgress, 0.01f, 0.99f);
		Assert.Contains(SoundManager.Instance.MenuSounds, s => s.clip.name == "ScreenFadeOut" && s.isPlaying);
		Host.Frames(6);
		Assert.True(LoadingScreen.IsVisible);
		Assert.InRange(music.volume, 0.01f, 0.99f);
		Assert.Equal("west", Application.loadedLevelName);
		Assert.Equal("menu", NextScene());
	}
}
