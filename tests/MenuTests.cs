using UnityEngine;
using Xunit;

/// <summary>The main menu's entries and what it hands on to and back from (issue 17).</summary>
public class MenuTests
{
	static void Press(KeyCode key, int frames) { StandInEngine.PressKey(key); Host.Frames(frames); }
	static void Click(string path, int frames) { Host.Run("click " + path); Host.Frames(frames); }
	static bool Shown(string path) { return Host.Find(path).activeInHierarchy; }

	[Fact]
	public void J6_VersusLeadsToAFightWhoseMainMenuClosesTheLoadingScreen()
	{
		World.Fresh();
		Host.Load("menu");
		Host.Frames(70);
		Press(KeyCode.DownArrow, 2);
		Press(KeyCode.DownArrow, 2);
		Assert.True(Shown("MainMenuHands/Hands"));
		Press(KeyCode.Return, 60);
		Assert.Equal("newselection", Application.loadedLevelName);
		Assert.False(Shown("MainMenuHands/Hands"));

		for (int i = 0; i < 3; i++) Click("Canvas/ButtonRight", 40);
		Assert.Equal("west", Application.loadedLevelName);
		Click("LoadingScreen/Content/CloseButton", 90);
		Click("Canvas/Pause", 2);
		Click("Canvas/InGameMenu/MainMenu", 2);
		Click("Canvas/ConfirmBox/Yes", 10);
		Assert.True(Shown("LoadingScreen/Content"));
		Host.Frames(30);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(Shown("LoadingScreen/Content"));
	}
}
