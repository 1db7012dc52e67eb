// Stand-in for Unity's Camera, Light and Skybox: they keep state (cameras do real projection maths)
// and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2 }

	public sealed class Camera : Behaviour
	{
		float m_Aspect = -1f;
		bool m_CustomProjection;
		Matrix4x4 m_Projection;
		RenderBuffer m_ColorBuffer;
		RenderBuffer m_DepthBuffer;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_CustomProjection) return m_Projection;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			set { m_Projection = value; m_CustomProjection = true; }
		}

		// camera space looks down -z, as in Unity
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 cp = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(cp.x, cp.y, cp.z, 1f);
			float w = clip.w == 0f ? 1E-07f : clip.w;
			return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -cp.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
			m_ColorBuffer = colorBuffer;
			m_DepthBuffer = depthBuffer;
		}

		/// <summary>
		/// Unity renders the scene into the cubemap's faces. Here faceMask is ignored, only a
		/// solid-colour clear is applied, and the result is true for any non-null cubemap.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap, int faceMask)
		{
			if (cubemap == null) return false;
			if (clearFlags == CameraClearFlags.SolidColor) cubemap.Fill(backgroundColor);
			return true;
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public sealed class Skybox : Behaviour
	{
		public Material material { get; set; }
	}
}
