using UnityEngine;

/// <summary>
/// The online screen: its controller, the label that it waits for an opponent and Back.
/// </summary>
public static class MultiJoiningScene
{
	[SceneBuilder("multijoining")]
	public static void Create()
	{
		Transform canvas = NewSelectionScene.Canvas();
		MultiJoiningController controller = Build.Add<MultiJoiningController>(Build.Obj("MultiJoiningController", canvas));
		Build.Text("Waiting", canvas, "Waiting for an opponent...");
		UnityEngine.UI.Button back = Build.Button("Back", canvas);
		Build.Text("Label", back.transform, "Back");
		back.onClick.AddListener(controller.OnBack);
	}
}
