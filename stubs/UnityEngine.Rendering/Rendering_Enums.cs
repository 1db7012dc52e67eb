// Stand-in for Unity's UnityEngine.Rendering enums.
namespace UnityEngine.Rendering
{
	public enum DefaultReflectionMode { Skybox = 0, Custom = 1 }
	public enum ShadowCastingMode { On = 1 }
}
