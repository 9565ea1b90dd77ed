using UnityEngine;
using Xunit;

/// <summary>The main menu's entries and what it hands on to and back from.</summary>
public class MenuTests
{
	static void Press(KeyCode key, int frames) { StandInEngine.PressKey(key); Host.Frames(frames); }
	static bool Shown(string path) { return Host.Find(path).activeInHierarchy; }

	[Fact]
	public void VersusByKeysLeadsToAFightPastTheLoadingScreenAndBack()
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

		// the butler, the captain, the West
		for (int i = 0; i < 3; i++) Press(KeyCode.Return, 40);
		Assert.Equal("west", Application.loadedLevelName);
		Assert.True(Shown("LoadingScreen/Content"));
		Press(KeyCode.Return, 90);
		Assert.False(Shown("LoadingScreen/Content"));
		Assert.True(GameBaseController.Instance.IsDuringRound());

		// the pause menu's Main menu, and the box's Yes
		Press(KeyCode.Escape, 2);
		Press(KeyCode.DownArrow, 2);
		Press(KeyCode.Return, 2);
		Press(KeyCode.Return, 10);
		Assert.True(Shown("LoadingScreen/Content"));
		Host.Frames(30);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(Shown("LoadingScreen/Content"));
	}
}
