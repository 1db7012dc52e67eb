using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//Record/*.recのタイム順一覧
public class TimeRanking : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel NoDataLabel;
	public RecordEntity RowPrefab;
	public Transform RowTree;
	public float RowH = 40.0f;
	public int ShowMax = 20;

	MenuSceneMgr mMenuSceneMgr;
	List<RecordEntity> RowList = new List<RecordEntity>();

	public void Create(MenuSceneMgr mgr)
	{
		mMenuSceneMgr = mgr;
		RowPrefab.gameObject.SetActive(false);
	}

	public void ChangeLanguage()
	{
		TitleLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 105);
		NoDataLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 106);
	}

	public void Show()
	{
		for(int i = 0; i < RowList.Count; i++)
		{
			// Old rows are destroyed on every Show so rows never pile up.
			DestroyImmediate(RowList[i].gameObject);
		}
		RowList.Clear();

		List<RecData> list = ReadRecord();
		// Sorted by total seconds, fastest first. For example, 1 min 5.2 s counts as 65.2.
		list.Sort((a, b) => (a.min * 60.0f + a.sec).CompareTo(b.min * 60.0f + b.sec));
		// Only the first ShowMax records get rows, ranked from 0.
		for(int i = 0; i < list.Count && i < ShowMax; i++)
		{
			RecordEntity row = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<RecordEntity>(RowPrefab);
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(RowTree, row.transform);
			row.Create(mMenuSceneMgr);
			row.Set(i, list[i].org, list[i].min, list[i].sec, list[i].day, list[i].ver, RowH);
			RowList.Add(row);
		}
		// The no-data label shows only when no row was built.
		NoDataLabel.gameObject.SetActive(RowList.Count == 0);
	}

	List<RecData> ReadRecord()
	{
		List<RecData> ret = new List<RecData>();
		string dir = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/Record/";
		// A missing folder gives an empty list, not an error.
		if(!Directory.Exists(dir)) { return ret; }
		string[] files = Directory.GetFiles(dir, "*.rec", SearchOption.TopDirectoryOnly);
		for(int i = 0; i < files.Length; i++)
		{
			RecData d = new RecData();
			// Files that fail to load are skipped without a row.
			if(!SingletonMonoBehaviour<cGameMgr>.Instance.LoadRecord(files[i], ref d.ver, ref d.min, ref d.sec, ref d.org))
			{
				continue;
			}
			//stageN_日時.rec の日時
			string name = Path.GetFileNameWithoutExtension(files[i]);
			int n = name.IndexOf('_');
			// Takes the text after the first underscore, so "stage3_x_y" gives "x_y". A name with
			// no underscore is used whole.
			d.day = (n >= 0) ? name.Substring(n + 1) : name;
			ret.Add(d);
		}
		return ret;
	}
}
