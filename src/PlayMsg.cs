/*
 * Drives the on-screen help bar of icon-and-text entries, the row of train-name labels and a
 * museum stage picker, and opens the custom-music and key-config windows from two buttons. Create
 * has to run first: it fills the stage tree with sprites and entries, wires both button callbacks
 * and hides the blocker. Opening goes button press, enter sound, a 0.1 second blocked call, then
 * the window is shown, made a child of the train-select tree and BlockBG is turned on. The close
 * callback undoes this and rebuilds the help bar through TrainSelMsg. BlockBG's active state is
 * what IsOpenWnd reports, so Show also turns it off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayMsg : MonoBehaviour {
	/// <summary>
	/// Each value is used as an index into Sp, so the order here must match the order of the
	/// sprites in that array.
	/// </summary>
	public enum eMsgImg {
		key_le,key_all,btn_a,btn_b,btn_c,btn_l,btn_r,
	}
	public Sprite[] Sp;
	public UI2DSprite BG;
	public List<ControllText> TextList=new List<ControllText>();
	public UILabel VerLabel;
	public List<UILabel> SelectTrainList=new List<UILabel>();
	public List<UI2DSprite> SelectTrainBG=new List<UI2DSprite>();
	public GameObject SelectTree,MusicTree;
	public List<SelectEntity> StageList=new List<SelectEntity>(); 	
	public UI_OverBtn MusicBtn,KeyBtn;
	public GameObject BlockBG;
	public UI_TreeSel MuseumStageTree;
	public void ShowMusicTree(){
		BlockBG.SetActive(false);
		MusicTree.SetActive(true);
	}
	public void HideMusicTree(){
		MusicTree.SetActive(false);
	}
	/// <summary>
	/// True only between OpenMusic or OpenKey and the matching close callback, or until Show next
	/// clears BlockBG.
	/// </summary>
	public bool IsOpenWnd(){
		return BlockBG.activeInHierarchy;
	}
	/// <summary>
	/// Adds one stage entry whose only parameter is param; Create calls it once per loaded sprite
	/// so StageList and SpriteList keep the same length.
	/// </summary>
	private void SetSelTree(List<SelectEntity> list,int param)
	{
		SelectEntity e=new SelectEntity();
		e.Param.Add(param);
		list.Add(e);		
	}
	
	/// <summary>
	/// The tree's selected row is copied straight into the game manager as the museum stage, so row
	/// order must equal stage order.
	/// </summary>
	private void OnChangeMuseumStage(){
		cGameMgr.Instance.MuseumStage=MuseumStageTree.SelIndex;
		
	}
	public void ShowMuseumMode(){
		MuseumStageTree.gameObject.SetActive(true);
		MuseumStageTree.UpdateClum();
	}
	
	public void Create(){
		// Stops after two stages unless IsKB is set; e.g. StageCnt 5 without IsKB loads only
		// museum_stage0 and museum_stage1.
		for(int i=0;i<cGameMgr.Instance.mMenuSceneMgr.mMuseamBase.StageCnt;i++)
		{
			if(!cGameMgr.Instance.IsKB && i>=2)
				break;
			MuseumStageTree.SpriteList.Add(MaterialMgr.Instance.LoadSprite("museum_stage"+i.ToString(),FilterMode.Point));
			SetSelTree(StageList,2500);
		}
		// Both lists must be filled before the tree is created and given its change callback.
		MuseumStageTree.Create(StageList);		
		MuseumStageTree.Init(OnChangeMuseumStage,0,0,601,600);
		MusicBtn.HoverChkPressEvent=OnMusic;
		KeyBtn.HoverChkPressEvent=OnKey;
		BlockBG.SetActive(false);
		HideMusicTree();
		
	}

	public void ChangeLanguage(){
		MuseumStageTree.ChangeLangage();
		MusicBtn.BtnLabel.text=cGameMgr.Instance.SearchSysMsgString(2,17);
	}
	
	
	void OnMusic(){
		cGameMgr.Instance.PlayEnterSE();
		// The window is opened through a 0.1 second blocked call rather than at once.
		cGameMgr.Instance.UIBlockedCall(0.1f,OpenMusic);

	}
	void OpenMusic(){
		// The music list is filled for the story chosen in the book select before the window
		// appears.
		cGameMgr.Instance.mMenuSceneMgr.mOptionWnd.mCustomMusicWnd.ListChange(cGameMgr.Instance.mMenuSceneMgr.mBookSelect.SelectStory);
		cGameMgr.Instance.mMenuSceneMgr.mOptionWnd.mCustomMusicWnd.Show(CloseMusic);
		cGameMgr.Instance.mMenuSceneMgr.mTrainSelect.SetChild(cGameMgr.Instance.mMenuSceneMgr.mOptionWnd.mCustomMusicWnd);
		BlockBG.SetActive(true);
	}
	void CloseMusic(){
		cGameMgr.Instance.mMenuSceneMgr.mTrainSelect.DelChild();		
		TrainSelMsg();
		// After closing, the list is reset with eStoryMax instead of a real story.
		cGameMgr.Instance.mMenuSceneMgr.mOptionWnd.mCustomMusicWnd.ListChange(Define.eStory.eStoryMax);
		BlockBG.SetActive(false);
	}
	void OnKey(){
		cGameMgr.Instance.PlayEnterSE();
		cGameMgr.Instance.UIBlockedCall(0.1f,OpenKey);
		
	}
	void OpenKey(){
		cGameMgr.Instance.mMenuSceneMgr.mOptionWnd.mKeyConfigUI.Show(CloseKey);
		cGameMgr.Instance.mMenuSceneMgr.mTrainSelect.SetChild(cGameMgr.Instance.mMenuSceneMgr.mOptionWnd.mKeyConfigUI);
		
		BlockBG.SetActive(true);
	}
	
	void CloseKey(){
		cGameMgr.Instance.mMenuSceneMgr.mTrainSelect.DelChild();
		TrainSelMsg();
		BlockBG.SetActive(false);
	}

	//退避
	private List<bool> LabelList=new List<bool>();
	void Backup(){
		LabelList.Clear();
		for(int i=0;i<SelectTrainList.Count;i++)
		{
			LabelList.Add(SelectTrainList[i].gameObject.activeInHierarchy);
		}
	}
	//退避から復元
	void Load(){
		for(int i=0;i<LabelList.Count;i++)
		{
			if(i>=SelectTrainList.Count)
				break;
			SelectTrainList[i].gameObject.SetActive(LabelList[i]);
		}
	}
	/// <summary>
	/// Frees the stage sprites that Create loaded.
	/// </summary>
	public void Remove(){
		cGameMgr.Instance.DestroySprite(MuseumStageTree.SpriteList);
		
	}	
	public void TrainSelMsg(bool is_hide_trainlabel=true){
		// False keeps the train labels as they are while the bar is rebuilt; slot 4 gets a plain
		// "/" between the L and R icons.
		AllHide(false);
		SetText(0,eMsgImg.key_all,cGameMgr.Instance.SearchSysMsgString(6,3));
		SetText(1,eMsgImg.btn_a,cGameMgr.Instance.SearchSysMsgString(6,4));
		SetText(2,eMsgImg.btn_b,cGameMgr.Instance.SearchSysMsgString(6,5));
		SetText(3,eMsgImg.btn_c,cGameMgr.Instance.SearchSysMsgString(6,6));
		SetText(4,eMsgImg.btn_l,"/");
		SetText(5,eMsgImg.btn_r,cGameMgr.Instance.SearchSysMsgString(6,7));
		Show();
	}
	
	
	/// <summary>
	/// Hides the bar background, every text slot, the BGM select tree and the stage tree; train
	/// labels are hidden only when is_hide_trainlabel is true.
	/// </summary>
	public void AllHide(bool is_hide_trainlabel=true){
		BG.gameObject.SetActive(false);
		for(int i=0;i<TextList.Count;i++)
		{
			TextList[i].Hide();
		}
		if(is_hide_trainlabel){
			HideTrainLabel();
		}
		SelectTree.SetActive(false);
		MuseumStageTree.gameObject.SetActive(false);
	}
	
	public void SetText(int index,eMsgImg img,string str){
		// A bad index logs an error and changes nothing, so slots not set stay hidden after
		// AllHide.
		if(index<0 || index>=TextList.Count){
			Debug.LogError("No Index!");
			return;
		}
		TextList[index].Set(Sp[(int)img],str);
		TextList[index].gameObject.SetActive(true);
	}
	/// <summary>
	/// Centres the row: every entry's W is summed, hidden or not, the first is placed at minus half
	/// the total and each next one right after the previous. E.g. widths 100, 60, 40 give total 200
	/// and x positions -100, 0 and 60.
	/// </summary>
	public void Show(bool show_bgm_sel=false){
		BG.gameObject.SetActive(true);
		int width=0;
		for(int i=0;i<TextList.Count;i++)
		{
			width+=TextList[i].W;
		}
		// Integer division, so an odd total width rounds toward zero.
		int start_x=-width/2;
		
		int offet_x=0;
		for(int i=0;i<TextList.Count;i++)
		{
			TextList[i].transform.localPosition=new Vector3(start_x+offet_x,0);
			offet_x+=TextList[i].W;
		}
		SelectTree.SetActive(show_bgm_sel);
		BlockBG.SetActive(false);
	}
	
	public void HideTrainLabel(){
		for(int i=0;i<SelectTrainList.Count;i++)
		{
			SelectTrainList[i].gameObject.SetActive(false);
		}
	}
	
	public void SetSelectTrain(int index,string str){
		// A bad index is ignored without any log.
		if( index<0 || index>=SelectTrainList.Count){
			return;
		}
		SelectTrainList[index].gameObject.SetActive(true);
		SelectTrainList[index].text=str;
		// The background follows the label width plus 20, e.g. a label 140 wide gives a background
		// 160 wide.
		SelectTrainBG[index].width=(int)SelectTrainList[index].width+20;
	}
}
