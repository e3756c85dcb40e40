// Stand-in for UnityEngine's textures, materials, audio, animation, particles, lights and cameras: holders of state, nothing drawn or played (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		/// <summary>
		/// Only _Color counts as a property here, while Unity answers from the material's shader.
		/// </summary>
		public bool HasProperty(string name) => name == "_Color";
	}

	public class AudioClip : Object { }

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play() => PlayDelayed(0);
		public void PlayDelayed(float delay)
		{
			// Nothing is played and the delay is ignored, since the stub only logs the clip and
			// object names; Unity starts the sound after the delay.
			if (clip != null) Debug.Log("Audio: play " + clip.name + " on " + gameObject.name);
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1, time;
		public int layer;
		public bool enabled;
		internal bool clone;
		public WrapMode wrapMode;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		[SerializeField] List<AnimationState> states = new List<AnimationState>();
		[SerializeField] WrapMode mode;
		List<AnimationState> queue = new List<AnimationState>();

		public WrapMode wrapMode
		{
			get => mode;
			set { mode = value; foreach (var s in states) s.wrapMode = value; }
		}

		public AnimationState this[string name] => states.Find(s => s.name == name && !s.clone);
		public bool isPlaying => states.Exists(s => s.enabled);

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = mode });
			if (this.clip == null) this.clip = clip;
		}

		public bool Play(string name)
		{
			var s = this[name];
			if (s == null) return false;
			foreach (var o in states) if (o != s && o.layer == s.layer) Stop(o);
			queue.Clear();
			s.enabled = true;
			return true;
		}

		public AnimationState CrossFadeQueued(string name)
		{
			var s = this[name];
			if (s == null) return null;
			var q = new AnimationState { name = name, clone = true, clip = s.clip, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer };
			queue.Add(q);
			if (!isPlaying) Next();
			return q;
		}

		public void Rewind(string name)
		{
			var s = this[name];
			if (s != null) s.time = 0;
		}
		public void Stop(string name)
		{
			var s = this[name];
			if (s != null) Stop(s);
		}
		static void Stop(AnimationState s) { s.enabled = false; s.time = 0; }

		void Next()
		{
			states.RemoveAll(s => !s.enabled && s.clone);
			if (queue.Count == 0) return;
			var q = queue[0];
			queue.RemoveAt(0);
			q.enabled = true;
			states.Add(q);
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (var s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				var w = s.wrapMode == WrapMode.Default ? mode : s.wrapMode;
				if (w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever && s.clip != null && s.time >= s.clip.length)
					Stop(s);
			}
			if (!isPlaying) Next();
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();

		/// <summary>
		/// string.GetHashCode is randomized per process on .NET Core, so these ids can differ
		/// between runs, whereas Unity's hash of a given name stays the same.
		/// </summary>
		public static int StringToHash(string name) => name.GetHashCode();
		public void SetFloat(int id, float value) => values[id] = value;
		public void SetBool(int id, bool value) => values[id] = value;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class Light : Behaviour { }

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main => EngineHost.Live().OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(Screen.width / 2f + p.x * f / p.z, Screen.height / 2f + p.y * f / p.z, p.z);
		}
	}
}
