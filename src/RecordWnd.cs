/*
 * Modal record window built on UIInputTree. Create runs once to set up the star icon. Show stores
 * the close callback, enters the input mode and wires the close button. Closing plays the select
 * sound, then after a 0.1 second blocked call hides the window, sets InqWait on the script engine
 * and runs the callback. Update uses unscaled time, so the star animates even when Time.timeScale
 * is zero.
 */
using UnityEngine;
using Utage;
using System;
using System.IO;

public class RecordWnd : UIInputTree {
	public UILabel WndLabel;
	public UILabel TimeLabel;	
	public UILabel StarLabel;
	public TimeStar StarIcon;
	public UI_OverBtn CloseBtn;
	public GameObject LightTree;
	
	private Action close_cb;
	
	public void Create(){
		StarIcon.Create();
		StarIcon.Init();
	}
	public void Show(Action cb){
		close_cb=cb;
		StartMode();
		cGameMgr.Instance.PlayUIOpen();
		gameObject.SetActive(true);
		WndLabel.text=cGameMgr.Instance.SearchSysMsgString(2,170)+" Ver1.29.5";
		CloseBtn.BtnLabel.text=cGameMgr.Instance.SearchSysMsgString(2,13);
		CloseBtn.HoverChkPressEvent=OnClose;
		StarIcon.StarStart();
	}
	
	void OnClose(){
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f,_OnClose);
	}
	void _OnClose(){
		cGameMgr.Instance.PlayUIClose();
		gameObject.SetActive(false);
		
		cGameMgr.Instance.mComicMgr.mScriptEngine.InqWait=true;
		// Invoked without a null check, so Show must be given a callback.
		close_cb();
	}
	
	/// <summary>
	/// Back input goes to an open child tree first; otherwise, while active, it acts like pressing
	/// the close button.
	/// </summary>
	public override bool OnReturn(int pad_index=0){
		if(ChildTree!=null)
			return ChildTree.OnReturn(pad_index);
		if(!IsActiveMode())
			return false;
		if(CloseBtn.HoverChkPressEvent!=null){
			CloseBtn.HoverChkPressEvent();
			return true;
		}
		return true;
	}
	public void Update(){
		StarIcon.StarUpdate(Time.unscaledDeltaTime);
	}
	
}
