// Stand-in for the Unity engine: Camera with orthographic and perspective screen/viewport/world conversion.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		float m_Aspect = -1f;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		public float aspect
		{
			get { if (m_Aspect > 0f) return m_Aspect; float h = pixelRect.height; return h > 0f ? pixelRect.width / h : 1f; }
			// A set ratio stays until it is set again to zero or below, which brings back the
			// computed ratio; Unity's ResetAspect, which returns to the pixel ratio, has no
			// counterpart here.
			set { m_Aspect = value; }
		}

		public Rect pixelRect
		{
			get { Rect r = rect; float w = Screen.width, h = Screen.height; return new Rect(r.x * w, r.y * h, r.width * w, r.height * h); }
			set { float w = Screen.width, h = Screen.height; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		// the first enabled camera tagged MainCamera, else the first enabled camera
		public static Camera main
		{
			get
			{
				List<Camera> all = Active();
				foreach (Camera c in all) if (c.gameObject.tag == "MainCamera") return c;
				// This fallback belongs to this stub alone: Unity's Camera.main gives null when no
				// enabled camera carries the MainCamera tag.
				return all.Count > 0 ? all[0] : null;
			}
		}
		// only set while a camera renders, which never happens here
		public static Camera current { get { return null; } }

		internal static List<Camera> Active()
		{
			List<Camera> list = new List<Camera>();
			foreach (Object o in Object.AllLiveObjects())
			{
				Camera c = o as Camera;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
			}
			return list;
		}

		// camera space: x right, y up, z along the view (the transform's forward)
		internal Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		internal Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

		// half extents of the view at distance z
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSize(position.z);
			return FromCamera(new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = ToCamera(position);
			Vector2 half = HalfSize(local.z);
			float hx = half.x == 0f ? 1f : half.x, hy = half.y == 0f ? 1f : half.y;
			return new Vector3(local.x / hx * 0.5f + 0.5f, local.y / hy * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		// whether a world box meets the view volume
		internal bool Sees(Bounds b)
		{
			Vector3 min = b.min, max = b.max;
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = ToCamera(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
				corners[i] = c;
				lo = Vector3.Min(lo, c); hi = Vector3.Max(hi, c);
			}
			if (hi.z < nearClipPlane || lo.z > farClipPlane) return false;
			if (orthographic)
			{
				Vector2 half = HalfSize(0f);
				return hi.x >= -half.x && lo.x <= half.x && hi.y >= -half.y && lo.y <= half.y;
			}
			// perspective: each side plane must not have all corners outside
			float ty = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), tx = ty * aspect;
			bool allLeft = true, allRight = true, allBelow = true, allAbove = true;
			foreach (Vector3 c in corners)
			{
				if (c.x >= -tx * c.z) allLeft = false;
				if (c.x <= tx * c.z) allRight = false;
				if (c.y >= -ty * c.z) allBelow = false;
				if (c.y <= ty * c.z) allAbove = false;
			}
			return !(allLeft || allRight || allBelow || allAbove);
		}
	}
}
