// Stand-in for the Unity engine: Physics and Physics2D ray tests against the live colliders, and their hit records.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal RaycastHit(Collider c, Vector3 p, float d) { collider = c; point = p; distance = d; }
		public Collider collider { get; private set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		internal RaycastHit2D(Collider2D c, Vector2 p, float d) { collider = c; point = p; distance = d; }
		public Collider2D collider { get; private set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		// every layer but Ignore Raycast (2)
		internal const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			RaycastHit[] hits = RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// nearest first
		internal static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Object.AllLiveObjects())
			{
				Collider c = o as Collider;
				RaycastHit h;
				if (c != null && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance)) hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}

	public static class Physics2D
	{
		// a ray in the xy plane on the default layers, nearest first; a zero direction finds the colliders holding the origin
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			const float distance = float.PositiveInfinity;
			const int layerMask = Physics.DefaultRaycastLayers;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			bool point = direction.x == 0f && direction.y == 0f;
			foreach (Collider2D c in Live2D(layerMask))
			{
				float d = 0f;
				if (point ? c.OverlapPoint(origin) : c.Hit2D(origin, direction, out d) && d <= distance)
				{
					hits.Add(new RaycastHit2D(c, origin + direction.normalized * d, d));
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		internal static IEnumerable<Collider2D> Live2D(int layerMask)
		{
			foreach (Object o in Object.AllLiveObjects())
			{
				Collider2D c = o as Collider2D;
				if (c != null && c.Live && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
			}
		}

		// where a 3D ray meets the 2D colliders in their own z plane, nearest first
		internal static List<KeyValuePair<float, Collider2D>> RayIntersection(Ray ray, int layerMask)
		{
			List<KeyValuePair<float, Collider2D>> hits = new List<KeyValuePair<float, Collider2D>>();
			Vector3 dir = ray.direction.normalized;
			if (Mathf.Abs(dir.z) < 1e-9f) return hits;
			foreach (Collider2D c in Live2D(layerMask))
			{
				float t = (c.transform.position.z - ray.origin.z) / dir.z;
				Vector3 p = ray.origin + dir * t;
				if (t >= 0f && c.OverlapPoint(new Vector2(p.x, p.y))) hits.Add(new KeyValuePair<float, Collider2D>(t, c));
			}
			hits.Sort((a, b) => a.Key.CompareTo(b.Key));
			return hits;
		}
	}
}
