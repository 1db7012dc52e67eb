/*
 * Takes a PNG screenshot after the last camera has rendered. Each camera with a ScreenCaptureChk
 * registers with ScreeenCapture, which keeps the list sorted by depth. While IsCap is set, each
 * enabled camera's OnPostRender calls Take, which proceeds only for the deepest enabled camera and
 * then clears IsCap.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreeenCapture : MonoBehaviour {
	public List<ScreenCaptureChk> CapList = new List<ScreenCaptureChk>();
	
	public string FileName;
	public string Date;
	public bool IsCap;
	public bool IsClearBG;
	Texture2D _tex;
	byte[] _bytes;
	
	public void AddCapChk(ScreenCaptureChk p) {
		// Removes destroyed entries first, stepping i back after each removal so the next item is
		// not skipped.
		for ( int i = 0; i < CapList.Count; i++ ) {
			if ( CapList[i] == null ) {
				CapList.RemoveAt(i);
				i--;
			}
		}
		CapList.Add(p);
		CapList.Sort(CamDepthSort);
	}
	
	int CamDepthSort(ScreenCaptureChk cam1, ScreenCaptureChk cam2) {
		if ( cam1.ChkCam.depth > cam2.ChkCam.depth ) {
			return 1;
		} else if ( cam1.ChkCam.depth < cam2.ChkCam.depth ) {
			return -1;
		}
		return 0;
	}
	
	public void Take(ScreenCaptureChk cap) {
		// Returns without clearing IsCap while any enabled camera has greater depth, so the
		// capture waits for that camera's OnPostRender.
		for ( int i = 0; i < CapList.Count; i++ ) {
			if ( CapList[i] != null && CapList[i].ChkCam.enabled == true ) {
				if ( CapList[i].ChkCam.depth > cap.ChkCam.depth ) {
					return ;
				}
			}
		}
		
		try {
			// Slashes and colons are replaced so the date string can be used as a file name.
			Date = System.DateTime.Now.ToString();
			Date = Date.Replace("/", "-");
			Date = Date.Replace(":", "-");

			FileName = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/ScreenShot/" + Date + ".png";
  
			// RGBA32 keeps alpha for clear-background shots; RGB24 drops it.
			if ( IsClearBG ) {
				_tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
			} else {
				_tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			}          

			_tex.ReadPixels(new Rect(0.0f, 0.0f, Screen.width, Screen.height), 0, 0);
			_tex.Apply();          

			_bytes = _tex.EncodeToPNG();          

			Object.Destroy(_tex);
			_tex = null;         

			//スクリーンショットを保存

			System.IO.File.WriteAllBytes(FileName, _bytes);
			_bytes = null;
			Debug.Log("ScreenCapDepth:" + cap.ChkCam.depth.ToString() + " " + FileName); 
		}
		catch ( System.Exception e ) {
			Debug.LogError(e.Message); 
		}
		
		// Cleared after a success or a logged exception, so one request gives one attempt.
		IsCap = false;
	}
}



public class ScreenCaptureChk : MonoBehaviour {
	public Camera ChkCam;
	public ScreeenCapture mScreeenCapture;
	
	void Awake() {
		if ( mScreeenCapture == null ) {
			mScreeenCapture = SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture;
		}
		if ( mScreeenCapture != null ) {
			mScreeenCapture.AddCapChk(this);
		}
	}
	
	void OnPostRender() {
		if ( mScreeenCapture.IsCap ) {
			if ( ChkCam != null && ChkCam.enabled == true ) { 
				mScreeenCapture.Take(this);
			}
		}
	}
}
