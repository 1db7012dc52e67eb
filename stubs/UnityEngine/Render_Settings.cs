// Stand-in for Unity's RenderSettings, FogMode, GL, Graphics, Gizmos, SortingLayer, DynamicGI and Canvas:
// settings are kept; drawing is limited to clears and pixel copies of textures that hold pixels.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum FogMode { ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static float ambientIntensity { get; set; } = 1f;
		public static Material skybox { get; set; }
		public static Cubemap customReflection { get; set; }
		public static DefaultReflectionMode defaultReflectionMode { get; set; } = DefaultReflectionMode.Skybox;
		public static int defaultReflectionResolution { get; set; } = 128;
		public static float reflectionIntensity { get; set; } = 1f;
	}

	public static class DynamicGI
	{
		// environment lighting is not computed (nothing is drawn)
		public static void UpdateEnvironment() { }
	}

	public static class GL
	{
		// clears the active render texture (the screen shows nothing)
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			RenderTexture rt = RenderTexture.active;
			if (clearColor && rt != null) rt.Fill(backgroundColor);
		}
	}

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }

		// a shader pass cannot run here: the source pixels are copied as they are
		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, (Material)null, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			if (mat != null) mat.mainTexture = source;
			RenderTexture.active = dest;
			if (source != null && dest != null) Texture.Copy(source, dest);
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	// sorting layers: "Default" is id 0; the project's other layers get ids in the order they are first named
	public struct SortingLayer
	{
		static readonly List<string> s_Names = new List<string> { "Default" };

		public static int NameToID(string name)
		{
			if (string.IsNullOrEmpty(name)) return 0;
			int i = s_Names.IndexOf(name);
			if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
			return i;
		}
	}

	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}
}
