// Stand-in for the Unity engine: renderers, meshes, materials and textures as plain state (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_InstancedMaterials;

		public bool enabled { get; set; } = true;
		public bool isVisible { get; internal set; }

		Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { Material[] m = m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone(); m[0] = value; m_Materials = m; }
		}

		// the first use of material/materials gives this renderer its own copies, as Unity does
		public Material material
		{
			get { Instance(); return sharedMaterial; }
			set { sharedMaterial = value; m_InstancedMaterials = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_InstancedMaterials = true; }
		}

		void Instance()
		{
			if (m_InstancedMaterials) return;
			m_InstancedMaterials = true;
			Material[] own = new Material[m_Materials.Length];
			for (int i = 0; i < own.Length; i++) own[i] = m_Materials[i] != null ? new Material(m_Materials[i]) : null;
			m_Materials = own;
		}

		// the world box of the mesh in this object's MeshFilter, else a point at the object
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : null;
				if (m == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = m.bounds;
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z));
					lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class TrailRenderer : Renderer { }

	public class Sprite : Object
	{
		public Rect textureRect { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }
		// the first use gives this filter its own copy of the shared mesh, as Unity does
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) { m_Mesh = new Mesh(); m_Instanced = true; }
				else if (!m_Instanced) { m_Mesh = m_Mesh.Copy(); m_Instanced = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		List<int[]> m_Triangles = new List<int[]> { new int[0] };

		public Bounds bounds { get; set; }

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }

		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] t in m_Triangles) all.AddRange(t); return all.ToArray(); }
			set { m_Triangles = new List<int[]> { Copy(value) }; }
		}
		public int subMeshCount
		{
			get { return m_Triangles.Count; }
			set
			{
				List<int[]> t = new List<int[]>(m_Triangles);
				while (t.Count < value) t.Add(new int[0]);
				if (value >= 1 && t.Count > value) t.RemoveRange(value, t.Count - value);
				m_Triangles = t;
			}
		}
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh >= m_Triangles.Count) subMeshCount = submesh + 1;
			List<int[]> t = new List<int[]>(m_Triangles);
			t[submesh] = Copy(triangles);
			m_Triangles = t;
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0];
			m_Triangles = new List<int[]> { new int[0] };
			bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// per-vertex normals from the faces that use each vertex
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		// the arrays are never changed in place, so a copy may share them
		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Uv = m_Uv, m_Colors = m_Colors, m_Triangles = m_Triangles, bounds = bounds };
		}

		static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureOffset { get; set; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
	}

	public class RenderTexture : Object { }

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest) { }
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
