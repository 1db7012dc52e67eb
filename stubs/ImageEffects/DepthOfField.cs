// Stands in for Unity Standard Assets' DepthOfField (no setting of it is used).
namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfField : PostEffectsBase
	{
	}
}
