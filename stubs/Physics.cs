// Stand-in for Unity's engine, written for this project: colliders as boxes, bodies that fall and
// stop at boxes, trigger messages and raycasts. Not Unity's physics, only what the game needs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 Size => Vector3.one;

		// The world bounds of the collider's box: its size around its own transform.
		internal (Vector3 min, Vector3 max) Bounds()
		{
			Vector3 min = Vector3.one * float.MaxValue, max = min * -1;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(i & 1, i >> 1 & 1, i >> 2 & 1) - Vector3.one * 0.5f;
				Vector3 p = transform.TransformPoint(Vector3.Scale(Size, corner));
				for (int k = 0; k < 3; k++)
				{
					min[k] = Math.Min(min[k], p[k]);
					max[k] = Math.Max(max[k], p[k]);
				}
			}
			return (min, max);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Size => size;
	}

	public class CapsuleCollider : Collider
	{
		/// <summary>
		/// A capsule is a fixed 1×2×1 box here, scaled by its transform, unlike Unity's rounded
		/// capsule with its own radius and height.
		/// </summary>
		internal override Vector3 Size => new Vector3(1, 2, 1);
	}

	public class CharacterController : Collider
	{
		public float height = 2;
		public bool isGrounded { get; private set; }
		internal override Vector3 Size => new Vector3(1, height, 1);
		/// <summary>
		/// Move here only slides along box faces axis by axis, with none of the slope or step
		/// handling of Unity's controller; grounded means it was stopped on y while moving down.
		/// </summary>
		public void Move(Vector3 motion) => isGrounded = Physics.Move(this, motion)[1] && motion.y < 0;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

		static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, float margin = 0)
		{
			for (int k = 0; k < 3; k++)
				if (a.min[k] >= b.max[k] + margin || b.min[k] >= a.max[k] + margin)
					return false;
			return true;
		}

		// Moves at once, axis by axis: a non-trigger box in the way, beyond the body's centre, stops it at its face.
		// Gives the axes on which it was stopped (on y while falling: it stands).
		internal static bool[] Move(Collider body, Vector3 delta)
		{
			bool[] stopped = new bool[3];
			var boxes = Colliders().OfType<BoxCollider>().Where(box => box != body && !box.isTrigger).Select(box => box.Bounds()).ToList();
			for (int k = 0; k < 3; k++)
			{
				if (delta[k] == 0)
					continue;
				var before = body.Bounds();
				float centre = (before.min[k] + before.max[k]) / 2, push = 0;
				Vector3 step = Vector3.zero;
				step[k] = delta[k];
				body.transform.position += step;
				var now = body.Bounds();
				foreach (var b in boxes)
				{
					if (!Overlap(now, b))
						continue;
					if (delta[k] > 0 && b.min[k] >= centre)
						push = Math.Min(push, b.min[k] - now.max[k]);
					if (delta[k] < 0 && b.max[k] <= centre)
						push = Math.Max(push, b.max[k] - now.min[k]);
				}
				step[k] = push;
				body.transform.position += step;
				stopped[k] = push != 0;
			}
			return stopped;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (rb.useGravity)
					rb.velocity.y -= 9.81f * dt;
				Collider c = rb.GetComponent<Collider>();
				if (c && c.enabled && !c.isTrigger)
				{
					bool[] stopped = Move(c, rb.velocity * dt);
					for (int k = 0; k < 3; k++)
						if (stopped[k])
							rb.velocity[k] = 0;
				}
				else
					rb.transform.position += rb.velocity * dt;
			}
			List<Collider> all = Colliders();
			var bounds = all.Select(c => c.Bounds()).ToList();
			touching.RemoveWhere(p => !all.Contains(p.Item1) || !all.Contains(p.Item2));
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger)
						continue;
					bool overlap = Overlap(bounds[i], bounds[j], 0.01f);
					// Any overlapping pair that includes a trigger gets the messages here, even
					// when neither object has a Rigidbody or CharacterController, a case Unity
					// does not report.
					string message = overlap && touching.Add((a, b)) ? "OnTriggerEnter" : !overlap && touching.Remove((a, b)) ? "OnTriggerExit" : null;
					if (message != null)
					{
						Engine.Send(a.gameObject, message, b);
						Engine.Send(b.gameObject, message, a);
					}
				}
		}

		// The nearest box on the mask's layers along the ray; a box that holds the ray's start is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			foreach (Collider c in Colliders())
			{
				if ((layerMask >> c.gameObject.layer & 1) == 0)
					continue;
				Vector3 half = c.Size * 0.5f, o = c.transform.InverseTransformPoint(ray.origin);
				Vector3 d = c.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
				float near = 0, far = maxDistance;
				int axis = -1;
				for (int k = 0; k < 3 && near <= far; k++)
				{
					if (Math.Abs(d[k]) < 1e-9f)
					{
						if (Math.Abs(o[k]) > half[k])
							far = -1;
						continue;
					}
					float t1 = (-half[k] - o[k]) / d[k], t2 = (half[k] - o[k]) / d[k];
					if (Math.Min(t1, t2) > near)
					{
						near = Math.Min(t1, t2);
						axis = k;
					}
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (axis < 0 || near > far)
					continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0 ? -1 : 1;
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, normal = c.transform.rotation * normal, collider = c };
				maxDistance = near;
			}
			return hitInfo.collider;
		}
	}
}
