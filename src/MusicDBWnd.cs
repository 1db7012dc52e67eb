using System.Collections.Generic;
using UnityEngine;

//曲の情報一覧
public class MusicDBWnd : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel InfoLabel;

	public void Create(MenuSceneMgr mgr)
	{
		ChangeLanguage();
	}

	public void ChangeLanguage()
	{
		TitleLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 107);
		// One line per track: the title, plus " / album" only when an album is set. The text is
		// rebuilt whole on each language change.
		string str = "";
		List<MusicTbl> list = SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList;
		for(int i = 0; i < list.Count; i++)
		{
			str += list[i].Title;
			if(!string.IsNullOrEmpty(list[i].Album)) { str += " / " + list[i].Album; }
			str += "\n";
		}
		InfoLabel.text = str;
	}
}
