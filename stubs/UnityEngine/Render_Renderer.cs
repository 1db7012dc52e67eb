// Stand-in for Unity's Mesh, MeshFilter and the renderers (Renderer, MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer, LineRenderer, ParticleSystemRenderer, TrailRenderer): they keep state and draw nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		Vector2[] m_UV = new Vector2[0];
		Vector2[] m_UV2 = new Vector2[0];
		Vector3[] m_Normals = new Vector3[0];
		Color[] m_Colors = new Color[0];
		Bounds m_Bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
		}
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				if (value != null) foreach (int i in value) if (i < 0 || i >= m_Vertices.Length) throw new ArgumentException("Mesh.triangles: index out of bounds");
				m_Triangles = value == null ? new int[0] : (int[])value.Clone();
			}
		}
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
		public int vertexCount { get { return m_Vertices.Length; } }
		public int subMeshCount { get { return 1; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Triangles = new int[0]; m_UV = new Vector2[0]; m_UV2 = new Vector2[0];
			m_Normals = new Vector3[0]; m_Colors = new Color[0]; m_Bounds = new Bounds();
		}
		public void MarkDynamic() { }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 mn = m_Vertices[0], mx = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
			m_Bounds = new Bounds();
			m_Bounds.SetMinMax(mn, mx);
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name + " Instance";
			m.m_Vertices = (Vector3[])m_Vertices.Clone(); m.m_Triangles = (int[])m_Triangles.Clone();
			m.m_UV = (Vector2[])m_UV.Clone(); m.m_UV2 = (Vector2[])m_UV2.Clone();
			m.m_Normals = (Vector3[])m_Normals.Clone(); m.m_Colors = (Color[])m_Colors.Clone();
			m.m_Bounds = m_Bounds;
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Owned;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = false; } }
		// the first read makes a copy of the shared mesh owned by this filter
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && !m_Owned) { m_Mesh = m_Mesh.Copy(); m_Owned = true; }
				else if (m_Mesh == null) { m_Mesh = new Mesh(); m_Owned = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; }
		}
	}

	public class Renderer : Component
	{
		bool m_RendererEnabled = true;
		Material[] m_Materials = new Material[0];
		MaterialPropertyBlock m_Block;

		public bool enabled { get { return m_RendererEnabled; } set { m_RendererEnabled = value; } }
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName
		{
			get { return SortingLayer.IDToName(sortingLayerID); }
			set { sortingLayerID = SortingLayer.NameToID(value); }
		}
		public int lightmapIndex { get; set; } = -1;

		public Material sharedMaterial
		{
			get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				Material[] m = m_Materials != null && m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
				m[0] = value;
				m_Materials = m;
			}
		}
		public Material[] sharedMaterials
		{
			get { return m_Materials == null ? new Material[0] : (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// reading material(s) gives this renderer its own copies of the shared ones, once
		Material Own(int i)
		{
			Material m = m_Materials[i];
			if (m == null || (object)m.m_InstanceOf == this) return m;
			Material c = new Material(m);
			c.name = m.name + " (Instance)";
			c.m_InstanceOf = this;
			Material[] a = (Material[])m_Materials.Clone();
			a[i] = c;
			m_Materials = a;
			return c;
		}
		public Material material
		{
			get { return m_Materials != null && m_Materials.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				if (m_Materials == null) m_Materials = new Material[0];
				for (int i = 0; i < m_Materials.Length; i++) Own(i);
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (properties == null) { m_Block = null; return; }
			if (m_Block == null) m_Block = new MaterialPropertyBlock();
			m_Block.m_Props.CopyFrom(properties.m_Props);
		}
		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.Clear();
			if (m_Block != null) dest.m_Props.CopyFrom(m_Block.m_Props);
		}

		internal virtual Bounds LocalBounds()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
		}

		// world axis-aligned box around the local bounds
		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBounds();
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(lb.center), Vector3.zero);
				Vector3 e = lb.extents;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = lb.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
					b.Encapsulate(m.MultiplyPoint3x4(c));
				}
				return b;
			}
		}

		// seen when enabled, active and inside the view of a camera that draws its layer
		public bool isVisible
		{
			get
			{
				if (!m_RendererEnabled || gameObject == null || !gameObject.activeInHierarchy) return false;
				Vector3 c = bounds.center;
				foreach (Camera cam in Camera.allCameras)
				{
					if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
					Vector3 v = cam.WorldToViewportPoint(c);
					if (v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane) return true;
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		Transform[] m_Bones = new Transform[0];

		public Transform[] bones
		{
			get { return m_Bones == null ? new Transform[0] : (Transform[])m_Bones.Clone(); }
			set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
		}
		public Transform rootBone { get; set; }
		public Mesh sharedMesh { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }
		internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : localBounds; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		internal override Bounds LocalBounds() { return sprite != null ? sprite.bounds : new Bounds(); }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds!");
			Vector3[] p = (Vector3[])m_Positions.Clone();
			p[index] = position;
			m_Positions = p;
		}
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
		public int GetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, m_Positions.Length);
			Array.Copy(m_Positions, positions, n);
			return n;
		}

		internal override Bounds LocalBounds()
		{
			if (m_Positions.Length == 0) return new Bounds();
			Bounds b = new Bounds(Local(m_Positions[0]), Vector3.zero);
			foreach (Vector3 p in m_Positions) b.Encapsulate(Local(p));
			return b;
		}
		Vector3 Local(Vector3 p) { return useWorldSpace ? transform.InverseTransformPoint(p) : p; }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		public bool emitting { get; set; } = true;
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		// the trail's points are not modelled
		public void Clear() { }
	}
}
