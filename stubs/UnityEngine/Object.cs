// Stands in for UnityEngine.Object: names, null/alive tests, Instantiate (deep copy with remapped references), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Uses the short type name, giving "Cube (GameObject)", where Unity prints the
		/// namespace-qualified name, "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent); }

		public static void Destroy(Object obj) { if (obj) StandInEngine.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { StandInEngine.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { StandInEngine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of whatever tree the target sits in, so calling this on a child keeps
			// its whole hierarchy; Unity applies DontDestroyOnLoad only to root objects and warns
			// for others.
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in StandInEngine.AllObjects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is T t && (!(c is Behaviour b) || b.enabled)) return t;
			}
			return null;
		}

		// ---- Instantiate: copy the hierarchy, then the serialized fields with references into the copy remapped.
		static Object Clone(Object original, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			StandInEngine.Defer(() =>
			{
				GameObject root = CopyTree(srcGo, map, pairs);
				root.name = srcGo.name + "(Clone)";
				foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
				Transform t = root.transform;
				t.localPosition = srcGo.transform.position;
				t.localRotation = srcGo.transform.rotation;
				if (parent != null) { t.localPosition = srcGo.transform.localPosition; t.localRotation = srcGo.transform.localRotation; t.SetParent(parent, false); }
				StandInEngine.SyncTree(root);
			});
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.activeSelfField = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = go.AddComponentInternal(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children.ToArray())
			{
				GameObject cc = CopyTree(child.gameObject, map, pairs);
				cc.transform.parentField = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && UnitySerializable(f.FieldType);
		}

		static bool UnitySerializable(Type t)
		{
			if (t.IsArray) return UnitySerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && UnitySerializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute));
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Delegate d)
			{
				if (d.Target != null && map.TryGetValue(d.Target, out object target))
					return Delegate.CreateDelegate(d.GetType(), target, d.Method);
				return d;
			}
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute)) || t.Assembly == typeof(Object).Assembly)
			{
				object n;
				try { n = t.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
				CopyFields(v, n, t, map);
				return n;
			}
			return v;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
