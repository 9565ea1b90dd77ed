/*
 * Builds the workshop selection screen from NewSelectionScene's canvas, wheel and frame helpers,
 * then adds a controller with an info panel and two bottom buttons; the frame is built after the
 * wheel because it takes the wheel.
 */
using UnityEngine;

/// <summary>
/// The workshop screen: the wheel of the built-in fighters, its frame, the info panel and the
/// bottom buttons.
/// </summary>
public static class WorkshopSelectionScene
{
	[SceneBuilder("workshopselection")]
	public static void Create()
	{
		Transform canvas = NewSelectionScene.Canvas();
		WorkshopSelectionWheeler wheeler = NewSelectionScene.Wheel<WorkshopSelectionWheeler, WorkshopSelectionElement>(canvas);
		WorkshopSelectionFrame frame = NewSelectionScene.Frame<WorkshopSelectionFrame>(canvas, wheeler);

		WorkshopSelectionController controller = Build.Add<WorkshopSelectionController>(Build.Obj("WorkshopSelectionController", canvas));
		controller.InfoPanel = Build.Obj("Info", canvas);
		controller.InfoNameText = Build.Text("Name", controller.InfoPanel.transform, "");
		frame.InfoButton.onClick.AddListener(controller.OnInfo);
		// The two bottom buttons mirror each other at x -200 and 200, both at y -200.
		controller.ButtonLeft = NewSelectionScene.Place(Build.Button<SelectionBottomButton>("ButtonLeft", canvas), -200, -200);
		controller.ButtonRight = NewSelectionScene.Place(Build.Button<SelectionBottomButton>("ButtonRight", canvas), 200, -200);
	}
}
