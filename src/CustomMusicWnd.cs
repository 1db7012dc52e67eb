using System;
using System.Collections.Generic;
using UnityEngine;

//ストーリー曲の差し替え(MusicList.datに保存)
public class CustomMusicWnd : UIInputTree
{
	public UILabel TitleLabel;
	public UI_OverBtn CloseBtn;
	public UI_OverBtn RowPrefab;
	public UIGrid Grid;

	Action CloseCB;
	Define.eStory ShowStory = Define.eStory.eStoryMax;
	//行とSaveMusicListの位置
	List<UI_OverBtn> RowList = new List<UI_OverBtn>();
	/// <summary>
	/// A slot counts every story song in mMusicList, not just the shown rows, so filtering by story
	/// never shifts the saved positions.
	/// </summary>
	List<int> RowSlot = new List<int>();
	List<MusicTbl> RowMusic = new List<MusicTbl>();

	public void Create(MenuSceneMgr mgr)
	{
		CloseBtn.HoverChkPressEvent = OnClose;
		RowPrefab.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void ChangeLanguage()
	{
		TitleLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 100);
		CloseBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 13);
		UpdateRow();
	}

	public override void Remove()
	{
		base.Remove();
		ClearRow();
	}

	//表示するストーリー(eStoryMaxは全て)
	public void ListChange(Define.eStory story)
	{
		ShowStory = story;
		if(gameObject.activeSelf) { CreateRow(); }
	}

	public void Show(Action close_cb)
	{
		CloseCB = close_cb;
		gameObject.SetActive(true);
		StartMode();
		CreateRow();
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
	}

	void ClearRow()
	{
		for(int i = 0; i < RowList.Count; i++)
		{
			if(RowList[i] != null) { DestroyImmediate(RowList[i].gameObject); }
		}
		RowList.Clear();
		RowSlot.Clear();
		RowMusic.Clear();
	}

	void CreateRow()
	{
		// Rows are rebuilt from scratch, so the lists always stay the same length and in step.
		ClearRow();
		List<MusicTbl> list = SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList;
		int slot = 0;
		for(int i = 0; i < list.Count; i++)
		{
			// Songs with no story take no slot. Songs hidden by the filter still move slot forward
			// below.
			if(list[i].Story == Define.eStory.eStoryMax) { continue; }
			if(ShowStory == Define.eStory.eStoryMax || list[i].Story == ShowStory)
			{
				UI_OverBtn row = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<UI_OverBtn>(RowPrefab);
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Grid.transform, row.transform);
				row.gameObject.SetActive(true);
				// Copy the index into a local so each row's handler keeps its own value.
				int index = RowList.Count;
				row.HoverChkPressEvent = () => { OnRow(index); };
				RowList.Add(row);
				RowSlot.Add(slot);
				RowMusic.Add(list[i]);
			}
			slot++;
		}
		Grid.Reposition();
		UpdateRow();
	}

	void UpdateRow()
	{
		List<uint> save = SingletonMonoBehaviour<cGameMgr>.Instance.SaveMusicList;
		for(int i = 0; i < RowList.Count; i++)
		{
			// A slot past the end of the saved list shows as the original song.
			uint no = (RowSlot[i] < save.Count) ? save[RowSlot[i]] : 10000;
			string sel = (no == 10000) ? SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 101)
				: SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 102) + no.ToString();
			RowList[i].BtnLabel.text = RowMusic[i].Title + " : " + sel;
		}
	}

	//差し替え候補(10000は元の曲、他はCDの曲番号)
	List<uint> GetChoice()
	{
		List<uint> ret = new List<uint>();
		ret.Add(10000);
		List<MusicTbl> list = SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList;
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i].MusicType == Define.MusicType.AudioCD && !ret.Contains((uint)list[i].TrackNo))
			{
				ret.Add((uint)list[i].TrackNo);
			}
		}
		return ret;
	}

	void OnRow(int index)
	{
		if(!IsActiveMode()) { return; }
		List<uint> save = SingletonMonoBehaviour<cGameMgr>.Instance.SaveMusicList;
		// Rows with no saved entry can't be cycled.
		if(RowSlot[index] >= save.Count) { return; }
		List<uint> choice = GetChoice();
		// An unknown saved value gives -1 and wraps to index 0 (10000). With choices [10000, 3,
		// 5], saved 5 moves to 10000.
		int cur = choice.IndexOf(save[RowSlot[index]]);
		save[RowSlot[index]] = choice[(cur + 1) % choice.Count];
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		UpdateRow();
	}

	void OnClose()
	{
		if(!IsActiveMode()) { return; }
		// A failed save only shows a message. The window still closes.
		if(!SingletonMonoBehaviour<cGameMgr>.Instance.SaveMusic())
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 202);
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
		DeActiveMode();
		gameObject.SetActive(false);
		if(CloseCB != null) { CloseCB(); }
	}

	public override bool OnReturn(int pad_index = 0)
	{
		if(!IsActiveMode()) { return false; }
		OnClose();
		return true;
	}
}
