// Stand-in for the Unity engine: colliders, rigidbodies, layers and raycasts (no simulation: nothing moves by itself).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		int mask;

		// Each name keeps its number; names not listed get the next free one.
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "HardBrick", 8 }, { "SoftBrick", 9 }
		};
		static int nextLayer = 10;

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int value) { return new LayerMask { mask = value }; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			// A name not in the table gets a new number, where Unity's NameToLayer gives -1 for an
			// undefined layer.
			if (!layers.TryGetValue(layerName, out int layer))
			{
				layer = nextLayer++;
				layers[layerName] = layer;
			}
			return layer;
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled BoxCollider on an active object of a layer in the mask, as its world axis-aligned box.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir.magnitude == 0)
			{
				return false;
			}
			bool hit = false;
			foreach (GameObject go in Scene.objects)
			{
				if (go.destroyed || go.layer < 0 || go.layer > 31 || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					// Only BoxColliders are hit, each tested as the axis-aligned box around its
					// rotated extents; Unity also hits sphere and capsule colliders and tests a
					// box in its true orientation.
					if (c is BoxCollider box && box.enabled && HitBox(origin, dir, box, out float distance) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
					{
						hit = true;
						hitInfo.distance = distance;
						hitInfo.collider = box;
					}
				}
			}
			return hit;
		}

		static bool HitBox(Vector3 origin, Vector3 dir, BoxCollider box, out float distance)
		{
			distance = 0;
			Transform t = box.transform;
			Vector3 center = t.TransformPoint(box.center);
			Vector3 half = Vector3.Scale(t.lossyScale, box.size) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z }, c = { center.x, center.y, center.z };
			float[] e = {
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z) };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float min = c[i] - e[i], max = c[i] + e[i];
				if (d[i] == 0)
				{
					if (o[i] < min || o[i] > max)
					{
						return false;
					}
					continue;
				}
				float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			// A ray that starts inside a collider does not hit it.
			if (near < 0)
			{
				return false;
			}
			distance = near;
			return true;
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezeRotation = 112
	}

	/// <summary>Keeps velocity and mass; the stand-in moves no body.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		/// <summary>
		/// The value is dropped, where Unity keeps it and freezes the named axes during simulation.
		/// </summary>
		public RigidbodyConstraints constraints { set { } }

		/// <summary>Force mode Force: one physics step of the force.</summary>
		public void AddForce(Vector3 force)
		{
			velocity += force / mass * Time.fixedDeltaTime;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class SphereCollider : Collider
	{
		public float radius { set { } }
	}

	public class CapsuleCollider : Collider
	{
		public float height { get; set; } = 2;
		public Vector3 center { get; set; }
	}
}
