// Stands in for Unity Standard Assets' ImageEffectBase: base of the shader-driven image effects.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ImageEffectBase : MonoBehaviour
	{
	}
}
