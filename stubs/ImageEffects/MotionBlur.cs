// Stands in for the project's copy of Unity Standard Assets' MotionBlur (the image passes through unchanged).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : ImageEffectBase
	{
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
