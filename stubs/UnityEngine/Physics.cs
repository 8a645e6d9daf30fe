// Stand-in for the Unity engine: a simple physics step (mass 1), box and sphere colliders,
// triggers and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		internal Vector3 force;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.VelocityChange)
				velocity += force;
			else
				this.force += force;
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;

		// The point of this collider nearest to p; p itself when inside.
		internal abstract Vector3 Closest(Vector3 p);
		// Distance along the ray to the surface, or -1 when it misses or starts inside.
		internal abstract float Cast(Ray ray);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 offset = p - transform.position;
			return offset.sqrMagnitude <= radius * radius ? p : transform.position + offset.normalized * radius;
		}

		internal override float Cast(Ray ray)
		{
			Vector3 o = ray.origin - transform.position;
			float b = Vector3.Dot(o, ray.direction), c = o.sqrMagnitude - radius * radius, d = b * b - c;
			if (c < 0 || d < 0)
				return -1;
			float at = -b - (float)Math.Sqrt(d);
			return at < 0 ? -1 : at;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		private Vector3 min { get { return transform.position - size * 0.5f; } }
		private Vector3 max { get { return transform.position + size * 0.5f; } }

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return new Vector3(Math.Clamp(p.x, lo.x, hi.x), Math.Clamp(p.y, lo.y, hi.y), Math.Clamp(p.z, lo.z, hi.z));
		}

		internal override float Cast(Ray ray)
		{
			Vector3 lo = min, hi = max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float o = ray.origin[i], d = ray.direction[i];
				if (d == 0) {
					if (o < lo[i] || o > hi[i])
						return -1;
					continue;
				}
				float a = (lo[i] - o) / d, b = (hi[i] - o) / d;
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near < 0 || far < near ? -1 : near;
		}

		// Moves a sphere at p out of the box and returns the direction it went, or zero.
		internal Vector3 PushOut(ref Vector3 p, float radius)
		{
			Vector3 q = Closest(p), d = p - q;
			if (d.sqrMagnitude >= radius * radius)
				return Vector3.zero;
			if (d.sqrMagnitude > 0) {
				Vector3 away = d.normalized;
				p = q + away * radius;
				return away;
			}
			// The centre is inside: out through the nearest face.
			Vector3 o = p - transform.position, h = size * 0.5f;
			float dx = h.x - Math.Abs(o.x), dy = h.y - Math.Abs(o.y), dz = h.z - Math.Abs(o.z);
			Vector3 n = dx <= dy && dx <= dz ? new Vector3(Math.Sign(o.x), 0, 0) : dy <= dz ? new Vector3(0, Math.Sign(o.y), 0) : new Vector3(0, 0, Math.Sign(o.z));
			p += n * (Math.Min(dx, Math.Min(dy, dz)) + radius);
			return n;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		private static (int, int) Pair(int layer1, int layer2)
		{
			return (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
				ignored.Add(Pair(layer1, layer2));
			else
				ignored.Remove(Pair(layer1, layer2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			return Raycast(new Ray(origin, direction), out _, distance);
		}

		// Triggers are hit too; ignored layers make no difference to rays.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float nearest = distance + 1e-4f;
			foreach (Collider collider in Engine.All<Collider>()) {
				float at = collider.Cast(ray);
				if (at >= 0 && at <= nearest) {
					nearest = at;
					hit.collider = collider;
				}
			}
			return hit.collider != null;
		}

		internal static void Step(float dt)
		{
			Collider[] colliders = Engine.All<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody body in Engine.All<Rigidbody>()) {
				body.velocity += (gravity + body.force) * dt;
				body.force = Vector3.zero;
				body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
				Vector3 p = body.transform.position + body.velocity * dt;
				SphereCollider sphere = body.GetComponent<SphereCollider>();
				// Only bodies with a SphereCollider collide, and only boxes push back; Unity
				// resolves every pair of collider shapes.
				foreach (Collider other in sphere == null ? new Collider[0] : colliders) {
					if (other.gameObject == body.gameObject || ignored.Contains(Pair(body.gameObject.layer, other.gameObject.layer)))
						continue;
					if (other.isTrigger) {
						if ((p - other.Closest(p)).sqrMagnitude < sphere.radius * sphere.radius)
							now.Add((sphere, other));
					} else if (other is BoxCollider box) {
						Vector3 n = box.PushOut(ref p, sphere.radius);
						float into = Vector3.Dot(body.velocity, n);
						if (into < 0)
							body.velocity -= n * into;
					}
				}
				body.transform.position = p;
			}
			// Only OnTriggerEnter is sent, to both objects; Unity also sends OnTriggerStay and
			// OnTriggerExit.
			foreach (var (sphere, trigger) in now.Except(touching).ToArray()) {
				trigger.gameObject.Send("OnTriggerEnter", sphere);
				sphere.gameObject.Send("OnTriggerEnter", trigger);
			}
			touching = now;
		}
	}
}
