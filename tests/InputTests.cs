/*
 * Checks the input controller's queries and the key and pad navigation across the menu, fight,
 * results, campaign, selection and workshop scenes. Keys are sent through StandInEngine and pads
 * through Rewired.StandInPads (Pads); a press made before Host.Frames is read during the following
 * frame. During hooks a query into StandInEngine.FrameUpdate for one frame, so the query runs
 * while that frame's presses are live. Moves counts selection changes frame by frame to time
 * held-key repeats. Every test starts through Load or Menu, and both call World.Fresh first.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Pads = Rewired.StandInPads;
using State = NewSelectionController.SelectionState;

/// <summary>Input and the selection screens, driven with keys and pads.</summary>
public class InputTests
{
	static OSInputController In { get { return OSInputController.Instance; } }
	static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }
	/// <summary>
	/// Returns "none" when nothing is selected, so a failing assertion shows that instead of
	/// throwing.
	/// </summary>
	static string SelectedPath { get { return Selected == null ? "none" : Host.PathOf(Selected); } }

	/// <summary>
	/// frames defaults to 2. Menu asks for 70 so the splash has gone before input is sent.
	/// </summary>
	static void Load(string scene, int frames = 2)
	{
		World.Fresh();
		Host.Load(scene);
		Host.Frames(frames);
	}

	/// <summary>The menu once its splash is gone.</summary>
	static void Menu() { Load("menu", 70); }

	/// <summary>A key press and a frame without it, so the next press moves at once.</summary>
	static void Key(KeyCode key, int frames = 2) { StandInEngine.PressKey(key); Host.Frames(frames); }
	/// <summary>
	/// One frame by default, which is enough for the controller to read the press.
	/// </summary>
	static void Pad(int player, string action, int frames = 1) { Pads.Press(player, action); Host.Frames(frames); }

	/// <summary>Asks during the next frame, after the scene's Update, while its presses count.</summary>
	static T During<T>(Func<T> query)
	{
		T result = default(T);
		Action ask = () => result = query();
		// The handler is attached just before the frame and removed right after it, so query runs
		// only during that frame. If FrameUpdate is never raised, result keeps its default.
		StandInEngine.FrameUpdate += ask;
		Host.Frames(1);
		StandInEngine.FrameUpdate -= ask;
		return result;
	}

	/// <summary>Selection changes over that many frames.</summary>
	static int Moves(int frames)
	{
		int moves = 0;
		for (int i = 0; i < frames; i++)
		{
			// The selection is compared before and after each single frame, so a change and a
			// change back within the same frame counts as none.
			GameObject before = Selected;
			Host.Frames(1);
			if (Selected != before) moves++;
		}
		return moves;
	}

	[Fact]
	public void QueriesAnswerOncePerPressPerPlayerAndNotWhileLocked()
	{
		Menu();
		StandInEngine.PressKey(KeyCode.Escape);
		// The first IsEscape sees the press. UpdateEscape consumes it, so asking again in the same
		// frame gives false.
		Assert.Equal((true, false), During(() => { bool first = In.IsEscape(); In.UpdateEscape(); return (first, In.IsEscape()); }));

		InputField field = Build.Add<InputField>(Build.Obj("Field"));
		EventSystem.current.SetSelectedGameObject(field.gameObject);
		StandInEngine.PressKey(KeyCode.Backspace);
		StandInEngine.PressKey(KeyCode.Space);
		// While an InputField is selected, Backspace and Space count as neither Escape nor Submit.
		Assert.Equal((false, false), During(() => (In.IsEscape(), In.IsSubmit())));
		EventSystem.current.SetSelectedGameObject(null);

		Pads.SetJoysticks(0, 1);
		Pads.Press(0, "Cancel");
		// With only player 0 given a joystick, pad 0's Cancel still answers IsCancel(1).
		Assert.True(During(() => In.IsCancel(1)));
		Pads.SetJoysticks(1, 1);
		Pads.Press(0, "Comeback");
		// Once player 1 has a joystick of its own, pad 0's Comeback answers for 0 and for -1 but
		// not for 1.
		Assert.Equal((false, true, true), During(() => (In.IsComeback(1), In.IsComeback(0), In.IsComeback(-1))));

		ScreenLocker.Instance.Blocker.SetActive(true);
		StandInEngine.PressKey(KeyCode.Escape);
		StandInEngine.PressKey(KeyCode.KeypadEnter);
		// With ScreenLocker's blocker active, neither Escape nor KeypadEnter is reported.
		Assert.Equal((false, false), During(() => (In.IsEscape(), In.IsSubmit())));
	}

	[Fact]
	public void HeldDirectionRepeatsAfterHalfASecondThenFaster()
	{
		Menu();
		StandInEngine.HoldKey(KeyCode.DownArrow);
		// A held DownArrow moves the selection once in the first 25 frames. Once the repeat starts
		// it moves four times in the next 45 frames, and ends on Quit.
		Assert.Equal(1, Moves(25));
		Assert.Equal("Canvas/Buttons/Story", SelectedPath);
		Assert.Equal(4, Moves(45));
		StandInEngine.ReleaseKey(KeyCode.DownArrow);
		Host.Frames(1);
		Assert.Equal("Canvas/Buttons/Quit", SelectedPath);

		Key(KeyCode.Tab);
		Assert.Equal("Canvas/Volume/Button", SelectedPath);
		Key(KeyCode.LeftArrow);
		// Tab jumps to the volume button, and LeftArrow there sets both the slider and
		// AudioListener.volume to 0.9.
		Assert.Equal(0.9f, Host.Find("Canvas/Volume/Slider").GetComponent<Slider>().value, 3);
		Assert.Equal(0.9f, AudioListener.volume, 3);
		StandInEngine.HoldKey(KeyCode.LeftShift);
		// Shift plus Tab goes back to Quit.
		Key(KeyCode.Tab);
		StandInEngine.ReleaseKey(KeyCode.LeftShift);
		Assert.Equal("Canvas/Buttons/Quit", SelectedPath);

		Key(KeyCode.Return);
		Key(KeyCode.UpArrow);
		// Return on Quit opens its confirm box, and arrow keys then move within the box.
		Assert.StartsWith("Canvas/QuitConfirmBox/", SelectedPath);

		Load("west", 120);
		Host.Run("click Canvas/Pause");
		Key(KeyCode.DownArrow);
		// In a fight, arrow keys keep the selection inside the pause menu.
		Assert.StartsWith("Canvas/InGameMenu/", SelectedPath);
	}

	[Fact]
	public void ReturnClicksTheSelectedButtonOnceThenTheBoxsMainButton()
	{
		Menu();
		int clicks = 0;
		Host.Find("Canvas/Buttons/Quit").GetComponent<Button>().onClick.AddListener(() => clicks++);
		Key(KeyCode.UpArrow);
		Key(KeyCode.UpArrow);
		Key(KeyCode.Return);
		// Two UpArrow presses reach Quit, and Return clicks it exactly once.
		Assert.Equal(1, clicks);
		Assert.True(Host.Find("Canvas/QuitConfirmBox").activeSelf);
		Key(KeyCode.Return);
		Assert.False(Host.Find("Canvas/QuitConfirmBox").activeSelf);
		// The second Return presses the box's main button and closes the box without clicking Quit
		// again.
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void ResultsReturnAcceptsAndPadYRetries()
	{
		// not over the credits (ResultsTests.CreditsCloseWithTheCentreButtonOnceItIsUp)
		Load("singlemodefinished", 200);
		Pads.SetJoysticks(0, 1);
		Pad(0, "YButton", 120);
		// Pad Y on the results retries the fight in west. Return instead goes on to the campaign
		// screen.
		Assert.Equal("west", Application.loadedLevelName);
		Load("singlemodefinished", 200);
		Key(KeyCode.Return, 120);
		Assert.Equal("singlemodeinfo", Application.loadedLevelName);
	}

	[Fact]
	public void NoSubmitWhileAVoiceLinePlaysInAFight()
	{
		Load("west");
		int clicks = 0;
		Button button = Build.Button("Probe", null);
		button.onClick.AddListener(() => clicks++);
		EventSystem.current.SetSelectedGameObject(button.gameObject);
		Key(KeyCode.Return);
		Assert.Equal(1, clicks);
		// The probe shows that Return clicks while no voice is playing. Once VOPlayer plays a
		// one-second clip (44100 samples at 44100 Hz), Return is ignored.
		VOPlayer.Instance.PlayStereo(AudioClip.Create("line", 44100, 1, 44100, false));
		Key(KeyCode.Return);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void CampaignPadResetLeftRightWalkAndTabs()
	{
		Load("singlemodeinfo", 200);
		SingleModeInfoController info = SingleModeInfoController.Instance;
		Assert.Equal(0, info.GetCurrentStageElementID());
		Key(KeyCode.RightArrow, 30);
		// RightArrow moves the stage element from 0 to -1, and LeftArrow brings it back to 0.
		Assert.Equal(-1, info.GetCurrentStageElementID());
		Key(KeyCode.LeftArrow, 30);
		Assert.Equal(0, info.GetCurrentStageElementID());
		Key(KeyCode.RightArrow, 30);
		Assert.Equal(-1, info.GetCurrentStageElementID());

		Pads.SetJoysticks(0, 1);
		Pad(0, "Next", 30);
		// Next moves the info selection to the weak comebacks button, and two Previous presses
		// land on the strong one.
		Assert.Equal(info.GentelmanWeakComebacksButton, info.CurrentSelectedInfoButton);
		Pad(0, "Previous", 30);
		Pad(0, "Previous", 30);
		Assert.Equal(info.GentelmanStrongComebacksButton, info.CurrentSelectedInfoButton);
		Pad(0, "ResetCareer", 2);
		// ResetCareer opens the reset confirm box within two frames.
		Assert.True(info.ResetConfirmBox.gameObject.activeSelf);
	}

	[Fact]
	public void KeysAndPadsDriveTheSelectionWheel()
	{
		Menu();
		Host.Run("click Canvas/Buttons/Versus");
		Host.Frames(120);
		SelectionWheeler wheel = SelectionWheeler.Instance;
		NewSelectionController screen = NewSelectionController.Instance;
		Assert.Equal("Canvas/Wheel/Element0/Button", SelectedPath);
		Key(KeyCode.RightArrow, 20);
		// RightArrow turns the wheel from its first element to captain and moves the selection
		// along with it.
		Assert.Equal("captain", wheel.GetSelected().Id);
		Assert.Equal("Canvas/Wheel/Element1/Button", SelectedPath);

		Pads.SetJoysticks(0, 1);
		Pad(0, "Info", 20);
		Assert.Equal(State.INFO_GENTELMAN, screen.State);
		Pad(0, "Next");
		Assert.True(((GenericButton)screen.Info.TabButtons[1]).IsSelected);
		Pads.SetAxis(0, "VerticalScroll", 0.5f);
		Host.Frames(1);
		Pads.SetAxis(0, "VerticalScroll", 0f);
		// A vertical scroll of 0.5 held for one frame sets the info scroll velocity to −200. F1
		// then returns to the gentleman choice.
		Assert.Equal(-200f, screen.Info.InfoScrollRect.velocity.y, 3);
		Key(KeyCode.F1, 20);
		Assert.Equal(State.GENTELMAN, screen.State);

		Pad(0, "RightTrigger");
		Assert.True(wheel.OnlyMods);
		Pad(0, "LeftTrigger");
		Assert.False(wheel.OnlyMods);
		// The triggers switch the mods-only filter on and then off, after which the wheel shows
		// the butler.
		Assert.Equal("butler", wheel.GetSelected().Id);

		Key(KeyCode.Return, 40);
		Assert.Equal("butler", GameSettings.Instance.GetGentelmanOneId());
		Assert.Equal(State.GENTELMAN_2, screen.State);
		Pads.SetJoysticks(1, 1);
		Pad(0, "Submit", 40);
		// In GENTELMAN_2 only player 1's pad submits, so player 0's Submit leaves the state
		// unchanged.
		Assert.Equal(State.GENTELMAN_2, screen.State);
		Pad(1, "Submit", 40);
		Assert.Equal(State.SCENE, screen.State);
		Pad(1, "Next", 20);
		// Player 1's Next turns the stage wheel to Nursing, and Return loads that stage's scene.
		Assert.Equal("Nursing", wheel.GetSelected().Id);
		Key(KeyCode.Return, 2);
		Assert.Equal("nursing", Application.loadedLevelName);
	}

	[Fact]
	public void WorkshopPadInfoOpensReturnGoesToTheEditorAndCancelBack()
	{
		Load("workshopselection");
		Pads.SetJoysticks(0, 1);
		Pad(0, "Info");
		Assert.Equal(WorkshopSelectionController.SelectionState.INFO_GENTELMAN, WorkshopSelectionController.Instance.State);
		// The second Info closes the info state, so Return opens the editor with the butler as
		// gentleman one.
		Pad(0, "Info");
		Key(KeyCode.Return, 2);
		Assert.Equal("workshopeditor", Application.loadedLevelName);
		Assert.Equal("butler", GameSettings.Instance.GetGentelmanOneId());

		// back, but not while the submit panel is open
		Host.Run("click Canvas/Editor/PublishButton");
		Pad(0, "Cancel", 2);
		Assert.Equal("workshopeditor", Application.loadedLevelName);
		Host.Run("click Canvas/SubmitPanel/CloseButton");
		Pad(0, "Cancel", 2);
		Assert.Equal("workshopselection", Application.loadedLevelName);
	}

	[Fact]
	public void InputTypeAndDigitalNavigation()
	{
		Menu();
		Key(KeyCode.DownArrow);
		Assert.Equal(OSInputController.InputType.Keyboard, In.LastInputType);
		Key(KeyCode.DownArrow);
		Assert.Equal(Host.Find("Canvas/Buttons/Versus"), MainMenuHands.Instance.CurrentTargetObject);
		// Two DownArrow presses set the input type to Keyboard, move the menu hands to Versus and
		// turn digital navigation on.
		Assert.True(In.IsDigitalNavigationActive);

		Pads.SetJoysticks(0, 1);
		Pad(0, "Info");
		Assert.Equal(OSInputController.InputType.Gamepad, In.LastInputType);
		StandInEngine.SetTouchCount(1);
		Host.Frames(1);
		StandInEngine.SetTouchCount(0);
		// A pad press switches the input type to Gamepad, and a single frame with one touch
		// switches it to Touch.
		Assert.Equal(OSInputController.InputType.Touch, In.LastInputType);

		// A click on empty space clears the selection, as the engine's event system does.
		EventSystem.current.SetSelectedGameObject(null);
		StandInEngine.PressMouse(0);
		Host.Frames(1);
		Assert.Equal(OSInputController.InputType.Mouse, In.LastInputType);
		// A mouse press switches the type to Mouse, turns digital navigation off and hides the
		// hands.
		Assert.False(In.IsDigitalNavigationActive);
		Assert.False(MainMenuHands.Instance.IsShowed);

		Key(KeyCode.UpArrow);
		Key(KeyCode.Return);
		Host.Find("Canvas/Volume/Button").GetComponent<Button>().interactable = false;
		In.OnNewButtonsShow();
		Host.Frames(1);
		// With the volume button made non-interactable, OnNewButtonsShow picks a new selection,
		// which is Story one frame later.
		Assert.Equal("Canvas/Buttons/Story", SelectedPath);
	}
}
