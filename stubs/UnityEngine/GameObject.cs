// Stand-in for UnityEngine's GameObject: active flags in a hierarchy, components, finders and messages (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum PrimitiveType { Cube }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true, asset, keep;
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when a tag that is not
		/// defined in its tag list is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			EngineHost.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public bool activeSelf => self;
		public bool activeInHierarchy => self && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);
		internal bool IsAsset => transform.root.gameObject.asset;

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			EngineHost.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in r.types)
					if (GetComponent(t) == null) AddComponent(t);
			var c = Attach(type);
			EngineHost.Sync(this);
			return c;
		}

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();

		// This object and its descendants, depth first; inactive ones and their subtrees only when all is set.
		internal IEnumerable<GameObject> Tree(bool all)
		{
			if (!all && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in transform.children.ToArray())
				foreach (var g in c.gameObject.Tree(all)) yield return g;
		}

		/// An active scene object by name, or by path "A/B/C" ("/A/B" starts at a root).
		public static GameObject Find(string name)
		{
			string p = name.TrimStart('/');
			int i = p.IndexOf('/');
			string first = i < 0 ? p : p.Substring(0, i);
			foreach (var g in EngineHost.Scene())
				if (g.name == first && (!name.StartsWith("/") || g.transform.parentT is null))
				{
					var t = i < 0 ? g.transform : g.transform.Find(p.Substring(i + 1));
					if (t && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			return null;
		}

		/// <summary>
		/// An undefined tag just yields an empty array here, where Unity throws; as in Unity, only
		/// active scene objects are searched.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.Scene().Where(g => g.tag == tag).ToArray();

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var g = new GameObject(type.ToString());
			g.AddComponent<MeshFilter>();
			g.AddComponent<BoxCollider>();
			g.AddComponent<MeshRenderer>();
			return g;
		}

		// Messages reach every MonoBehaviour of an active object, enabled or not, public or private.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Check(Deliver(this, methodName, value), methodName, options);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = transform; t is not null; t = t.parentT) any |= Deliver(t.gameObject, methodName, value);
			Check(any, methodName, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var g in Tree(false)) any |= Deliver(g, methodName, value);
			Check(any, methodName, options);
		}

		static bool Deliver(GameObject g, string methodName, object value)
		{
			bool any = false;
			if (g.activeInHierarchy)
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) any |= EngineHost.Call(b, methodName, value);
			return any;
		}

		static void Check(bool any, string methodName, SendMessageOptions options)
		{
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
