// Stand-in for the Unity engine: the per-frame device messages (triggers, mouse on colliders, renderer visibility).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class DeviceEvents
	{
		static readonly Dictionary<(int, int), (Collider, Collider)> s_Touching = new Dictionary<(int, int), (Collider, Collider)>();
		static GameObject s_LastHit, s_DownHit;

		// components that Unity starts on awake (playOnAwake, playAutomatically) start by the frame after they were made
		internal static void Awaken()
		{
			foreach (Object o in Object.AllLiveObjects())
			{
				if (o is AudioSource) ((AudioSource)o).Awaken();
				else if (o is ParticleSystem) ((ParticleSystem)o).Awaken();
				else if (o is Animation) ((Animation)o).Awaken();
			}
		}

		internal static void ResetState() { s_Touching.Clear(); s_LastHit = null; s_DownHit = null; }

		// OnTriggerEnter/Exit between overlapping colliders where one is a trigger and one has a Rigidbody
		internal static void Triggers()
		{
			List<Collider> cols = new List<Collider>();
			foreach (Object o in Object.AllLiveObjects()) { Collider c = o as Collider; if (c != null && c.Live) cols.Add(c); }
			Dictionary<(int, int), (Collider, Collider)> now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
					// Overlap is judged by world bounding boxes alone, so two spheres whose boxes
					// touch at a corner trigger here, though Unity, which tests the shapes, would
					// report nothing.
					if (!Overlap(a.bounds, b.bounds)) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					now[ia < ib ? (ia, ib) : (ib, ia)] = (a, b);
				}
			}
			// Only Enter and Exit are sent: Unity also sends OnTriggerStay each physics step while
			// a pair stays in contact, and OnCollision messages for pairs with no trigger, which
			// the loop above skips.
			foreach (var kv in now) if (!s_Touching.ContainsKey(kv.Key)) Pair(kv.Value.Item1, kv.Value.Item2, "OnTriggerEnter");
			foreach (var kv in s_Touching)
				if (!now.ContainsKey(kv.Key) && kv.Value.Item1 != null && kv.Value.Item2 != null) Pair(kv.Value.Item1, kv.Value.Item2, "OnTriggerExit");
			s_Touching.Clear();
			foreach (var kv in now) s_Touching[kv.Key] = kv.Value;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		// each side hears of the other, on its own object and on its rigidbody's object
		static void Pair(Collider a, Collider b, string message) { Tell(a, b, message); Tell(b, a, message); }
		static void Tell(Collider self, Collider other, string message)
		{
			Messages.SendToGameObject(self.gameObject, message, other);
			Rigidbody r = self.attachedRigidbody;
			if (r != null && r.gameObject != self.gameObject) Messages.SendToGameObject(r.gameObject, message, other);
		}

		// OnMouse* on the nearest collider under the mouse, through the deepest enabled camera that sees one, as Unity does
		internal static void Mouse()
		{
			GameObject hit = Pick(Input.mousePosition);
			if (Input.GetMouseButtonDown(0))
			{
				if (hit != null) { s_DownHit = hit; Messages.SendToGameObject(hit, "OnMouseDown"); }
			}
			else if (!Input.GetMouseButton(0))
			{
				if (s_DownHit != null)
				{
					if (hit == s_DownHit) Messages.SendToGameObject(s_DownHit, "OnMouseUpAsButton");
					Messages.SendToGameObject(s_DownHit, "OnMouseUp");
				}
				s_DownHit = null;
			}
			else if (s_DownHit != null) Messages.SendToGameObject(s_DownHit, "OnMouseDrag");

			if (hit == s_LastHit) { if (hit != null) Messages.SendToGameObject(hit, "OnMouseOver"); }
			else
			{
				if (s_LastHit != null) Messages.SendToGameObject(s_LastHit, "OnMouseExit");
				if (hit != null) { Messages.SendToGameObject(hit, "OnMouseEnter"); Messages.SendToGameObject(hit, "OnMouseOver"); }
			}
			s_LastHit = hit;
		}

		static GameObject Pick(Vector3 mouse)
		{
			Camera best = null;
			GameObject found = null;
			foreach (Camera cam in Camera.Active())
			{
				if (best != null && cam.depth <= best.depth) continue;
				Rect p = cam.pixelRect;
				if (mouse.x < p.x || mouse.x > p.x + p.width || mouse.y < p.y || mouse.y > p.y + p.height) continue;
				Ray ray = cam.ScreenPointToRay(mouse);
				float range = cam.farClipPlane - cam.nearClipPlane, dist = float.MaxValue;
				GameObject go = null;
				RaycastHit[] hits = Physics.RaycastAll(ray, range, cam.cullingMask);
				if (hits.Length > 0) { dist = hits[0].distance; go = hits[0].collider.gameObject; }
				List<KeyValuePair<float, Collider2D>> hits2 = Physics2D.RayIntersection(ray, cam.cullingMask);
				if (hits2.Count > 0 && hits2[0].Key <= range && hits2[0].Key < dist) go = hits2[0].Value.gameObject;
				if (go != null) { best = cam; found = go; }
			}
			return found;
		}

		// OnBecameVisible/Invisible when a renderer's bounds come into or leave every enabled camera's view
		internal static void Visibility()
		{
			List<Camera> cams = Camera.Active();
			foreach (Object o in Object.AllLiveObjects())
			{
				Renderer r = o as Renderer;
				if (r == null) continue;
				bool visible = false;
				if (r.enabled && r.gameObject.activeInHierarchy)
				{
					Bounds b = r.bounds;
					int layer = 1 << r.gameObject.layer;
					foreach (Camera c in cams) if ((c.cullingMask & layer) != 0 && c.Sees(b)) { visible = true; break; }
				}
				if (visible == r.isVisible) continue;
				r.isVisible = visible;
				Messages.SendToGameObject(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}
}
