// Stands in for Unity Standard Assets' PostEffectsBase: base of the camera image effects.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
	}
}
