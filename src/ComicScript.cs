/*
 * Holds one comic script's data: asset file names with their loaded sprites, sound effects and
 * BGM, a fixed-size command array, and the panels (Koma) it drives. CreateCmd must run before
 * SetScriptCmd fills the command slots by index. UpdateScript passes a time value to the active
 * panels, and Remove hands sprites and BGM to cGameMgr for disposal. AB_AllName indexes an asset
 * bundle's names for lookup, and PadBtn and PadAxis hold input state.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ComicScript
{
	public int ScriptNo;
	public int ImgCnt;	// スプライトのカウント
	public int SECnt;		// SEのカウント
	public int BGMCnt;	// BGMのカウント

	public List<string> SpriteFileList = new List<string>();	// ファイルのリスト
	public List<Sprite> SpriteList = new List<Sprite>();

	public List<string> SEFileList = new List<string>();		// ファイルのリスト
	public List<AudioClip> SEList = new List<AudioClip>();

	public List<string> BGMFileList = new List<string>();		// ファイルのリスト
	public List<ScriptBGM> BGMList = new List<ScriptBGM>();

	public ScriptCmdData[]			ScriptCmdList;

	public List<Koma>	KomaList = new List<Koma>();
	public int			KomaCnt;

	public bool IsLoad;

	public ScriptBGM GetBGM(int bgm_no)
	{
		// Out-of-range numbers log an error and return null, so callers must handle a null result.
		if (bgm_no < 0 || bgm_no >= BGMList.Count)
		{
			Debug.LogError("Err BGM!! " + bgm_no);
			return null;
		}

		return BGMList[bgm_no];
	}

	public override string ToString()
	{
		string str = string.Empty;
		// Gives one line per command; ScriptCmdList stays null until CreateCmd has run.
		for (int i = 0; i < ScriptCmdList.Length; ++i)
		{
			str += ScriptCmdList[i].ToString();
			str += "\n";
		}

		return str;
	}

	public void UpdateScript(float t)
	{
		// Only panels whose GameObject is active in the hierarchy get the time value.
		for (int i = 0; i < KomaList.Count; ++i)
		{
			if (KomaList[i].gameObject.activeInHierarchy)
			{
				KomaList[i].KomaUpdate(t);
			}
		}
	}

	public void Remove()
	{
		SpriteFileList.Clear();
		cGameMgr.Instance.DestroySprite(SpriteList);

		for (int i = 0; i < BGMList.Count; ++i)
		{
			// Null slots are skipped; each other BGM is released through cGameMgr before its slot
			// is cleared.
			if (BGMList[i] != null)
			{
				cGameMgr.Instance.RemoveBGM(BGMList[i].BGMData);
				BGMList[i] = null;
			}
		}
		BGMList.Clear();
	}

	public void CreateCmd(int cnt)
	{
		ScriptCmdList = new ScriptCmdData[cnt];
	}

	public void SetScriptCmd(int index, short cmd, byte cmd_cnt, float[] cmd_param, string[] p_str)
	{
		// An index at or past the array length logs and leaves the array unchanged.
		if (index >= ScriptCmdList.Length)
		{
			Debug.LogError("SetScriptCmd!!");
			return ;
		}

		if (ScriptCmdList[index] != null)
		{
			// Filling a slot twice only logs; the old command is still replaced.
			Debug.LogError("NotNull!!");
		}

		ScriptCmdList[index] = new ScriptCmdData();
		ScriptCmdList[index].cmd		= (short)cmd;
		ScriptCmdList[index].cmd_param	= cmd_param;
		ScriptCmdList[index].pStr		= p_str;
	}
}

[System.Serializable]
public class ScriptCmdData
{	
	public short				cmd;
	public float[]				cmd_param;
	public string[]				pStr;

	public override string ToString()
	{
		// Tab-separated and null arrays skipped, e.g. cmd 3 with params {1, 2} gives "3\t1\t2".
		string ret = cmd.ToString();
		if (cmd_param != null)
		{
			for (int i = 0; i < cmd_param.Length; ++i)
			{
				ret += "\t" + cmd_param[i].ToString();
			}
		}

		if(pStr != null)
		{
			for (int i = 0; i < pStr.Length; ++i)
			{
				ret += "\t" + pStr[i];
			}
		}

		return ret;
	}
};

public class AB_AllName
{
	public AssetBundle AB;
	public string[] AllName;

	public AB_AllName(AssetBundle ab)
	{
		AB = ab;

		// A null bundle leaves AllName null, so Search returns false.
		if (AB == null)
			return;

		AllName = AB.GetAllAssetNames();
		for (int i = 0; i < AllName.Length; ++i)
		{
			// With no slash, LastIndexOf gives -1 and l is 0, so nothing is cut;
			// "assets/comic/page01.bytes" becomes "page01".
			int l = AllName[i].LastIndexOf("/") + 1;
			AllName[i] = AllName[i].Remove(0, l).Replace(".bytes", "").Replace(".ogg", "").ToLower();
		}
	}

	public void Unload(bool flg)
	{
		if (AB != null)
		{
			AB.Unload(flg);
		}
	}

	public bool Search(string file_name)
	{
		if (AllName == null)
			return false;

		// Lowercased so it matches the lowercased stored names.
		file_name = file_name.ToLower();
		for (int i = 0; i < AllName.Length; ++i)
		{
			if (AllName[i].CompareTo(file_name) == 0)
				return true;
		}

		return false;
	}
};

public class ScriptBGM
{
	public BGM		BGMData;
	public ScriptBGM() { }
};

[System.Serializable]
public class PadBtn
{
	public ulong				Put;
	public ulong				Cnt;
	public ulong				Pull;

	public KeyCode Speed;
	public KeyCode Breake;
	public KeyCode E_Breake;
	public KeyCode L_Drift;
	public KeyCode R_Drift;
};

[System.Serializable]
public class PadAxis
{
	public Vector2				Digital;
	public Vector2				Left;
	public Vector2				Right;
	public float				Trigger;
	public float				OldTri;
};
