/*
 * RecData holds one saved record: version, org id, minutes, seconds and day text. RecordEntity
 * shows one row of a record list and needs the MenuSceneMgr from Create before Set, which looks up
 * the icon through it.
 */
using UnityEngine;
using System;
[Serializable]
public class RecData{
	public float ver=0;
	public int org=0;
	public int min=0;
	public float sec=0;
	public string day;
}
public class RecordEntity : MonoBehaviour {
	public int Index=0;
	
	public UILabel IndexLabel;
	public UITexture Icon;
	public UILabel NameLabel;
	public UILabel TimeLabel;
	public UILabel DayLabel;
	private MenuSceneMgr mMenuSceneMgr;
	public void Create(MenuSceneMgr mgr){
		mMenuSceneMgr=mgr;
	}
	private Vector3 v=Vector3.zero;
	public void Set(int index,int org,int min,float sec,string day,float ver,float size_y){
		Index=index;
		// The shown rank is one-based.
		IndexLabel.text=(Index+1).ToString();
		Icon.mainTexture=mMenuSceneMgr.mTrainSelect.SearchTex(org);
		// The name is system message group 2, entry 500+org; e.g. org 3 reads entry 503.
		NameLabel.text=cGameMgr.Instance.SearchSysMsgString(2,500+org);
		// E.g. min 1 and sec 5.25 display as "01:05.250".
		TimeLabel.text=min.ToString("D02")+":"+sec.ToString("00.000");
		DayLabel.text=day+" RecVer:"+ver.ToString();
		// Rows stack downward: index 2 with size_y 40 sits at y -80.
		v.y=Index*-size_y;
		transform.localPosition=v;
		gameObject.SetActive(true);
		name=Index.ToString(); //ソートさせるのに必要
	}
}
