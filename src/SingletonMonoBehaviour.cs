/*
 * Lazily finds the scene's object of type T and caches it; logs an error and returns null when
 * none exists.
 */
using UnityEngine;

public class SingletonMonoBehaviour <T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;
	public static T Instance
	{
		get
		{
			if(instance==null){
				instance=(T)FindObjectOfType(typeof(T));
				if(instance==null){
					Debug.LogError(typeof(T)+"is nothing");
				}
			}

			return instance;
		}
	}

}
