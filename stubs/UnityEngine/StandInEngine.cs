// Stands in for the Unity player loop: frame stepping, engine messages, destruction, scene loading and the input the host feeds.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class StandInEngine
	{
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly List<Component> deferred = new List<Component>();
		static int deferDepth;
		internal static string pendingScene;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
		internal static readonly bool[] mouse = new bool[3];
		internal static Vector2 scroll;

		public static event Action FrameUpdate;
		public static event Action FrameEnded;

		// Live objects, each root followed by its children depth-first in sibling order.
		public static List<GameObject> AllObjects
		{
			get
			{
				var list = new List<GameObject>();
				foreach (GameObject go in all) if (!go.destroyed && go.transform.parent == null) AddTree(go, list);
				return list;
			}
		}
		static void AddTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform ch in go.transform.children) AddTree(ch.gameObject, list);
		}

		/// <summary>
		/// Each step sends Start, Update, LateUpdate and OnRenderImage, but no FixedUpdate, which
		/// Unity's player loop also runs.
		/// </summary>
		public static void Step(float dt)
		{
			Time.deltaTime = Time.unscaledDeltaTime = dt;
			Time.time += dt;
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in all.ToArray())
				foreach (Component c in go.components) if (c is MonoBehaviour m && m.live) list.Add(m);
			foreach (MonoBehaviour m in list)
				if (m.live && !m.started) { m.started = true; Send(m, "Start"); }
			foreach (MonoBehaviour m in list) if (m.live && m.started) Send(m, "Update");
			FrameUpdate?.Invoke();
			Graphic.StepFades(dt);
			foreach (MonoBehaviour m in list) if (m.live && m.started) Send(m, "LateUpdate");
			foreach (GameObject go in all.ToArray())
			{
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.live) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && m.live) Send(m, "OnRenderImage", new RenderTexture(), new RenderTexture());
			}
			// Queued destructions take effect only after OnRenderImage here, whereas Unity
			// completes Destroy after the Update loop and before rendering.
			FlushDestroyed();
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
			keysDown.Clear();
			Array.Clear(mouse, 0, 3);
			scroll = Vector2.zero;
			FrameEnded?.Invoke();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadSceneNow(string name)
		{
			FlushDestroyed();
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			Application.loadedLevelName = name;
			Action build;
			// An unregistered name leaves an empty scene with a log line, after the old objects
			// are already gone; Unity reports an error for a scene missing from the build settings
			// and does not load it.
			if (scenes.TryGetValue(name, out build)) Defer(build);
			else Debug.Log("Scene '" + name + "' has no builder: empty scene.");
		}

		public static void ResetWorld()
		{
			foreach (GameObject go in all.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			all.Clear(); destroyQueue.Clear(); deferred.Clear(); deferDepth = 0;
			pendingScene = null;
			keysDown.Clear(); keysHeld.Clear(); Array.Clear(mouse, 0, 3); scroll = Vector2.zero;
			Input.mousePositionField = Vector3.zero; Input.mousePresentField = false; Input.touchCountField = 0;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
			AudioListener.volume = 1f;
			Application.loadedLevelName = "";
			Selectable.allSelectables.Clear();
			EventSystem.currentField = null;
		}

		public static GameObject Find(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			foreach (GameObject go in all)
			{
				if (go.destroyed || go.transform.parent != null || go.name != parts[0]) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		public static void PressKey(KeyCode k) { keysDown.Add(k); }
		public static void HoldKey(KeyCode k) { keysDown.Add(k); keysHeld.Add(k); }
		public static void ReleaseKey(KeyCode k) { keysHeld.Remove(k); }
		public static void SetMouse(float x, float y) { Input.mousePositionField = new Vector3(x, y, 0); Input.mousePresentField = true; }
		public static void PressMouse(int button) { mouse[button] = true; }
		public static void SetTouchCount(int n) { Input.touchCountField = n; }
		public static void SetScreen(int w, int h) { Screen.width = w; Screen.height = h; }

		public static void Click(GameObject go)
		{
			var data = new PointerEventData(EventSystem.current);
			Selectable sel = go.GetComponent<Selectable>();
			if (sel) Handle(sel.PointerDown);
			foreach (Component c in go.components.ToArray())
				if (c is IPointerClickHandler h && (!(c is Behaviour b) || b.isActiveAndEnabled)) Handle(() => h.OnPointerClick(data));
		}

		// Runs an input event's handler as the event system does: an exception is logged, the frame goes on.
		public static void Handle(Action handler)
		{
			try { handler(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---- internals
		internal static void Register(GameObject go) { all.Add(go); }

		internal static void Defer(Action a)
		{
			deferDepth++;
			try { a(); }
			finally { deferDepth--; }
			if (deferDepth == 0)
			{
				Component[] pending = deferred.ToArray();
				deferred.Clear();
				foreach (Component c in pending) Sync(c);
			}
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Sync(c);
			foreach (Transform ch in go.transform.children.ToArray()) SyncTree(ch.gameObject);
		}

		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Sync(Component c)
		{
			if (c.destroyed) return;
			if (deferDepth > 0) { deferred.Add(c); return; }
			bool active = c.go.activeInHierarchy;
			if (active && !c.awoken) { c.awoken = true; Send(c, "Awake"); }
			if (c.destroyed) return;
			bool want = c.go.activeInHierarchy && c.EnabledFlag;
			if (want && !c.live) { c.live = true; c.EngineEnabled(); Send(c, "OnEnable"); }
			else if (!want && c.live) { c.live = false; Send(c, "OnDisable"); c.EngineDisabled(); }
		}

		internal static void Broadcast(string message)
		{
			foreach (GameObject go in all.ToArray())
				foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour m && m.live) Send(m, message);
		}

		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				var comps = new List<Component>();
				Gather(go, comps);
				foreach (Component c in comps)
					if (c.live) { c.live = false; Send(c, "OnDisable"); c.EngineDisabled(); }
				foreach (Component c in comps)
					if (c.awoken) Send(c, "OnDestroy");
				Transform p = go.transform.parent;
				if (p != null) p.children.Remove(go.transform);
				MarkDestroyed(go);
			}
			else if (o is Component c)
			{
				// A Transform is silently left alone here; Unity refuses to destroy a Transform
				// and logs an error.
				if (c is Transform) return;
				if (c.live) { c.live = false; Send(c, "OnDisable"); c.EngineDisabled(); }
				if (c.awoken) Send(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Gather(GameObject go, List<Component> comps)
		{
			comps.AddRange(go.components);
			foreach (Transform ch in go.transform.children) Gather(ch.gameObject, comps);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			all.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform ch in go.transform.children) MarkDestroyed(ch.gameObject);
		}

		// Engine messages by name, any access level, declared on the component's class or a base class.
		internal static void Send(Component c, string message, params object[] args)
		{
			Type type = c.GetType();
			Dictionary<string, MethodInfo> byName;
			if (!messages.TryGetValue(type, out byName)) messages[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo mi;
			if (!byName.TryGetValue(message, out mi))
			{
				for (Type t = type; mi == null && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == message && m.GetParameters().Length == args.Length) { mi = m; break; }
				byName[message] = mi;
			}
			if (mi == null) return;
			try { mi.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
}
