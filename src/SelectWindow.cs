/*
 * Modal selection window. Create loads an inactive entry template once under the scroll view, and
 * CreateList grows a pool of entry buttons from it. Show opens the window with a close callback.
 * Picking an entry or closing plays a sound and waits 0.1 seconds through UIBlockedCall; then the
 * callback runs and the window hides. The callback reads SelectIndex, which is -1 when closed
 * without a choice.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SelectWnd : UIInputTree {
	public UILabel WndLabel;
	public UI_OverBtn CloseBtn;
	public UIGrid mGrid;
	public UIScrollView mScroll;
	public int SelectIndex;

	private MenuSceneMgr mMenuSceneMgr;

	private SelWndEntity mSelWndEntityPrefab;
	private List<SelWndEntity> SelWndEntityList=new List<SelWndEntity>();

	Action CloseCB;

	public void Create(MenuSceneMgr _mgr)
	{
		// The template is loaded only once and kept inactive, so it serves purely as the source
		// for clones.
		if(mSelWndEntityPrefab==null){
			mSelWndEntityPrefab=SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("prefab/SelEntity",mScroll.transform).GetComponent<SelWndEntity>();
			mSelWndEntityPrefab.gameObject.SetActive(false);
		}

		mMenuSceneMgr=_mgr;
		ChangeLanguage();
		mGrid.Reposition();
	}

	public override void Remove ()
	{
		base.Remove ();
		for(int i=0;i<SelWndEntityList.Count;i++){
			if(SelWndEntityList[i]==null){
				continue;
			}
			DestroyImmediate(SelWndEntityList[i].gameObject);
			SelWndEntityList[i]=null;
		}
		SelWndEntityList.Clear();
		if(mSelWndEntityPrefab!=null){
			DestroyImmediate(mSelWndEntityPrefab.gameObject);
			mSelWndEntityPrefab=null;
		}

	}

	public void CreateList(List<SelectEntity> p)
	{
		// All pooled entries are hidden first, and only the shortfall is created. For example, 5
		// pooled entries and 3 items creates none, re-creates 3 and leaves 2 hidden.
		for(int i=0;i<SelWndEntityList.Count;i++){
			SelWndEntityList[i].gameObject.SetActive(false);
		}
		if(SelWndEntityList.Count<p.Count){
			int create_cnt=p.Count-SelWndEntityList.Count;
			for(int i=0;i<create_cnt;i++){
				SelWndEntity Obj=SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<SelWndEntity>(mSelWndEntityPrefab);
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(mGrid.transform,Obj.transform);
				SelWndEntityList.Add(Obj);
			}
		}
		for(int i=0;i<p.Count;i++){
			if(i<SelWndEntityList.Count){
				SelWndEntityList[i].Create(i,p[i].Label,OnSelect);
			}
		}
		mGrid.Reposition();
	}

	public void ChangeLanguage()
	{
		CloseBtn.BtnLabel.text=SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,13);
	}

	/*表示*/
	public void Show(Action close_cb,string wnd_label)
	{
		CloseBtn.HoverChkPressEvent=OnClose;
		WndLabel.text=wnd_label;
		// Reset here so that closing without a choice reports -1.
		SelectIndex=-1;
		CloseCB=close_cb;

		gameObject.SetActive(true);
		mScroll.ResetPosition();

		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();

	}

	public void OnSelect(SelWndEntity p){
		SelectIndex=p.ListIndex;
		OnClose();
	}

	public override bool OnReturn (int pad_index=0)
	{
		// When a child window is open, the return input goes to it instead of closing this window.
		if(ChildTree!=null){
			return ChildTree.OnReturn(pad_index);
		}
		OnClose();
		return true;
	}

	void OnClose()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f,_OnClose);
	}

	void _OnClose()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
		// CloseCB is called without a null check, so Show needs a non-null callback.
		CloseCB();
		gameObject.SetActive(false);
	}

}


[Serializable]
public class SelectEntity{
	public string Label;
	public List<int> Param=new List<int>();
}
