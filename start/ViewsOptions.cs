using UnityEngine;
using static GameScene;

// The option window's tabs and the key config window, on the menu view that Menu() filled.
public static partial class Views
{
	// Widgets of each option tab (0 system, 1 graphics, 2 sound, 3 other, 4 records); the rest stay on the window.
	static readonly string[][] OptionTabs =
	{
		new string[] { "LangLabel", "LangBtn", "HuriganaLabel", "HuriganaBtn", "ResLabel", "ResBtn", "FullScreenLabel", "FullScreenBtn", "FrameRateLabel", "FrameRateBtn", "FPSLabel", "FPSObject", "KeyConfigBtn" },
		new string[] { "HDRLabel", "HDRBtn", "RainLabel", "RainBtn", "RefLabel", "RefBtn", "ResoRefSel", "DrawSel", "MeterSel", "SmokeSel", "OPTrainLabel", "OPTrainBtn" },
		new string[] { "BGMVolLabel", "BGMVol", "BGMVolBtn", "SEVolLabel", "SEVol", "SEVolBtn", "RainVolLabel", "RainVol", "RainVolBtn", "OtherVolLabel", "OtherVol", "OtherVolBtn",
			"ClashVolLabel", "ClashVol", "ClashVolBtn", "TarbinVolLabel", "TarbinVol", "TarbinVolBtn", "KQVolLabel", "KQVol", "KQVolBtn",
			"KQSoundLabel", "KQSoundBtn", "TokyoLabel", "TokyoBtn", "GNSoundLabel", "GNSoundBtn", "MenuBGMSel", "PlayMenuBGMBtn", "MusicBtn", "mSimpleSpectrum", "mMusicSelWnd" },
		new string[] { "mBunnerMgr", "VerChkBtn", "DiskInfoChkBtn", "GameChkBtn", "OpenDebugBtn", "SpecLabel", "LiveSplitLabel", "LiveSplitBtn", "mMusicDBWnd" },
		new string[] { },
	};

	static void Options(MenuSceneMgr m)
	{
		OptionWnd o = m.mOptionWnd;
		o.TabTree = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < OptionTabs.Length; i++)
		{
			GameObject tab = Go("Tab" + i, o.gameObject);
			foreach (string f in OptionTabs[i])
			{
				Part(o, f).SetParent(tab.transform, false);
			}
			tab.SetActive(false);
			o.TabTree.Add(tab);
		}
		o.mSelectWnd.gameObject.SetActive(false);
		o.TabBtn.OverLine.Line = Go("OverLine", o.TabBtn.gameObject).transform;
		// a drag moves a slider by dx / the width of its background
		foreach (UISlider s in new UISlider[] { o.BGMVol, o.SEVol, o.RainVol, o.OtherVol, o.ClashVol, o.TarbinVol, o.KQVol })
		{
			s.gameObject.AddComponent<UI2DSprite>().width = 200;
		}

		// windows also opened while the options are hidden (train select, museum)
		o.mMusiumWnd.transform.SetParent(m.transform, false);
		o.mCustomMusicWnd.transform.SetParent(m.transform, false);
		KeyConfigUI k = o.mKeyConfigUI;
		k.transform.SetParent(m.transform, false);
		k.InputLabel.transform.SetParent(k.InputTree.transform, false);
		k.InputCloseBtn.transform.SetParent(k.InputTree.transform, false);
		k.InputTree.SetActive(false);
		k.Cross1.Is9Cross = true;
		// the D-pad toggle is axis 0's only
		foreach (CrossKey c in new CrossKey[] { k.Cross2, k.Cross3 })
		{
			Object.DestroyImmediate(c.XD_Tree.gameObject);
			c.XD_Tree = null;
		}
		k.gameObject.SetActive(false);
	}

	static Transform Part(Component c, string field)
	{
		object v = Get(c, field);
		return v is GameObject ? ((GameObject)v).transform : ((Component)v).transform;
	}
}
