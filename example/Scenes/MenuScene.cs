/*
 * Builds the main menu under a canvas. Five MainMenuButtons are stacked in a VerticalButtonPanel,
 * and the first four call the start controller. The fifth shows a hidden quit box, whose Accept
 * quits and whose Decline hides it again. A volume row sits below the column.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: the start controller with its splash, a column of menu buttons (story, versus,
/// online, workshop, quit), a volume slider row and the quit confirm box.
/// </summary>
public static class MenuScene
{
	[SceneBuilder("menu")]
	public static void Create()
	{
		Transform canvas = Build.Canvas().transform;

		NewStartController start = Build.Add<NewStartController>(Build.Obj("StartController", canvas));

		VerticalButtonPanel panel = Build.Add<VerticalButtonPanel>(Build.Obj("Buttons", canvas));
		string[] names = { "Story", "Versus", "Online", "Workshop", "Quit" };
		for (int i = 0; i < names.Length; i++)
		{
			MainMenuButton button = Build.Button<MainMenuButton>(names[i], panel.transform);
			button.Index = i;
			// y = 100 − 60·i places Story at 100, Versus at 40, Online at −20, Workshop at −80 and
			// Quit at −140.
			button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 100 - 60 * i);
			Build.Text("Label", button.transform, names[i]);
			panel.Buttons.Add(button);
		}
		panel.Buttons[0].onClick.AddListener(start.OnStory);
		panel.Buttons[1].onClick.AddListener(start.OnVersus);
		panel.Buttons[2].onClick.AddListener(start.OnOnline);
		panel.Buttons[3].onClick.AddListener(start.OnWorkshop);

		MainMenuSlider volume = Build.Add<MainMenuSlider>(Build.Obj("Volume", canvas));
		// The volume row takes the next slot: 100 − 60·5 = −200.
		volume.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 100 - 60 * names.Length);
		volume.Button = Build.Button("Button", volume.transform);
		Build.Text("Label", volume.Button.transform, "Volume");
		volume.Slider = Build.Add<Slider>(Build.Obj("Slider", volume.transform));
		// Navigation is a struct, so a copy is changed and assigned back. The slider ends up with
		// no navigation.
		Navigation none = volume.Slider.navigation;
		none.mode = Navigation.Mode.None;
		volume.Slider.navigation = none;

		GameObject boxGo = Build.Obj("QuitConfirmBox", canvas);
		ConfirmBox box = Build.Add<ConfirmBox>(boxGo);
		Build.Text("Question", boxGo.transform, "Quit the game?");
		box.AcceptButton = Build.Button("Accept", boxGo.transform);
		box.AcceptButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60, -40);
		box.DeclineButton = Build.Button("Decline", boxGo.transform);
		box.DeclineButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -40);
		box.DeclineIsMainButton = true;
		box.AcceptButton.onClick.AddListener(Application.Quit);
		box.DeclineButton.onClick.AddListener(delegate { boxGo.SetActive(false); });
		// The box is hidden only after its listeners are wired. The Quit button's listener below
		// shows it again.
		boxGo.SetActive(false);
		panel.Buttons[4].onClick.AddListener(delegate { boxGo.SetActive(true); });

		start.SplashScreenBackground = Build.Image("Splash", canvas).gameObject;
	}
}
