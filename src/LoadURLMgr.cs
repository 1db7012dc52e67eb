using UnityEngine;

/// <summary>
/// Downloads one file at a time from the data server through its LoadURL. The object is switched
/// on for a download and LoadURL switches it off again when done.
/// </summary>
public class LoadURLMgr : MonoBehaviour
{
	public LoadURL mLoadURL;

	void ChkLoadURL()
	{
		if (mLoadURL != null) { return; }
		mLoadURL = GetComponent<LoadURL>();
		if (mLoadURL == null)
		{
			mLoadURL = gameObject.AddComponent<LoadURL>();
		}
	}

	//path は InGameData からの相対パス
	public void GetFile(string path, LoadURL.LoadCompCallBack comp, LoadURL.ErrCallBack err)
	{
		gameObject.SetActive(true);
		enabled = true;
		ChkLoadURL();
		mLoadURL.LoadComp = comp;
		mLoadURL.Err = err;
		mLoadURL.Load(path);
	}

	public bool IsLoading()
	{
		return mLoadURL != null && mLoadURL.LoadingFlg;
	}
}
