// Stand-in for Unity's physics, written for the console host and kept plain: static colliders
// (BoxCollider and MeshCollider as oriented boxes, SphereCollider) and rigid bodies as spheres.
// A body that touches a surface rolls: its speed along the surface decays with angularDrag and
// stays under maxAngularVelocity x radius.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse, VelocityChange }
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeAll = 126 }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// Only a Rigidbody on this same object is found here; Unity also returns one on a parent
		/// object.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		internal virtual bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n) { t = 0; n = Vector3.zero; return false; }
		internal virtual bool Contains(Vector3 p) { return false; }
		/// <summary>Nearest surface point to p and the outward normal there.</summary>
		internal virtual Vector3 Closest(Vector3 p, out Vector3 normal, out bool inside) { normal = Vector3.up; inside = false; return p; }
	}

	/// <summary>Shared by BoxCollider and MeshCollider (a mesh is taken as its box).</summary>
	public abstract class BoxShape : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		Vector3 Half { get { Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
		Vector3 Local(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center)); }
		internal override bool Contains(Vector3 p)
		{
			Vector3 l = Local(p), h = Half;
			return Mathf.Abs(l.x) <= h.x && Mathf.Abs(l.y) <= h.y && Mathf.Abs(l.z) <= h.z;
		}
		internal override bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 lo = Local(o), ld = inv * d, h = Half;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1; float sign = 1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ld[i]) < 1e-9f)
				{
					if (Mathf.Abs(lo[i]) > h[i]) { t = 0; n = Vector3.zero; return false; }
					continue;
				}
				float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
				float s = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				tmax = Mathf.Min(tmax, t2);
			}
			t = tmin; n = Vector3.zero;
			if (axis < 0 || tmin > tmax || tmin < 0) return false;
			Vector3 ln = Vector3.zero; ln[axis] = sign;
			n = transform.rotation * ln;
			return true;
		}
		internal override Vector3 Closest(Vector3 p, out Vector3 normal, out bool inside)
		{
			Vector3 l = Local(p), h = Half, c = l;
			for (int i = 0; i < 3; i++) c[i] = Mathf.Clamp(l[i], -h[i], h[i]);
			inside = c == l;
			Vector3 ln;
			if (inside)
			{
				int axis = 0; float best = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) { float d = h[i] - Mathf.Abs(l[i]); if (d < best) { best = d; axis = i; } }
				ln = Vector3.zero; ln[axis] = l[axis] >= 0 ? 1 : -1;
				c[axis] = h[axis] * ln[axis];
			}
			else ln = (l - c).normalized;
			normal = transform.rotation * ln;
			return transform.TransformPoint(center) + transform.rotation * c;
		}
		public Bounds bounds
		{
			get
			{
				Vector3 h = Half, e = Vector3.zero;
				Quaternion r = transform.rotation;
				foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
				{
					Vector3 a = r * axis;
					float k = Vector3.Dot(h, axis);
					e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z)) * k;
				}
				return new Bounds(transform.TransformPoint(center), e * 2f);
			}
		}
	}

	public class BoxCollider : BoxShape { }
	public class MeshCollider : BoxShape { }

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal override bool Contains(Vector3 p) { return (p - WorldCenter).magnitude <= WorldRadius; }
		internal override bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 m = o - WorldCenter;
			float r = WorldRadius, b = Vector3.Dot(m, d), c = m.sqrMagnitude - r * r, disc = b * b - c;
			t = 0; n = Vector3.zero;
			if (disc < 0) return false;
			t = -b - Mathf.Sqrt(disc);
			if (t < 0) return false;
			n = (o + d * t - WorldCenter).normalized;
			return true;
		}
		internal override Vector3 Closest(Vector3 p, out Vector3 normal, out bool inside)
		{
			Vector3 d = p - WorldCenter;
			inside = d.magnitude < WorldRadius;
			normal = d == Vector3.zero ? Vector3.up : d.normalized;
			return WorldCenter + normal * WorldRadius;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float angularDrag = 0.05f, maxAngularVelocity = 7f;
		public RigidbodyConstraints constraints;
		bool sleeping;
		internal readonly HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();
		public void Sleep() { sleeping = true; velocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
		/// <summary>Impulse and VelocityChange alike, with a mass of 1.</summary>
		public void AddRelativeForce(Vector3 f, ForceMode mode)
		{
			sleeping = false;
			velocity += transform.rotation * f;
		}
		/// <summary>
		/// Only the exact FreezeAll value stops a body in this stub; the rotation flags alone
		/// change nothing here, since this stub never rotates bodies.
		/// </summary>
		internal bool Frozen { get { return constraints == RigidbodyConstraints.FreezeAll; } }
		internal override Component CloneFor(GameObject owner) { return new Rigidbody { gameObject = owner, angularDrag = angularDrag, maxAngularVelocity = maxAngularVelocity, constraints = constraints }; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<int> ignored = new HashSet<int>();
		const float Skin = 0.001f;

		internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); ignored.Clear(); }
		/// <summary>
		/// A pair, once added, stays ignored until Reset; unlike Unity there is no third argument
		/// to turn the collision back on.
		/// </summary>
		public static void IgnoreLayerCollision(int a, int b) { ignored.Add(Math.Min(a, b) * 32 + Math.Max(a, b)); }
		static bool Ignored(int a, int b) { return ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

		/// <summary>
		/// Colliders with an attached Rigidbody are left out, so Raycast here never hits them,
		/// while Unity's raycast does.
		/// </summary>
		static List<Collider> Colliders()
		{
			List<Collider> l = new List<Collider>();
			foreach (GameObject g in Engine.AllActive())
				foreach (Collider c in g.GetComponents<Collider>())
					if (c.enabled && c.attachedRigidbody == null) l.Add(c);
			return l;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance); }
		/// <summary>The nearest hit, but not on the Ignore Raycast layer (2); a collider that contains
		/// the ray's start is ignored.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if (c.gameObject.layer == 2 || c.Contains(origin)) continue;
				float t; Vector3 n;
				if (c.Ray(origin, d, out t, out n) && t <= best)
				{
					best = t; found = true;
					hit = new RaycastHit { point = origin + d * t, distance = t, collider = c };
				}
			}
			return found;
		}

		/// <summary>One physics step for every awake sphere body.</summary>
		internal static void Simulate(float dt)
		{
			List<Collider> colliders = null;
			foreach (GameObject g in Engine.AllActive().ToArray())
			{
				Rigidbody rb = g.GetComponent<Rigidbody>();
				SphereCollider sc = g.GetComponent<SphereCollider>();
				if (rb == null || sc == null) continue;
				if (colliders == null) colliders = Colliders();
				if (!rb.IsSleeping() && !rb.Frozen) Move(rb, sc, colliders, dt);
				Messages(rb, sc, colliders);
			}
		}

		static bool Solid(Rigidbody rb, Collider c)
		{
			return !c.isTrigger && !Ignored(rb.gameObject.layer, c.gameObject.layer);
		}

		static void Move(Rigidbody rb, SphereCollider sc, List<Collider> colliders, float dt)
		{
			float r = sc.WorldRadius;
			rb.velocity += gravity * dt;
			Vector3 p = rb.transform.position;
			int steps = Math.Max(1, (int)Math.Ceiling(rb.velocity.magnitude * dt / (r * 0.5f)));
			steps = Math.Min(steps, 200);
			Vector3 contactNormal = Vector3.zero;
			for (int s = 0; s < steps; s++)
			{
				p += rb.velocity * (dt / steps);
				foreach (Collider c in colliders)
				{
					if (!Solid(rb, c)) continue;
					Vector3 n; bool inside;
					Vector3 q = c.Closest(p, out n, out inside);
					float dist = (p - q).magnitude;
					if (!inside && dist >= r) continue;
					p = q + n * r;
					float vn = Vector3.Dot(rb.velocity, n);
					if (vn < 0) rb.velocity -= n * vn;
					contactNormal += n;
				}
			}
			if (contactNormal != Vector3.zero)
			{
				// Rolling: the speed along the surface decays with angularDrag and is capped by the spin.
				Vector3 n = contactNormal.normalized;
				Vector3 along = Vector3.ProjectOnPlane(rb.velocity, n);
				along *= Mathf.Max(0f, 1f - dt * rb.angularDrag);
				float cap = Mathf.Max(0f, rb.maxAngularVelocity) * r;
				if (along.magnitude > cap) along = along.normalized * cap;
				rb.velocity = along + n * Vector3.Dot(rb.velocity, n);
			}
			rb.transform.position = p;
		}

		static void Messages(Rigidbody rb, SphereCollider sc, List<Collider> colliders)
		{
			Vector3 p = sc.WorldCenter;
			float r = sc.WorldRadius;
			HashSet<Collider> touchNow = new HashSet<Collider>(), inNow = new HashSet<Collider>();
			foreach (Collider c in colliders)
			{
				Vector3 n; bool inside;
				Vector3 q = c.Closest(p, out n, out inside);
				if (!inside && (p - q).magnitude > r + Skin) continue;
				if (c.isTrigger) inNow.Add(c);
				else if (Solid(rb, c)) touchNow.Add(c);
			}
			// Only the body's own object is told, and only OnCollisionStay, OnCollisionExit and
			// OnTriggerEnter are sent; Unity also sends OnCollisionEnter, OnTriggerStay and
			// OnTriggerExit, and notifies the other object as well.
			GameObject me = rb.gameObject;
			foreach (Collider c in touchNow)
				if (rb.touching.Contains(c)) Send(me, "OnCollisionStay", new Collision { collider = c });
			foreach (Collider c in rb.touching.ToArray())
				if (!touchNow.Contains(c)) Send(me, "OnCollisionExit", new Collision { collider = c });
			foreach (Collider c in inNow)
				if (!rb.inside.Contains(c)) Send(me, "OnTriggerEnter", c);
			rb.touching.Clear(); rb.touching.UnionWith(touchNow);
			rb.inside.Clear(); rb.inside.UnionWith(inNow);
		}

		static void Send(GameObject g, string message, object arg)
		{
			if (g.destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				// Disabled behaviours are skipped here, while Unity delivers collision and trigger
				// messages to disabled MonoBehaviours too.
				if (m != null && m.enabled && !m.destroyed) Engine.CallMethod(m, message, arg);
			}
		}
	}
}
