// Stand-in for Unity's physics: axis-aligned box colliders in world space, raycasts and linecasts,
// trigger enter messages, and rigidbodies integrated each physics step (no gravity, no collision response).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float dynamicFriction, staticFriction;
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material;
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// An axis-aligned box that ignores the object's rotation, unlike Unity, whose
				// bounds enclose the rotated box; raycasts and triggers here test this box.
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		[NonSerialized] Vector3 _force;
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse) velocity += force;
			else _force += force;
		}
		/// <summary>
		/// The position is ignored, so no torque is applied, unlike Unity, where an off-center
		/// force also turns the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

		internal void Integrate(float dt)
		{
			velocity += _force * dt;
			_force = Vector3.zero;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			transform.position += velocity * dt;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		/// <summary>The project setting "Queries Hit Triggers".</summary>
		public static bool queriesHitTriggers = true;
		static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() => _touching.Clear();

		static List<Collider> Colliders() =>
			Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Collider>()).ToList();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hit = default;
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				// The default mask of -1 includes every layer, unlike Unity, whose default leaves
				// out the Ignore Raycast layer.
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
				Bounds b = c.bounds;
				// A collider that the ray starts inside is not hit.
				if (b.Contains(origin) || !Enter(b, origin, dir, out float distance, out Vector3 normal)) continue;
				if (distance <= maxDistance && (!found || distance < hit.distance))
				{
					found = true;
					hit = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) =>
			Raycast(start, end - start, out hit, (end - start).magnitude);

		/// <summary>Where a ray enters a box (slab method), with the normal of the face it enters.</summary>
		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float distance, out Vector3 normal)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			distance = 0;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(ds[axis]) < 1e-9f)
				{
					if (os[axis] < mins[axis] || os[axis] > maxs[axis]) return false;
					continue;
				}
				float t1 = (mins[axis] - os[axis]) / ds[axis], t2 = (maxs[axis] - os[axis]) / ds[axis];
				float sign = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
				if (t1 > near)
				{
					near = t1;
					normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
				}
				far = Math.Min(far, t2);
				if (near > far) return false;
			}
			if (near < 0) return false;
			distance = near;
			return true;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody r in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Rigidbody>()).ToList())
				r.Integrate(dt);
			List<Collider> all = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in all.Where(c => c.isTrigger))
				foreach (Collider other in all)
					if (other.gameObject != trigger.gameObject && trigger.bounds.Intersects(other.bounds))
						now.Add((trigger, other));
			foreach ((Collider trigger, Collider other) in now.ToList())
			{
				// No Rigidbody is needed for the message here, unlike Unity, where one of the two
				// objects must have one.
				if (_touching.Contains((trigger, other))) continue;
				// A trigger that starts to overlap a collider tells both objects.
				foreach (MonoBehaviour b in trigger.gameObject._components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnTriggerEnter", other);
				foreach (MonoBehaviour b in other.gameObject._components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnTriggerEnter", trigger);
			}
			_touching.Clear();
			_touching.UnionWith(now);
		}
	}
}
