using UnityEngine;
using UnityEngine.UI;

/// <summary>Small helpers for scene builders: objects as a scene file would hold them.</summary>
public static class Build
{
	/// <summary>A GameObject with a RectTransform, under parent when given.</summary>
	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>The scene's camera with its CameraController and post-process material.</summary>
	public static CameraController Camera()
	{
		GameObject go = new GameObject("Main Camera");
		go.AddComponent<UnityEngine.Camera>();
		CameraController camera = go.AddComponent<CameraController>();
		camera.FadeTime = 1f;
		camera.PostprocessMaterial = new Material();
		return camera;
	}

	/// <summary>The screen's canvas with its CanvasController.</summary>
	public static CanvasController Canvas()
	{
		GameObject go = Obj("Canvas");
		Add<UnityEngine.Canvas>(go);
		return Add<CanvasController>(go);
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>An object with an Image and a Button (or a Button-derived T).</summary>
	public static T Button<T>(string name, Transform parent) where T : Button
	{
		GameObject go = Obj(name, parent);
		Add<Image>(go);
		return Add<T>(go);
	}

	public static Button Button(string name, Transform parent) { return Button<Button>(name, parent); }

	public static Text Text(string name, Transform parent, string text)
	{
		Text t = Add<Text>(Obj(name, parent));
		t.text = text;
		return t;
	}

	/// <summary>A bottom slot holding its SelectionBottomButton, whose text is localized.</summary>
	public static RectTransform BottomSlot(string name, Transform parent, string label)
	{
		RectTransform slot = (RectTransform)Obj(name, parent).transform;
		Add<I2.Loc.Localize>(Text("Text", Button<SelectionBottomButton>("Button", slot).transform, label).gameObject);
		return slot;
	}

	public static Image Image(string name, Transform parent) { return Add<Image>(Obj(name, parent)); }

	/// <summary>A blank placeholder sprite with that name.</summary>
	public static Sprite Sprite(string name) { return OSAnimationManager.Placeholder(name); }

	/// <summary>A silent clip (0.1 s) with that name.</summary>
	public static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }
}
