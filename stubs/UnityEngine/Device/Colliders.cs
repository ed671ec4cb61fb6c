// Stand-in for the Unity engine: 3D and 2D colliders and rigidbodies, with plain geometric ray and overlap tests.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// internal here, where Unity's Collider.attachedRigidbody is public.
		/// </summary>
		internal Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public Bounds bounds { get { return WorldBounds(); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!Live || !Hit(ray, out d) || d > maxDistance) return false;
			hitInfo = new RaycastHit(this, ray.origin + ray.direction.normalized * d, d);
			return true;
		}

		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
		// distance along the normalized ray to where it enters the collider; a ray starting inside misses, as in Unity
		internal virtual bool Hit(Ray ray, out float distance) { distance = 0f; return false; }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// a local box [center-size/2, center+size/2] of this transform against a world ray
		internal bool HitLocalBox(Ray ray, Vector3 center, Vector3 size, out float distance)
		{
			Vector3 dir = ray.direction.normalized;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + dir) - o;
			Vector3 h = size * 0.5f;
			return Geometry.Slab(new[] { o.x, o.y, o.z }, new[] { d.x, d.y, d.z }, new[] { center.x - h.x, center.y - h.y, center.z - h.z }, new[] { center.x + h.x, center.y + h.y, center.z + h.z }, true, out distance);
		}

		internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(new Vector3(center.x + ((i & 1) == 0 ? -h.x : h.x), center.y + ((i & 2) == 0 ? -h.y : h.y), center.z + ((i & 4) == 0 ? -h.z : h.z)));
				lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override bool Hit(Ray ray, out float distance) { return HitLocalBox(ray, center, size, out distance); }
		internal override Bounds WorldBounds() { return LocalBoxToWorld(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		float WorldRadius(out Vector3 c)
		{
			c = transform.TransformPoint(center);
			float s = Mathf.Max((transform.TransformPoint(center + Vector3.right) - c).magnitude, Mathf.Max((transform.TransformPoint(center + Vector3.up) - c).magnitude, (transform.TransformPoint(center + Vector3.forward) - c).magnitude));
			return radius * s;
		}

		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 c;
			float r = WorldRadius(out c);
			Vector3 dir = ray.direction.normalized, oc = ray.origin - c;
			float b = Vector3.Dot(oc, dir), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
			distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			return disc >= 0f && q > 0f && distance >= 0f;
		}

		internal override Bounds WorldBounds() { Vector3 c; float r = WorldRadius(out c); return new Bounds(c, Vector3.one * (2f * r)); }
	}

	// tested by the bounds of its mesh
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		Mesh UsedMesh { get { if (sharedMesh != null) return sharedMesh; MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }

		/// <summary>
		/// A ray through an empty part of the mesh's box still hits here, while Unity's
		/// MeshCollider tests against the mesh's triangles.
		/// </summary>
		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0f;
			Mesh m = UsedMesh;
			return m != null && HitLocalBox(ray, m.bounds.center, m.bounds.size, out distance);
		}

		internal override Bounds WorldBounds() { Mesh m = UsedMesh; return m != null ? LocalBoxToWorld(m.bounds.center, m.bounds.size) : base.WorldBounds(); }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// velocity and isKinematic are only stored: with no simulation nothing moves the body,
		/// while Unity's physics moves it by its velocity each step.
		/// </summary>
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		// no simulation: a force is taken and has no effect
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
	}

	/// <summary>
	/// Unlike Unity's Collider2D, this class has no isTrigger or attachedRigidbody, and it is not a
	/// Collider, so 2D colliders take no part in the trigger messages.
	/// </summary>
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public Bounds bounds { get { return WorldBounds(); } }

		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// OverlapPoint is internal here but public on Unity's Collider2D.
		/// </summary>
		internal virtual bool OverlapPoint(Vector2 point) { return false; }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
		// a 2D ray in the xy plane: distance to where it enters; a ray starting inside hits at 0
		internal virtual bool Hit2D(Vector2 origin, Vector2 direction, out float distance) { distance = 0f; return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override bool OverlapPoint(Vector2 point)
		{
			if (!Live) return false;
			Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Mathf.Abs(p.x - offset.x) <= size.x * 0.5f && Mathf.Abs(p.y - offset.y) <= size.y * 0.5f;
		}

		internal override bool Hit2D(Vector2 origin, Vector2 direction, out float distance)
		{
			float z = transform.position.z;
			Vector3 o = transform.InverseTransformPoint(new Vector3(origin.x, origin.y, z));
			Vector3 d = transform.InverseTransformPoint(new Vector3(origin.x + direction.x, origin.y + direction.y, z)) - o;
			Vector2 h = size * 0.5f;
			return Geometry.Slab(new[] { o.x, o.y }, new[] { d.x, d.y }, new[] { offset.x - h.x, offset.y - h.y }, new[] { offset.x + h.x, offset.y + h.y }, false, out distance);
		}

		internal override Bounds WorldBounds()
		{
			Vector2 h = size * 0.5f;
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, 0f), hi = new Vector3(float.MinValue, float.MinValue, 0f);
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = transform.TransformPoint(new Vector3(offset.x + ((i & 1) == 0 ? -h.x : h.x), offset.y + ((i & 2) == 0 ? -h.y : h.y), 0f));
				lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), 0f); hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), 0f);
			}
			float z = transform.position.z;
			return new Bounds(new Vector3((lo.x + hi.x) * 0.5f, (lo.y + hi.y) * 0.5f, z), new Vector3(hi.x - lo.x, hi.y - lo.y, 0f));
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		float WorldRadius(out Vector2 c)
		{
			Vector3 wc = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			c = new Vector2(wc.x, wc.y);
			Vector3 ex = transform.TransformPoint(new Vector3(offset.x + 1f, offset.y, 0f)) - wc, ey = transform.TransformPoint(new Vector3(offset.x, offset.y + 1f, 0f)) - wc;
			return radius * Mathf.Max(new Vector2(ex.x, ex.y).magnitude, new Vector2(ey.x, ey.y).magnitude);
		}

		internal override bool OverlapPoint(Vector2 point) { Vector2 c; float r = WorldRadius(out c); return Live && (point - c).magnitude <= r; }

		internal override bool Hit2D(Vector2 origin, Vector2 direction, out float distance)
		{
			Vector2 c;
			float r = WorldRadius(out c);
			Vector2 dir = direction.normalized, oc = origin - c;
			float b = Vector2.Dot(oc, dir), q = Vector2.Dot(oc, oc) - r * r, disc = b * b - q;
			distance = q <= 0f ? 0f : -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			return q <= 0f || (disc >= 0f && distance >= 0f);
		}

		internal override Bounds WorldBounds() { Vector2 c; float r = WorldRadius(out c); return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(2f * r, 2f * r, 0f)); }
	}

	internal static class Geometry
	{
		// ray o + t*d against the box [min,max] in 2 or 3 axes; t is in units of d
		internal static bool Slab(float[] o, float[] d, float[] min, float[] max, bool insideMisses, out float t)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			t = 0f;
			for (int i = 0; i < o.Length; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				if (a > b) { float s = a; a = b; b = s; }
				tmin = Mathf.Max(tmin, a); tmax = Mathf.Min(tmax, b);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			if (tmin < 0f) { if (insideMisses) return false; tmin = 0f; }
			t = float.IsNegativeInfinity(tmin) ? 0f : tmin;
			return true;
		}
	}
}
