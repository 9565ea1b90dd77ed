/*
 * Builds the results screen and hands each piece to a WinLoseController. Create makes a header
 * layout, the parrot image, two portrait panels, the unlock hand with its text and a four-button
 * panel. It then assigns them all to the controller's fields and wires the buttons to its
 * handlers. Portrait builds the widgets of one side and returns them as a PortraitPanel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results screen of an online fight (and of a single-player fight lost outside the story):
/// camera, canvas, header, parrot, portraits, unlock hand and the button panel.
/// </summary>
public static class WinLoseScene
{
	[SceneBuilder("winlose")]
	public static void Create()
	{
		Build.Camera();

		Transform canvas = Build.Canvas().transform;

		RectTransform labels = (RectTransform)Build.Obj("Labels", canvas).transform;
		MenuLayout layout = Build.Add<MenuLayout>(Build.Obj("Header", labels));
		layout.LabelContainerRectTransform = (RectTransform)Build.Obj("LabelContainer", layout.transform).transform;
		layout.LabelContainerRectTransform.anchoredPosition = new Vector2(0f, 20f);
		layout.Label = Build.Text("Label", layout.LabelContainerRectTransform, "");
		layout.Icon = Build.Image("Icon", layout.LabelContainerRectTransform);
		layout.Subtitle = Build.Text("Subtitle", layout.LabelContainerRectTransform, "");
		layout.IconSprites.Add(Build.Sprite("MenuIcon_Statistics"));

		Image parrot = Build.Image("WinLoseImage", canvas);

		GameController.PortraitPanel left = Portrait("LeftPortrait", canvas);
		GameController.PortraitPanel right = Portrait("RightPortrait", canvas);

		RectTransform hand = (RectTransform)Build.Obj("ContentUnlockedHand", canvas).transform;
		RectTransform handText = (RectTransform)Build.Text("Text", hand, "New content unlocked!").transform;

		GameObject panelGo = Build.Obj("Buttons", canvas);
		// The order of these names sets each button's Index and must match the listeners wired by
		// index 0 to 3 below.
		string[] buttonNames = { "Rematch", "RandomRematch", "Continue", "Back" };
		MainMenuButton[] buttons = new MainMenuButton[buttonNames.Length];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = Build.Button<MainMenuButton>(buttonNames[i], panelGo.transform);
			buttons[i].Index = i;
			Build.Text("Text", buttons[i].transform, buttonNames[i]);
		}
		WinLoseButtonPanel panel = Build.Add<WinLoseButtonPanel>(panelGo);
		panel.Buttons.AddRange(buttons);
		// The "No opponent" text is a child of the panel, kept apart from the four buttons in
		// Buttons.
		panel.LeaveState = Build.Text("LeaveState", panelGo.transform, "No opponent").gameObject;

		GameObject controllerGo = new GameObject("WinLoseController");
		WinLoseController controller = controllerGo.AddComponent<WinLoseController>();
		controller.WinLoseButtonPanel = panel;
		// Each portrait's own object is the parent of its image, as Portrait builds it.
		controller.LeftPortrait = (RectTransform)left.PortraitImage.transform.parent;
		controller.RightPortrait = (RectTransform)right.PortraitImage.transform.parent;
		controller.LeftPortraitPanel = left;
		controller.RightPortraitPanel = right;
		controller.ContentUnlockedHand = hand;
		controller.ContentUnlockedHandText = handText;
		controller.RiseUpCurve = new AnimationCurve();
		controller.Labels = labels;
		controller.WinLoseImage = parrot;
		controller.MyMenuLayout = layout;
		controller.ParrotLose = Build.Sprite("ParrotLose");
		controller.ParrotWin = Build.Sprite("ParrotWin");

		buttons[0].onClick.AddListener(controller.OnRematch);
		buttons[1].onClick.AddListener(controller.OnRandomRematch);
		buttons[2].onClick.AddListener(controller.OnContinue);
		buttons[3].onClick.AddListener(controller.OnBack);
		// Every button, whichever it is, also reports OnHitFinished to the same handler.
		foreach (MainMenuButton button in buttons)
			button.OnHitFinished.AddListener(controller.OnHitFinished);
	}

	/// <summary>
	/// Builds one side's objects (an image, a name text and a MultiStat group holding a Wins text)
	/// and returns them as a PortraitPanel whose fields point at them.
	/// </summary>
	static GameController.PortraitPanel Portrait(string name, Transform canvas)
	{
		GameObject portrait = Build.Obj(name, canvas);
		GameController.PortraitPanel panel = new GameController.PortraitPanel();
		panel.PortraitImage = Build.Image("Image", portrait.transform);
		panel.PortraitName = Build.Text("Name", portrait.transform, "");
		panel.PortraitMultiStat = Build.Obj("MultiStat", portrait.transform);
		Build.Text("Wins", panel.PortraitMultiStat.transform, "");
		return panel;
	}
}
