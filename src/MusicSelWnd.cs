using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//曲の一覧(未ダウンロードの曲は押すとダウンロード)
public class MusicSelWnd : MonoBehaviour
{
	//手持ちのゲームのフォルダを調べる
	[Serializable]
	public class FileCheker
	{
		//読めるディスクドライブを調べる
		public bool OpenGameFolder()
		{
			// Only CD-ROM drives that report ready are searched. With none, this returns false
			// before touching save data.
			List<string> dirs = new List<string>();
			DriveInfo[] drives = DriveInfo.GetDrives();
			for(int i = 0; i < drives.Length; i++)
			{
				if(drives[i].DriveType == DriveType.CDRom && drives[i].IsReady)
				{
					dirs.Add(drives[i].RootDirectory.FullName);
				}
			}
			if(dirs.Count == 0)
			{
				return false;
			}
			cGameMgr mgr = SingletonMonoBehaviour<cGameMgr>.Instance;
			for(int d = 0; d < dirs.Count; d++)
			{
				// Every file under each drive root, in all subfolders, is handed to the game
				// manager to look for known data.
				string[] files = Directory.GetFiles(dirs[d], "*", SearchOption.AllDirectories);
				for(int i = 0; i < files.Length; i++)
				{
					mgr.SearchDDData(new FileInfo(files[i]));
				}
			}
			//揃ったデータの車両を使用可能に
			for(int type = mgr.ChkDDData(); type >= 0; type = mgr.ChkDDData())
			{
				// The loop runs until ChkDDData returns a negative value. Each type it returns is
				// unlocked, and the save is written once after all of them.
				mgr.mSaveData.UseTrain((Define.eOrg)type);
			}
			mgr.Save();
			return true;
		}
	}

	public FileCheker mFileCheker = new FileCheker();
	public AudioClip Hone;
	public UILabel TitleLabel;
	public UI_OverBtn RowPrefab;
	public UIGrid Grid;

	MenuSceneMgr mMenuSceneMgr;
	bool UseStory;
	bool UseMenu;
	bool UseCD;
	List<UI_OverBtn> RowList = new List<UI_OverBtn>();
	List<MusicTbl> RowMusic = new List<MusicTbl>();

	public void Create(MenuSceneMgr mgr, bool use_story, bool use_menu, bool use_cd)
	{
		mMenuSceneMgr = mgr;
		UseStory = use_story;
		UseMenu = use_menu;
		UseCD = use_cd;
		// The prefab itself stays hidden; only its clones are shown as rows.
		RowPrefab.gameObject.SetActive(false);

		List<MusicTbl> list = SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList;
		for(int i = 0; i < list.Count; i++)
		{
			if(!IsUse(list[i])) { continue; }
			UI_OverBtn row = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<UI_OverBtn>(RowPrefab);
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Grid.transform, row.transform);
			row.gameObject.SetActive(true);
			// Copied to a local inside the loop so each row's handler keeps its own track, not the
			// shared loop index.
			MusicTbl tbl = list[i];
			row.name = tbl.FileName;
			row.HoverChkPressEvent = () => { OnRow(tbl); };
			RowList.Add(row);
			// RowList and RowMusic are parallel: entry i of one belongs to entry i of the other,
			// so they are always added and cleared together.
			RowMusic.Add(tbl);
		}
		Grid.Reposition();
	}

	bool IsUse(MusicTbl tbl)
	{
		// Menu and AudioCD tracks follow their own flags; every other type follows UseStory.
		if(tbl.MusicType == Define.MusicType.Menu) { return UseMenu; }
		if(tbl.MusicType == Define.MusicType.AudioCD) { return UseCD; }
		return UseStory;
	}

	public void ChangeLanguage()
	{
		TitleLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 103);
		UpdateMusicInfo();
	}

	//ローダーが開ける曲バンドルがあるか
	bool IsFile(MusicTbl tbl)
	{
		// A track counts as present when the loader has the bundle "bgm/" plus its file name.
		return SingletonMonoBehaviour<cGameMgr>.Instance.Loader.BundleChk("bgm/" + tbl.FileName);
	}

	//曲ファイルの有無を表示し直す
	public void UpdateMusicInfo()
	{
		for(int i = 0; i < RowList.Count; i++)
		{
			string str = RowMusic[i].Title;
			if(!IsFile(RowMusic[i]))
			{
				// Tracks the loader cannot open get an extra note after the title.
				str += " " + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 104);
			}
			RowList[i].BtnLabel.text = str;
		}
	}

	void OnRow(MusicTbl tbl)
	{
		// A track that is already present only beeps. A missing one starts fetching it through the
		// option window.
		if(IsFile(tbl))
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIBeep();
			return;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		mMenuSceneMgr.mOptionWnd._GetMusicFile(tbl.FileName);
	}

	public void Remove()
	{
		for(int i = 0; i < RowList.Count; i++)
		{
			// Rows already destroyed elsewhere are skipped. Both lists are cleared together to
			// keep them parallel.
			if(RowList[i] != null) { DestroyImmediate(RowList[i].gameObject); }
		}
		RowList.Clear();
		RowMusic.Clear();
	}
}
