// Stand-in for Unity's Mesh, MeshFilter and the renderers (Renderer, MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer, LineRenderer, ParticleSystemRenderer, TrailRenderer): they keep state and draw nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public class Renderer : Component
	{
		bool m_RendererEnabled = true;
		Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_RendererEnabled; } set { m_RendererEnabled = value; } }
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public int sortingOrder { get; set; }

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
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds!");
			Vector3[] p = (Vector3[])m_Positions.Clone();
			p[index] = position;
			m_Positions = p;
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		public bool emitting { get; set; } = true;
		// the trail's points are not modelled
		public void Clear() { }
	}
}
