/*
 * Builds the selection screen. Wheel fills a wheeler with four elements, Frame adds Left, Info and
 * Right buttons that turn the wheel, and Create adds source buttons, the info panel and the bottom
 * buttons. The helpers are internal and generic, so other scene builders can reuse them with
 * derived types; MultiJoiningScene uses Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selection screen: the wheel of four elements, the frame with Info, Previous and Next, the
/// fighter source buttons, the info panel with two tabs in a scroll view, and the bottom buttons.
/// </summary>
public static class NewSelectionScene
{
	[SceneBuilder("newselection")]
	public static void Create()
	{
		// This canvas has no CanvasController, unlike Build.Canvas.
		Transform canvas = Canvas();
		SelectionWheeler wheeler = Wheel<SelectionWheeler, SelectionElement>(canvas);
		SelectionFrame frame = Frame<SelectionFrame>(canvas, wheeler);

		string[] sources = { "BuiltIn", "Mods" };
		wheeler.GentelmanSourceButtons = new Button[sources.Length];
		for (int i = 0; i < sources.Length; i++)
		{
			// The flag is copied inside the loop body, so each delegate keeps its own value:
			// BuiltIn passes false and Mods passes true. Capturing i would give every listener the
			// final value.
			bool onlyMods = i == 1;
			// x = −100 + 200·i puts BuiltIn at −100 and Mods at 100, both at y 150.
			Button source = Place(Build.Button(sources[i], canvas), -100 + 200 * i, 150);
			source.onClick.AddListener(delegate { wheeler.SetOnlyMods(onlyMods); });
			wheeler.GentelmanSourceButtons[i] = source;
		}

		NewSelectionController controller = Build.Add<NewSelectionController>(Build.Obj("SelectionController", canvas));
		controller.Info = new NewSelectionController.InfoPanel();
		controller.Info.Panel = Build.Obj("Info", canvas).GetComponent<RectTransform>();
		controller.Info.NameText = Build.Text("Name", controller.Info.Panel, "");
		controller.Info.InfoScrollRect = Build.Add<ScrollRect>(Build.Obj("Scroll", controller.Info.Panel));
		controller.Info.InfoScrollRect.content = Build.Obj("Content", controller.Info.InfoScrollRect.transform).GetComponent<RectTransform>();
		string[] tabs = { "Summary", "Comebacks" };
		for (int i = 0; i < tabs.Length; i++)
		{
			// Tab i's button and page are added in the same pass, so TabButtons[i] matches
			// TabPages[i]. Summary sits at x −60 and Comebacks at x 60.
			controller.Info.TabButtons.Add(Place(Build.Button<GenericButton>(tabs[i], controller.Info.Panel), -60 + 120 * i, 100));
			controller.Info.TabPages.Add(Build.Text(tabs[i] + "Page", controller.Info.InfoScrollRect.content, tabs[i]).gameObject);
		}
		// Info is the only frame button wired here; Frame already wired Left and Right.
		frame.InfoButton.onClick.AddListener(controller.OnInfo);
		controller.ButtonLeft = Place(Build.Button<SelectionBottomButton>("ButtonLeft", canvas), -200, -200);
		controller.ButtonRight = Place(Build.Button<SelectionBottomButton>("ButtonRight", canvas), 200, -200);
	}

	internal static Transform Canvas()
	{
		GameObject canvas = Build.Obj("Canvas");
		Build.Add<Canvas>(canvas);
		return canvas.transform;
	}

	/// <summary>
	/// The component is returned so a call can build, place and assign in one expression.
	/// </summary>
	internal static T Place<T>(T c, float x, float y) where T : Component
	{
		c.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		return c;
	}

	/// <summary>
	/// The wheel with four elements; each element's button opens its info (OnClick).
	/// </summary>
	internal static W Wheel<W, E>(Transform canvas) where W : SelectionWheeler where E : SelectionElement
	{
		W wheeler = Build.Add<W>(Build.Obj("Wheel", canvas));
		for (int i = 0; i < 4; i++)
		{
			// Elements are named Element0 to Element3. Each button's Parent points back to its
			// element.
			E element = Build.Add<E>(Build.Obj("Element" + i, wheeler.transform));
			element.CanvasRectTransform = element.GetComponent<RectTransform>();
			element.SelectionButton = Build.Button<SelectionButton>("Button", element.transform);
			element.SelectionButton.Parent = element;
			element.SelectionButton.onClick.AddListener(element.OnClick);
			element.NameText = Build.Text("Name", element.transform, "");
			element.PortraitImage = Build.Image("Portrait", element.transform);
			GameObject animator = Build.Obj("Animator", element.transform);
			element.GentelmanAnimator = Build.Add<GentelmanAnimator>(animator);
			// The SpriteRenderer sits on the same Animator object as the GentelmanAnimator.
			element.GentelmanAnimator.SpriteToAnimate = Build.Add<SpriteRenderer>(animator);
			wheeler.Elements.Add(element);
		}
		return wheeler;
	}

	/// <summary>
	/// The frame under the wheel's centre: Previous and Next turn the wheel.
	/// </summary>
	internal static F Frame<F>(Transform canvas, SelectionWheeler wheeler) where F : SelectionFrame
	{
		F frame = Build.Add<F>(Build.Obj("Frame", canvas));
		frame.LeftButton = Place(Build.Button("Left", frame.transform), -80, -80);
		frame.InfoButton = Place(Build.Button("Info", frame.transform), 0, -80);
		frame.RightButton = Place(Build.Button("Right", frame.transform), 80, -80);
		// Left passes −1 and Right passes +1 to OnSelect.
		frame.LeftButton.onClick.AddListener(delegate { wheeler.OnSelect(-1); });
		frame.RightButton.onClick.AddListener(delegate { wheeler.OnSelect(1); });
		return frame;
	}
}
