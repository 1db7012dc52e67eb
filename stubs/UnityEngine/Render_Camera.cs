// Stand-in for Unity's Camera, Light and Skybox: they keep state (cameras do real projection maths)
// and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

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
		public DepthTextureMode depthTextureMode { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; } = true;

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera[] allCameras
		{
			get
			{
				var l = new List<Camera>();
				foreach (Camera c in EngineLoop.AllComponents<Camera>()) if (c.isActiveAndEnabled) l.Add(c);
				return l.ToArray();
			}
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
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
		public void ResetAspect() { m_Aspect = -1f; }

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
		public void ResetProjectionMatrix() { m_CustomProjection = false; }

		// camera space looks down -z, as in Unity
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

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
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		// near and far points (world) under a viewport point
		void Unproject(Vector3 vp, out Vector3 near, out Vector3 far)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float x = vp.x * 2f - 1f, y = vp.y * 2f - 1f;
			near = inv.MultiplyPoint(new Vector3(x, y, -1f));
			far = inv.MultiplyPoint(new Vector3(x, y, 1f));
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 near, far;
			Unproject(position, out near, out far);
			Vector3 fwd = transform.forward, cam = transform.position;
			float dn = Vector3.Dot(near - cam, fwd), df = Vector3.Dot(far - cam, fwd);
			float t = df == dn ? 0f : (position.z - dn) / (df - dn);
			return Vector3.LerpUnclamped(near, far, t);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near, far;
			Unproject(position, out near, out far);
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
			m_ColorBuffer = colorBuffer;
			m_DepthBuffer = depthBuffer;
		}
		internal RenderTexture ColorTarget { get { return m_ColorBuffer.m_Texture ?? targetTexture; } }

		// runs the camera's render callbacks; the only "drawing" is the clear of its target
		public void Render()
		{
			RenderTexture t = ColorTarget;
			if (t != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox)) t.Fill(backgroundColor);
			EngineLoop.RenderCamera(this);
		}
		public bool RenderToCubemap(Cubemap cubemap) { return RenderToCubemap(cubemap, 63); }
		public bool RenderToCubemap(Cubemap cubemap, int faceMask)
		{
			if (cubemap == null) return false;
			if (clearFlags == CameraClearFlags.SolidColor) cubemap.Fill(backgroundColor);
			return true;
		}
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public float bounceIntensity { get; set; } = 1f;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}

	public sealed class Skybox : Behaviour
	{
		public Material material { get; set; }
	}
}
