/*
 * Runs one comic script line. StartScript resets all state and activates the object. UpdateScript
 * then advances the ComicScript each frame, along with the interpolators that move ComicTree (eye
 * position) and scale ZoomTree (zoom). Panel commands are forwarded to Koma objects looked up by
 * index in sc.KomaList. CreateComic must fill that list before any panel call succeeds, and
 * DestroyComic empties it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptLine : MonoBehaviour {
	public Koma Koma_Prefab;
	public GameObject ZoomTree;
	public GameObject ComicTree;
	public int KomaOffsetDepth;
	public bool IsStart;
	public bool IsEnd;
	public ComicScript sc;
	public bool IsSkip;



	public float WaitTime;
	public bool WaitSkipFlg;
	public float mTimeLine;

	public bool PlaySEFlg;
	public AudioPlayer ChkAudioPlayer;

	public int PutScliptNo=-1;
	public int Play_FVT=-1;
	public ScriptLine EndWaitScript;

	public int MsgWndIndex;

	/// <summary>
	/// Returns an empty string when no script is attached.
	/// </summary>
	public override string ToString(){
		if(sc==null){
			return string.Empty;
		}
		return sc.ToString();
	}

	public int BtnGotoNo=-1;

	public int ScPoint;

	public void AddPoint(int point)
	{
		ScPoint+=point;
	}

	public void SetMsgWndIndex(int index)
	{
		// The index is stored only in battle mode; otherwise MsgWndIndex keeps its value, which is
		// 0 after StartScript.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()){
			MsgWndIndex=index;
		}
	}

	/*　初期化　*/
	public void StartScript(){
		gameObject.SetActive(true);
		IsStart=true;
		IsEnd=false;
		IsSkip=false;

		PutScliptNo=0;
		Play_FVT=-1;
		MsgWndIndex=0;
		WaitTime=0f;

		WaitSkipFlg=false;
		PlaySEFlg=false;

		// The zoom is reset to 1 and both transforms are applied at once, so the trees do not keep
		// the values from a previous run.
		Zoom.Set(1f);
		BtnGotoNo=-1;
		ScPoint=0;
		UpdateZoom();
		UpdateEyePos();
	}

	public void End(){
		IsEnd=true;
		gameObject.SetActive(false);
	}

	cInter3D EyePos=new cInter3D();
	cInter Zoom=new cInter();
	Vector3 zoom=Vector3.one;

	/// <summary>
	/// Does nothing before StartScript or after End. Each interpolator is only stepped and applied
	/// while it is still moving, so stopped values are not rewritten every frame.
	/// </summary>
	public void UpdateScript(float t)
	{
		if(IsStart==false){
			return;
		}
		if(IsEnd==true){
			return;
		}
		if(sc!=null){
			sc.UpdateScript(t);
		}
		if(EyePos.IsStop()==false){
			EyePos.UpDate(t);
			UpdateEyePos();
		}
		if(Zoom.IsStop()==false){
			Zoom.UpDate(t);
			UpdateZoom();
		}
	}


	void UpdateEyePos()
	{
		ComicTree.transform.localPosition=EyePos.Get();
	}
	public void SetEyePos(Vector3 pos,float t,cInter.eInter inter)
	{
		EyePos.Set(inter,pos,t);
		UpdateEyePos();
	}

	void UpdateZoom()
	{
		// Only x and y take the zoom; z stays at the 1 from Vector3.one.
		zoom.x = Zoom.Get();
		zoom.y = Zoom.Get();
		ZoomTree.transform.localScale=zoom;
	}

	public void SetZoom(float z,float t,cInter.eInter inter)
	{
		Zoom.Set(inter,z,t);
		UpdateZoom();
	}

	Rect uv_rect;
	public void SetSceneTx(int koma_no,float w,float h,int screen_no)
	{
		// Both sizes negative means: copy the texture into the panel instead of mapping the scene
		// texture.
		if(w<0 && h<0){
			Koma kome=GetKoma(koma_no);
			if(kome!=null){
				kome.TexCopy();
			}
			return;
		}
		// A 1280x720 request is handled as 1920x1080, so either full-screen size yields _x=_y=1
		// and the whole UV rect.
		if((w==1280 && h==720) || (w == 1920 && h == 1080)){//? 微妙にマルチ画面周りであるぞ
			w=1920;
			h=1080;
		}
		Koma _kome=GetKoma(koma_no);
		if(_kome!=null){
			_kome.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetSceneTex());
			_kome.transform.localScale=Vector3.one;
			if(_kome.Tex!=null){
				_kome.Tex.width=(int)w;
				_kome.Tex.height=(int)h;
				_kome.Tex.depth=20+koma_no;
				uv_rect=_kome.Tex.uvRect;
				// Example: w=960, h=540 gives _x=0.5 and _y=0.5, so uv x=0.5 and width=0.5. For
				// screen 0, y=0.5 and height=0.5, which is the upper-right quarter. For any other
				// screen, y becomes 0 only when _y<=0.5; otherwise the previous uvRect.y is kept.
				float _x=w/1920f;
				float _y=h/1080f;
				uv_rect.x=1-_x;
				uv_rect.width=_x;
				if(screen_no==0){
					uv_rect.y=1-(float)_y;
				}else{
					if(_y<=0.5f){//1枚目の絵は消す
						uv_rect.y=0;
					}
				}
				uv_rect.height=_y;
				_kome.Tex.uvRect=uv_rect;
			}
		}

	}

	public void SetComic(int koma_no,int image_no)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			// A negative image number releases the panel image and returns before the depth is
			// set.
			if(image_no<0){
				kome.ReleaseImg();
				return;
			}
			// image_no indexes sc.SpriteList directly, so it must be within that list's range.
			kome.Set(sc.SpriteList[image_no].texture);
		}
		if(kome!=null && kome.Tex!=null){
			// Panel depth is KomaOffsetDepth+20+panel index. SetSceneTx uses 20+index without the
			// offset.
			kome.Tex.depth=KomaOffsetDepth+20+koma_no;
		}
	}

	public void SetComicPos(int koma_no,float x,float y,float t,cInter.eInter inter)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetPos(x,y,t,inter);
		}
	}


	public void SetComicAlpha(int koma_no,float from_alpha,float to_alpha,float t,cInter.eInter inter)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetAlpha(from_alpha,to_alpha,t,inter);
		}
	}

	public void SetComicScale(int koma_no,float to_x,float to_y,float t,cInter.eInter inter)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetScale(to_x,to_y,t,inter);
		}
	}

	public void SetNoTimeScale(int koma_no,bool flg)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetNoTimeScale(flg);
		}
	}

	public void SetLight(int koma_no,bool flg)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetLight(flg);
		}
	}
	public void SetLightOver(int koma_no,bool flg)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetLightOver(flg);
		}
	}
	public void SetComicParticle(int koma_no,bool flg)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetComicParticle(flg);
		}
	}

	public void SetComicShake(int koma_no,bool flg)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetShake(flg);
		}
	}

	public void SetComicKakapo(int koma_no,bool flg)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			kome.SetKalapo(flg);
		}
	}

	/// <summary>
	/// True only when the panel exists and both its scale interpolators have stopped. Position and
	/// alpha are not checked, and a missing panel gives false.
	/// </summary>
	public bool ChkKomaAnime(int koma_no)
	{
		Koma kome=GetKoma(koma_no);
		if(kome!=null){
			if(kome.Scale_x.IsStop() && kome.Scale_y.IsStop()){
				return true;
			}
		}
		return false;
	}

	public void HideAllComic()
	{
		for(int i=0;i<sc.KomaList.Count;i++){
			sc.KomaList[i].gameObject.SetActive(false);
		}
	}

	public Koma GetKoma(int koma_no)
	{
		// An out-of-range index logs the script number and returns null. Every panel setter above
		// checks for null, so a bad index only skips the command.
		if(koma_no<0 || koma_no>=sc.KomaList.Count){
			Debug.LogError(sc.ScriptNo+" GetKoma!! "+koma_no);
			return null;
		}
		return sc.KomaList[koma_no];
	}


	/// <summary>
	/// Creates sc.KomaCnt inactive panels parented under ComicTree, each tagged with its index. It
	/// appends to KomaList without clearing it first.
	/// </summary>
	public void CreateComic(ComicMgr p)
	{
		for(int i=0;i<sc.KomaCnt;i++){
			Koma KomaObj = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Koma>(Koma_Prefab);
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ComicTree.transform,KomaObj.transform);
			KomaObj.Index=i;
			KomaObj.gameObject.SetActive(false);
			sc.KomaList.Add(KomaObj);
		}
	}

	public void DestroyComic()
	{
		// The script is removed first; then each panel is released and destroyed immediately.
		// Clearing the list makes later GetKoma calls fail their range check.
		sc.Remove();
		for(int i=0;i<sc.KomaList.Count;i++){
			sc.KomaList[i].Release();
			DestroyImmediate(sc.KomaList[i].gameObject);
		}
		sc.KomaList.Clear();
	}

}
