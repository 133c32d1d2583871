// Stand-in for Unity's ray casts: box colliders in their objects' local space, hit points in the
// world, layer masks, hits sorted by distance.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Ray casts against box colliders, with hits filtered by layer mask and distance.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			float? t = Intersect(ray);
			if (t == null || t.Value > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(t.Value), distance = t.Value, collider = this };
			return true;
		}

		internal virtual float? Intersect(Ray ray) { return null; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The ray is taken into local space, where the parameter along it stays the world distance.
		internal override float? Intersect(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i != 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return null;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0) return null;
			// A ray that starts inside a box hits it at distance 0, unlike Unity, which ignores
			// colliders that contain the origin.
			return Math.Max(near, 0);
		}
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Engine.FindComponents(typeof(Collider)).Cast<Collider>())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
			// The hits are sorted here; Unity gives them in no set order.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
	}
}
