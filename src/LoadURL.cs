/*
 * Downloads one file at a time with Unity's WWW in a coroutine, and LoadProgress follows the
 * download's progress. An error passes its message to Err. On success, LoadComp receives the WWW
 * and the path, and then the manager's loader object is disabled and deactivated.
 */
using UnityEngine;
using System.Collections;

public class LoadURL : MonoBehaviour
{
	public delegate void LoadCompCallBack(WWW www, string file_name);
	public delegate void ErrCallBack(string str = null);

    public bool LoadingFlg = false;

    public float LoadProgress = 0f;

    public LoadCompCallBack LoadComp = null;
    public ErrCallBack Err = null;

    public void Load(string data_path)
    {
        StartCoroutine(_Load(data_path));
    }

    IEnumerator _Load(string data_path)
    {
        // A Load made while another is running waits here until LoadingFlg clears.
        while (LoadingFlg)
        {
            yield return null;
        }

        LoadingFlg = true;

        {
            WWW www = new WWW("http://www.downloads.example/d5/" + data_path);
            while (!www.isDone)
            {
                // An error clears LoadingFlg and ends the coroutine without disabling the loader
                // object.
                if (www.error != null)
                {
                    LoadingFlg = false;
                    if(Err!=null)
                    {
                        Err(www.error);
                    }
                    yield break;
                }

                LoadProgress = www.progress;

                yield return null;
            }

            LoadProgress = 1f;
            
            if (LoadComp != null)
            {
                LoadComp(www, data_path);
            }
        }

        LoadingFlg = false;

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadURLMgr.enabled = false;
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadURLMgr.gameObject.SetActive(false);
	}
}
