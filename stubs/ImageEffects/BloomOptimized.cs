// Stands in for the project's copy of Unity Standard Assets' BloomOptimized (glow settings; the image passes through unchanged).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : PostEffectsBase
	{
		public float threshold = 0.25f;
		public float intensity = 0.75f;
		public float blurSize = 1f;
		// Values for the lower screen in split-screen battles.
		public float threshold_btm = 0.25f;
		public float intensity_btm = 0.75f;
		public float blurSize_btm = 1f;
		public bool IsBtlMode = false;

		// Makes the effect's materials; the stand-in has none.
		public void Create()
		{
		}

		public void CustomOnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination);
		}
	}
}
