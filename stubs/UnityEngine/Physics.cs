// Stand-in for UnityEngine's physics: colliders as axis-aligned bounds, rigidbodies, the character controller, raycasts and trigger/collision messages (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse = 1 }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public partial class Collider
	{
		static Collider() { EngineHost.PhysicsStep = Physics.Step; }
		public virtual Bounds bounds => Box(Vector3.zero, Vector3.zero);
		public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

		// The world box around a local box of this size at this center, turned and scaled with the transform.
		protected Bounds Box(Vector3 center, Vector3 size)
		{
			Vector3 s = transform.lossyScale, e = new Vector3(s.x * size.x, s.y * size.y, s.z * size.z) / 2;
			Quaternion r = transform.rotation;
			return new Bounds(transform.TransformPoint(center), 2 * (Abs(r * Vector3.right) * e.x + Abs(r * Vector3.up) * e.y + Abs(r * Vector3.forward) * e.z));
		}
		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}

	public partial class BoxCollider
	{
		public override Bounds bounds => Box(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)))));
			}
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2, stepOffset = 0.3f;
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
		public override Bounds bounds => Box(center, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius));

		public CollisionFlags Move(Vector3 motion)
		{
			collisionFlags = CollisionFlags.None;
			Bounds b = bounds, start = b;
			float feet = b.min.y;
			if (Physics.Slide(ref b, new Vector3(motion.x, 0, motion.z), this, c => c.bounds.max.y > feet + stepOffset).Count > 0)
				collisionFlags |= CollisionFlags.Sides;
			float ground = float.NegativeInfinity, ceiling = float.PositiveInfinity, y = feet + motion.y;
			foreach (var c in Physics.Live(-1, this))
			{
				Bounds o = c.bounds;
				if (c.isTrigger || o.min.x >= b.max.x || o.max.x <= b.min.x || o.min.z >= b.max.z || o.max.z <= b.min.z) continue;
				if (o.max.y <= feet + stepOffset) ground = Math.Max(ground, o.max.y);
				else if (o.min.y >= b.max.y - 1e-4f) ceiling = Math.Min(ceiling, o.min.y);
			}
			// With no collider below, the floor is taken to be at height 0, so the controller
			// never sinks under it. In Unity it would keep falling.
			if (float.IsNegativeInfinity(ground)) ground = 0;
			if (y <= ground) { y = ground; collisionFlags |= CollisionFlags.Below; }
			else if (y + b.size.y >= ceiling) { y = ceiling - b.size.y; collisionFlags |= CollisionFlags.Above; }
			b.center.y += y - feet;
			Vector3 moved = b.center - start.center;
			transform.position += moved;
			velocity = Time.deltaTime > 0 ? moved / Time.deltaTime : Vector3.zero;
			return collisionFlags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		HashSet<Collider> touching = new HashSet<Collider>();

		static Rigidbody() { EngineHost.PhysicsStep = Physics.Step; }

		// An impulse on a body of mass 1: the velocity changes by the force.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += force;
		}

		internal void Step(float dt)
		{
			if (useGravity) velocity += Physics.gravity * dt;
			Collider own = GetComponent<Collider>();
			if (own == null)
			{
				transform.position += velocity * dt;
				return;
			}
			Bounds b = own.bounds;
			Vector3 start = b.center;
			var now = new HashSet<Collider>();
			var entered = new List<RaycastHit>();
			foreach (var hit in Physics.Slide(ref b, velocity * dt, own, c => true))
			{
				velocity -= hit.normal * Vector3.Dot(velocity, hit.normal);
				if (now.Add(hit.collider) && !touching.Contains(hit.collider)) entered.Add(hit);
			}
			// Moved first, so the messages find the body touching what it hit.
			transform.position += b.center - start;
			touching = now;
			// Only OnCollisionEnter is sent from here. Unity also sends OnCollisionStay and
			// OnCollisionExit.
			foreach (var hit in entered)
			{
				var contact = new[] { new ContactPoint { normal = hit.normal } };
				gameObject.SendMessage("OnCollisionEnter", new Collision { contacts = contact }, SendMessageOptions.DontRequireReceiver);
				contact[0].normal = -hit.normal;
				hit.collider.gameObject.SendMessage("OnCollisionEnter", new Collision { contacts = contact }, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

		internal static List<Collider> Live(int mask, Collider self) => EngineHost.Live().OfType<Collider>()
			.Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0 && (self == null || c.transform.root != self.transform.root)).ToList();

		static float A(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		// Hits of a box of size grow (a point when zero) moved from origin along dir, nearest first; colliders the box starts inside are passed by.
		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 dir, float maxDistance, int mask, Vector3 grow, Collider self, Func<Collider, bool> solid)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Live(mask, self))
			{
				if (solid != null && (c.isTrigger || !solid(c))) continue;
				Bounds b = c.bounds;
				b.extents += grow / 2;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				Vector3 n = Vector3.zero;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = A(origin, i), d = A(dir, i), lo = A(b.min, i), hi = A(b.max, i);
					if (d == 0) { miss = o < lo || o > hi; continue; }
					float t0 = (lo - o) / d, t1 = (hi - o) / d;
					if (t0 > t1) (t0, t1) = (t1, t0);
					if (t0 > near) { near = t0; n = new Vector3(i == 0 ? -Math.Sign(d) : 0, i == 1 ? -Math.Sign(d) : 0, i == 2 ? -Math.Sign(d) : 0); }
					far = Math.Min(far, t1);
				}
				if (miss || near > far || near < -1e-4f || near > maxDistance) continue;
				near = Math.Max(0, near - (grow == Vector3.zero ? 0 : 1e-3f));
				hits.Add(new RaycastHit { point = origin + dir * near, normal = n, distance = near, collider = c });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		// Moves box b along motion, sliding along the solid colliders it meets; the hits, first met first.
		internal static List<RaycastHit> Slide(ref Bounds b, Vector3 motion, Collider self, Func<Collider, bool> solid)
		{
			var got = new List<RaycastHit>();
			for (int i = 0; i < 3 && motion.sqrMagnitude > 1e-10f; i++)
			{
				float d = motion.magnitude;
				var hits = Cast(b.center, motion / d, d, -1, b.size, self, solid);
				if (hits.Count == 0)
				{
					b.center += motion;
					break;
				}
				got.Add(hits[0]);
				b.center += motion / d * hits[0].distance;
				motion -= motion / d * hits[0].distance;
				motion -= hits[0].normal * Vector3.Dot(motion, hits[0].normal);
			}
			return got;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = Cast(origin, direction.normalized, maxDistance, layerMask, Vector3.zero, null, null);
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(ray.origin, ray.direction, maxDistance, layerMask, Vector3.zero, null, null).ToArray();

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			foreach (var c in Live(layerMask, null))
				if ((c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius) list.Add(c);
			return list.ToArray();
		}

		internal static void Step()
		{
			foreach (var r in EngineHost.Live().OfType<Rigidbody>().ToList())
				if (r) r.Step(Time.fixedDeltaTime);
			var now = new HashSet<(Collider, Collider)>();
			var all = Live(-1, null);
			foreach (var m in all)
				if (m is CharacterController || m.GetComponent<Rigidbody>() != null)
					foreach (var t in all)
						if (t.isTrigger && t.transform.root != m.transform.root && m.bounds.Intersects(t.bounds) && now.Add((m, t)))
							Send(overlaps.Contains((m, t)) ? "OnTriggerStay" : "OnTriggerEnter", m, t);
			foreach (var p in overlaps)
				if (!now.Contains(p) && p.Item1 != null && p.Item2 != null) Send("OnTriggerExit", p.Item1, p.Item2);
			overlaps = now;
		}

		static void Send(string message, Collider mover, Collider trigger)
		{
			mover.gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
			trigger.gameObject.SendMessage(message, mover, SendMessageOptions.DontRequireReceiver);
		}
	}
}
