/*
 * Turns a text script into engine actions. Register finds every static method marked SceneBuilder
 * by reflection and registers it under each of its names, and does this only once. Load builds the
 * persistent objects before the first scene. Run splits a command line into words and sends it to
 * keys, pads, the mouse, UI components or the network controller. Only dump, the network check and
 * errors return text. Reset wipes the world and makes the next Load build the persistent objects
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Plays the part of the engine's player: builds scenes, steps frames and feeds input.</summary>
public static class Host
{
	/// <summary>
	/// registered keeps the reflection scan to a single pass. persistentBuilt is cleared by Reset
	/// because ResetWorld also destroys the persistent objects.
	/// </summary>
	static bool registered, persistentBuilt;

	static void Register()
	{
		if (registered) return;
		registered = true;
		foreach (Type t in typeof(Host).Assembly.GetTypes())
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				SceneBuilderAttribute a = m.GetCustomAttribute<SceneBuilderAttribute>();
				if (a == null) continue;
				// Every name in the attribute maps to the same method. Invoke passes no arguments,
				// so a builder must be static and take no parameters.
				foreach (string name in a.Names) StandInEngine.RegisterScene(name, () => m.Invoke(null, null));
			}
	}

	/// <summary>Destroys everything (persistent objects too), clears pads, tweens, the network's room and outbox.</summary>
	public static void Reset()
	{
		Register();
		StandInEngine.ResetWorld();
		Rewired.StandInPads.Reset();
		LeanTween.reset();
		PhotonNetwork.StandInReset();
		// This must follow ResetWorld, so that the next Load rebuilds the objects it destroyed.
		persistentBuilt = false;
	}

	/// <summary>Builds the persistent objects once, then loads the scene now.</summary>
	public static void Load(string scene)
	{
		Register();
		// The persistent objects are built before the scene, so they already exist when the
		// scene's objects wake.
		if (!persistentBuilt) { Persistent.Build(); persistentBuilt = true; }
		StandInEngine.LoadSceneNow(scene);
	}

	/// <summary>
	/// Each frame advances a fixed 1/60 s, so "frames 30" is half a second of game time.
	/// </summary>
	public static void Frames(int n) { for (int i = 0; i < n; i++) StandInEngine.Step(1f / 60f); }

	public static GameObject Find(string path) { return StandInEngine.Find(path); }

	/// <summary>Runs one command line; returns its output ("" for most commands).</summary>
	public static string Run(string commandLine)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries collapses runs
		// of it. Blank lines and lines starting with # produce no output.
		string[] w = commandLine.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return "";
		try
		{
			switch (w[0])
			{
				// A missing word throws IndexOutOfRangeException, and a bad number throws
				// FormatException. The catch below turns both into an error line.
				case "frames": Frames(int.Parse(w[1])); return "";
				case "key": StandInEngine.PressKey(Key(w[1])); return "";
				case "hold": StandInEngine.HoldKey(Key(w[1])); return "";
				case "release": StandInEngine.ReleaseKey(Key(w[1])); return "";
				case "pad": Rewired.StandInPads.Press(int.Parse(w[1]), w[2]); return "";
				case "axis": Rewired.StandInPads.SetAxis(int.Parse(w[1]), w[2], Num(w[3])); return "";
				case "joysticks": Rewired.StandInPads.SetJoysticks(int.Parse(w[1]), int.Parse(w[2])); return "";
				case "mouse": StandInEngine.SetMouse(Num(w[1]), Num(w[2])); return "";
				case "screen": StandInEngine.SetScreen(int.Parse(w[1]), int.Parse(w[2])); return "";
				case "load": Load(w[1]); return "";
				case "dump": return Dump();
				case "click": StandInEngine.Click(Need(w[1])); return "";
				case "type":
					InputField field = Need<InputField>(w[1]);
					// The words from the third one on are joined with single spaces, so repeated
					// spaces in the input collapse to one.
					StandInEngine.Handle(() => field.text = string.Join(" ", w.Skip(2)));
					return "";
				case "choose":
					// n is parsed before Handle runs, so a bad index is reported before the
					// dropdown changes.
					Dropdown list = Need<Dropdown>(w[1]); int n = int.Parse(w[2]);
					StandInEngine.Handle(() => list.value = n); return "";
				case "net":
					GameObject net = GameSettings.Instance.GetNetController();
					if (net == null) return "no net controller";
					// Each argument after the method name is typed by Arg before Receive gets it.
					StandInEngine.Handle(() => net.GetComponent<PhotonView>().Receive(w[1], w.Skip(2).Select(Arg).ToArray()));
					return "";
				case "peer": PhotonNetwork.StandInPeer(w[1]); return "";
				default: return "unknown command: " + w[0];
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			return "error: " + commandLine + ": " + e.Message;
		}
	}

	/// <summary>
	/// The match ignores case, so "space" and "Space" give the same key. An unknown name throws
	/// ArgumentException, which Run reports as an error.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
	/// <summary>
	/// The invariant culture means "0.5" always parses with a dot, whatever the machine's locale.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Need(string path)
	{
		GameObject go = Find(path);
		if (go == null) throw new ArgumentException("no object at " + path);
		return go;
	}

	static T Need<T>(string path) where T : Component
	{
		T c = Need(path).GetComponent<T>();
		if (c == null) throw new ArgumentException("no " + typeof(T).Name + " at " + path);
		return c;
	}

	/// <summary>
	/// Tried in order bool, int, float, then string: "true" becomes a bool, "3" an int, "3.5" a
	/// float and "abc" stays a string. Trying int before float keeps whole numbers as ints.
	/// </summary>
	static object Arg(string s)
	{
		bool b; int i; float f;
		if (bool.TryParse(s, out b)) return b;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return s;
	}

	/// <summary>
	/// Up to two decimals, invariant culture. For example, 0.333 becomes "0.33" and 2 becomes "2".
	/// </summary>
	static string F(params float[] v) { return string.Join(",", v.Select(f => f.ToString("0.##", CultureInfo.InvariantCulture))); }
	/// <summary>
	/// z is left out when it is zero, so (1,2,0) prints as "1,2".
	/// </summary>
	static string V(Vector3 v) { return v.z == 0 ? F(v.x, v.y) : F(v.x, v.y, v.z); }

	public static string PathOf(GameObject go)
	{
		string path = go.name;
		// Walks up the parents and prepends each name. Label under Button under Canvas gives
		// "Canvas/Button/Label".
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	/// <summary>Active objects by path with what shows of them (README); then the selected object and the calls sent.</summary>
	public static string Dump()
	{
		StringBuilder sb = new StringBuilder();
		// The loop runs over a copied list, so it is not walking the live collection.
		foreach (GameObject go in StandInEngine.AllObjects.ToList())
		{
			if (go == null || !go.activeInHierarchy) continue;
			sb.Append(PathOf(go));
			Transform t = go.transform;
			if (t.localPosition != Vector3.zero) sb.Append(" pos=").Append(V(t.localPosition));
			if (t.localScale != Vector3.one) sb.Append(" scale=").Append(V(t.localScale));
			// For a rotation about z, q.z/q.w = tan(θ/2), so atan2 times 360/π gives θ in degrees.
			// IEEERemainder then folds it into −180..180, so 270 prints as -90.
			string rot = F((float)Math.IEEERemainder(Math.Atan2(t.localRotation.z, t.localRotation.w) * 360 / Math.PI, 360));
			// Trimming '-' treats "-0" as zero, so the rotation is printed only when it is
			// nonzero.
			if (rot.Trim('-') != "0") sb.Append(" rot=").Append(rot);
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			// Each source that is missing counts as 1. An Image with alpha 0.5 under a CanvasGroup
			// with alpha 0.5 prints alpha=0.25.
			float alpha = (go.GetComponent<Graphic>()?.color.a ?? 1) * (go.GetComponent<CanvasRenderer>()?.GetAlpha() ?? 1) * (sr?.color.a ?? 1) * (go.GetComponent<CanvasGroup>()?.alpha ?? 1);
			if (alpha != 1) sb.Append(" alpha=").Append(F(alpha));
			if (go.GetComponent<Camera>() is Camera cam) sb.Append(" size=").Append(F(cam.orthographicSize)).Append(" viewport=").Append(F(cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height));
			if (go.GetComponent<Canvas>() is Canvas canvas) sb.Append(" scaleFactor=").Append(F(canvas.scaleFactor));
			Text text = go.GetComponent<Text>();
			if (text != null) sb.Append(" text=\"").Append(text.text).Append('"');
			Image image = go.GetComponent<Image>();
			if (image != null && image.sprite != null) sb.Append(" sprite=").Append(image.sprite.name);
			// An object holding both an Image and a SpriteRenderer with sprites gets two sprite=
			// entries.
			if (sr != null && sr.sprite != null) sb.Append(" sprite=").Append(sr.sprite.name);
			InputField input = go.GetComponent<InputField>();
			if (input != null) sb.Append(" input=\"").Append(input.text).Append('"');
			Dropdown dropdown = go.GetComponent<Dropdown>();
			if (dropdown != null) sb.Append(" value=").Append(dropdown.value);
			if (go.GetComponent<Slider>() is Slider slider) sb.Append(" value=").Append(F(slider.value));
			Selectable sel = go.GetComponent<Selectable>();
			// Only Selectables that are not interactable are flagged.
			if (sel != null && !sel.IsInteractable()) sb.Append(" [not interactable]");
			sb.Append('\n');
		}
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		sb.Append("selected: ").Append(selected != null ? PathOf(selected) : "none").Append('\n');

		// the network calls sent since the last dump
		foreach (PhotonNetwork.SentRpc rpc in PhotonNetwork.Outbox)
			sb.Append("sent: ").Append(rpc.Method).Append(' ').Append(string.Join(" ", rpc.Args)).Append('\n');
		PhotonNetwork.Outbox.Clear();
		return sb.ToString();
	}
}
