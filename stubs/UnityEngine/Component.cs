// Stand-in for UnityEngine's Component and Behaviour, with the minimal Renderer, MeshFilter and colliders a primitive carries (the engine is not available here).
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string tag) => gameObject.tag == tag;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessageUpwards(methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, value, options);
	}

	/// Behaviours (scripts and engine stand-ins alike) get Awake, OnEnable, Start, Update... by name.
	public partial class Behaviour : Component
	{
		internal bool on = true, awoken, live, started;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (gameObject is not null) EngineHost.Sync(gameObject);
			}
		}

		public bool isActiveAndEnabled => live;
	}

	public partial class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material mat;
		/// <summary>
		/// A missing material is filled here with a new white Material, while Unity's material
		/// getter returns an instance copied from the renderer's shared material.
		/// </summary>
		public Material material { get => mat ? mat : mat = new Material(); set => mat = value; }
	}

	public partial class MeshFilter : Component { }

	public partial class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}
}
