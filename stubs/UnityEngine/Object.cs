// Stand-in for UnityEngine's Object: names, Unity's null semantics, Instantiate, Destroy and the object finders (the engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public override string ToString() => name + " (" + GetType().FullName + ")";

		// A destroyed object compares equal to null and is false, as in Unity.
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a is null ? b is null || b.destroyed : b is null ? a.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

		/// Deferred to the end of the frame (or t seconds of game time later).
		public static void Destroy(Object obj, float t = 0)
		{
			if (obj) EngineHost.destroys.Add((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var g = target as GameObject ?? (target as Component)?.gameObject;
			// For a child object this stub keeps its whole root. Unity only keeps root objects,
			// and for a child it logs a warning and does nothing.
			if (g) g.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) => EngineHost.Live().FirstOrDefault(type.IsInstanceOfType);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.Live().OfType<T>().ToArray();

		// Instantiate: a fresh object tree, fresh components with the fields Unity serializes copied,
		// references into the original tree remapped to the clones.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var root = CopyTree(src, null, map);
			foreach (var p in map)
				if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, c.GetType(), map, 0);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			EngineHost.SyncTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, self = s.self };
			Transform a = s.transform, b = g.transform;
			map[s] = g;
			map[a] = b;
			b.parentT = parent;
			parent?.children.Add(b);
			b.localPosition = a.localPosition;
			b.localRotation = a.localRotation;
			b.localScale = a.localScale;
			foreach (var c in s.components)
				if (!(c is Transform))
				{
					var n = g.Attach(c.GetType());
					map[c] = n;
					if (c is Behaviour x) ((Behaviour)n).on = x.on;
				}
			foreach (var child in a.children) CopyTree(child.gameObject, b, map);
			return g;
		}

		static void CopyFields(object from, object to, Type t, Dictionary<Object, Object> map, int depth)
		{
			for (; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))
						f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		/// <summary>
		/// Any value type passes this check, so a struct field without [Serializable] is copied
		/// into the clone. Unity does not serialize such a field and leaves it at its default.
		/// </summary>
		static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsArray ? Serialized(t.GetElementType()) : IsList(t) ? Serialized(t.GetGenericArguments()[0])
				: t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true);

		static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v == null || v is string || t.IsValueType) return v;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), t.GetElementType(), map, depth), i);
				return r;
			}
			if (v is IList l)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in l) r.Add(Copy(x, t.GetGenericArguments()[0], map, depth));
				return r;
			}
			if (depth > 7) return null;
			var type = v.GetType();
			var c = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo k
				? k.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(v, c, type, map, depth + 1);
			return c;
		}
	}
}
