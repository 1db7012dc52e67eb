// Stand-in for UnityEngine.SceneManagement.SceneManager (engine core): the build holds only the
// scene that the host builds, so loading another scene fails as Unity does for unknown scenes.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return null;
		}
	}
}
