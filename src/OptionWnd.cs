/*
 * Runs a five-tab options window. Toggle buttons, volume sliders and list selectors are wired to
 * settings held by cGameMgr and its save data, and child windows open for resolution, custom music
 * and key configuration. Create builds the selector lists and child windows. Show reloads every
 * control from the current settings each time the window opens, and Hide closes it. Every tab
 * change, from a tab button or from left/right input, passes through ChangeTab, and KeyChangeTab
 * refreshes the tab just shown. The menu scene manager's option_sound_wait is read here to keep
 * click and preview sounds quiet while it is above zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// While a child window is set through SetChild, the overridden OnReturn, OnLeft and OnRight pass
/// input to that child instead of acting on this window's tabs.
/// </summary>
public class OptionWnd : UIInputTree
{
	/// <summary>
	/// Activates the ranking object before calling its Show. KeyChangeTab calls this only for tab
	/// 4.
	/// </summary>
	public void ShowRanking()
	{
		this.mTimeRanking.gameObject.SetActive(true);
		this.mTimeRanking.Show();
	}

	/// <summary>
	/// ChangeTab calls this on every real tab switch, so the ranking never stays up over another
	/// tab. For tab 4, KeyChangeTab turns it back on right after.
	/// </summary>
	public void HideRanking()
	{
		this.mTimeRanking.gameObject.SetActive(false);
	}

	/// <summary>
	/// Connects each toggle, slider and tab button to its handler. Sliders go through EventDelegate
	/// on onChange; toggle and tab buttons take a plain Action in HoverChkPressEvent.
	/// </summary>
	public void Awake()
	{
		this.LangBtn.HoverChkPressEvent = new Action(this.OnLangToggle);
		this.HuriganaBtn.HoverChkPressEvent = new Action(this.OnHuriganaToggle);
		this.FrameRateBtn.HoverChkPressEvent = new Action(this.OnFramerateToggle);
		this.FullScreenBtn.HoverChkPressEvent = new Action(this.OnFullScreenToggle);
		this.HDRBtn.HoverChkPressEvent = new Action(this.OnHDRToggle);
		this.RainBtn.HoverChkPressEvent = new Action(this.OnRainToggle);
		this.RefBtn.HoverChkPressEvent = new Action(this.OnRefToggle);
		this.OPTrainBtn.HoverChkPressEvent = new Action(this.OnOPTrainToggle);
		this.KQSoundBtn.HoverChkPressEvent = new Action(this.OnKQSoundToggle);
		this.TokyoBtn.HoverChkPressEvent = new Action(this.OnTokyoToggle);
		this.GNSoundBtn.HoverChkPressEvent = new Action(this.OnGNToggle);
		this.LiveSplitBtn.HoverChkPressEvent = new Action(this.OnLiveSplitToggle);
		EventDelegate.Add(this.BGMVol.onChange, new EventDelegate.Callback(this.OnBGMVol));
		EventDelegate.Add(this.SEVol.onChange, new EventDelegate.Callback(this.OnSEVol));
		EventDelegate.Add(this.RainVol.onChange, new EventDelegate.Callback(this.OnRainVol));
		EventDelegate.Add(this.OtherVol.onChange, new EventDelegate.Callback(this.OnOtherVol));
		EventDelegate.Add(this.ClashVol.onChange, new EventDelegate.Callback(this.OnClashVol));
		EventDelegate.Add(this.TarbinVol.onChange, new EventDelegate.Callback(this.OnTarbinVol));
		EventDelegate.Add(this.KQVol.onChange, new EventDelegate.Callback(this.OnKQVol));
		// Tab buttons 0 to 4 map to the five tab handlers, so TabBtnList must hold at least five
		// entries or this indexing throws.
		this.TabBtn.TabBtnList[0].HoverChkPressEvent = new Action(this.OnSysTab);
		this.TabBtn.TabBtnList[1].HoverChkPressEvent = new Action(this.OnGraTab);
		this.TabBtn.TabBtnList[2].HoverChkPressEvent = new Action(this.OnSoundTab);
		this.TabBtn.TabBtnList[3].HoverChkPressEvent = new Action(this.OnOtherTab);
		this.TabBtn.TabBtnList[4].HoverChkPressEvent = new Action(this.OnRankingTab);
	}

	/// <summary>
	/// Tab 0 only switches and skips KeyChangeTab, which has no branch for tab 0 anyway.
	/// </summary>
	private void OnSysTab()
	{
		this.ChangeTab(0);
	}

	private void OnGraTab()
	{
		this.ChangeTab(1);
		this.KeyChangeTab(1);
	}

	private void OnSoundTab()
	{
		this.ChangeTab(2);
		this.KeyChangeTab(2);
	}

	private void OnOtherTab()
	{
		this.ChangeTab(3);
		this.KeyChangeTab(3);
	}

	private void OnRankingTab()
	{
		this.ChangeTab(4);
		this.KeyChangeTab(4);
	}

	/// <summary>
	/// Switches the visible tab: hides the ranking, resets the scroll view, plays the click, hides
	/// every tab root and then shows the one at index no.
	/// </summary>
	private void ChangeTab(int no)
	{
		// Picking the current tab again does nothing, not even the sound or scroll reset.
		// SelectTab starts at -1, so the first call always goes through.
		if (this.SelectTab == no)
		{
			return;
		}
		this.HideRanking();
		this.Scroll.ResetPosition();
		// PlayTabSel runs before option_sound_wait is set to 0.1 below, so it sees the value left
		// by earlier code. Show sets 0.3 just before calling OnSysTab, which keeps the opening
		// switch silent.
		this.PlayTabSel();
		this.DisableTab();
		this.mMenuSceneMgr.option_sound_wait = 0.1f;
		// All roots were hidden by DisableTab, so after this line only TabTree[no] is active.
		this.TabTree[no].SetActive(true);
		// Slides the tab underline to position no over 0.3; Show later snaps it to tab 0 with a
		// zero duration.
		this.TabBtn.OverLine.ToPos((float)no, 0.3f);
		this.SelectTab = no;
		// The scroll collider is on for tabs 2, 3 and 4 only; tabs 0 and 1 run with it off.
		this.ScrollBox.gameObject.SetActive(this.SelectTab > 1);
	}

	private void DisableTab()
	{
		for (int i = 0; i < this.TabTree.Count; i++)
		{
			this.TabTree[i].SetActive(false);
		}
	}

	/// <summary>
	/// Plays the toggle-on click only when option_sound_wait is zero or below, so calls made while
	/// the wait is positive stay silent.
	/// </summary>
	private void PlayTabSel()
	{
		if (this.mMenuSceneMgr.option_sound_wait > 0f)
		{
			return;
		}
		cGameMgr.Instance.SoundMgr.SE_Player.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_TglOn);
	}

	/// <summary>
	/// Builds the child windows and the five selector lists, then labels everything. Show reads
	/// ClumBtnList of these selectors, so this work has to be done before Show.
	/// </summary>
	public void Create()
	{
		this.BunnerInit();
		this.mSelectWnd.Create(this.mMenuSceneMgr);
		this.mCustomMusicWnd.Create(this.mMenuSceneMgr);
		this.mMusicSelWnd.Create(this.mMenuSceneMgr, false, true, true);
		this.mMusiumWnd.Create(this.mMenuSceneMgr);
		this.mTimeRanking.Create(this.mMenuSceneMgr);
		this.mMusicDBWnd.Create(this.mMenuSceneMgr);
		this.HideRanking();
		// Each list is filled through SetSelTree before its UI_TreeSel is created from it. The
		// resolution list gets six values, 64 doubling up to 2048, and the position of an entry is
		// what ResoRefIndex later stores.
		cGameMgr.Instance.SetSelTree(this.ResoRefList, 64);
		cGameMgr.Instance.SetSelTree(this.ResoRefList, 128);
		cGameMgr.Instance.SetSelTree(this.ResoRefList, 256);
		cGameMgr.Instance.SetSelTree(this.ResoRefList, 512);
		cGameMgr.Instance.SetSelTree(this.ResoRefList, 1024);
		cGameMgr.Instance.SetSelTree(this.ResoRefList, 2048);
		this.ResoRefSel.Create(this.ResoRefList);
		cGameMgr.Instance.SetSelTree(this.DrawDistanceList, 500);
		cGameMgr.Instance.SetSelTree(this.DrawDistanceList, 800);
		cGameMgr.Instance.SetSelTree(this.DrawDistanceList, 1200);
		cGameMgr.Instance.SetSelTree(this.DrawDistanceList, 1600);
		cGameMgr.Instance.SetSelTree(this.DrawDistanceList, 2000);
		cGameMgr.Instance.SetSelTree(this.DrawDistanceList, 2500);
		this.DrawSel.Create(this.DrawDistanceList);
		// These three lists repeat one value two, three and four times. Their handlers store only
		// SelIndex, never the entry's value.
		cGameMgr.Instance.SetSelTree(this.MeterList, 2500);
		cGameMgr.Instance.SetSelTree(this.MeterList, 2500);
		this.MeterSel.Create(this.MeterList);
		cGameMgr.Instance.SetSelTree(this.SmokeList, 2500);
		cGameMgr.Instance.SetSelTree(this.SmokeList, 2500);
		cGameMgr.Instance.SetSelTree(this.SmokeList, 2500);
		this.SmokeSel.Create(this.SmokeList);
		cGameMgr.Instance.SetSelTree(this.MenuBGMList, 2500);
		cGameMgr.Instance.SetSelTree(this.MenuBGMList, 2500);
		cGameMgr.Instance.SetSelTree(this.MenuBGMList, 2500);
		cGameMgr.Instance.SetSelTree(this.MenuBGMList, 2500);
		this.MenuBGMSel.Create(this.MenuBGMList);
		// Runs last so the selectors and child windows just created exist when their own
		// ChangeLanguage methods are called.
		this.ChangeLanguage();
	}

	private void BunnerInit()
	{
		this.mBunnerMgr.Init();
	}

	private void UpdateBunner()
	{
		// The banner advances by cGameMgr's DeltaTime, while the FPS readout below uses Unity's
		// Time.deltaTime.
		this.mBunnerMgr.BunnerUpdate(cGameMgr.Instance.DeltaTime);
	}

	private void Update()
	{
		this.UpdateBunner();
		this.UpdateFPS();
	}

	/// <summary>
	/// Shows the rate of the last frame only. For example, deltaTime 0.02 gives 1 / 0.02 = 50 and
	/// the text "FPS:50". The icon turns at 90 degrees per second whatever the rate.
	/// </summary>
	private void UpdateFPS()
	{
		this.FPSLabel.text = "FPS:" + (1f / Time.deltaTime).ToString("F0");
		this.FPSObject.Rotate(0f, 0f, Time.deltaTime * 90f);
	}

	/// <summary>
	/// Reloads every label and toggle caption from the system message table for the current
	/// language. Each toggle's ChangeLanguage is then called so it redraws with its new on/off
	/// strings, and the change is passed to the selectors, child windows, banner and finally the
	/// menu scene manager.
	/// </summary>
	private void ChangeLanguage()
	{
		this.WndLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 14);
		this.LangLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 24);
		this.LangBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 26);
		this.LangBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 25);
		this.LangBtn.ChangeLanguage();
		this.FrameRateLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 70);
		this.FrameRateBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 71);
		this.FrameRateBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 72);
		this.FrameRateBtn.ChangeLanguage();
		this.HuriganaLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 87);
		this.HuriganaBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 26);
		this.HuriganaBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 25);
		this.HuriganaBtn.ChangeLanguage();
		this.ResLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 27);
		this.FullScreenLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 22);
		this.FullScreenBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.FullScreenBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.FullScreenBtn.ChangeLanguage();
		this.HDRLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 8);
		this.HDRBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.HDRBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.HDRBtn.ChangeLanguage();
		this.RainLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 15);
		this.RainBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.RainBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.RainBtn.ChangeLanguage();
		this.RefLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 16);
		this.RefBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.RefBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.RefBtn.ChangeLanguage();
		this.LiveSplitLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 94);
		this.LiveSplitBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.LiveSplitBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.LiveSplitBtn.ChangeLanguage();
		this.BGMVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 28);
		this.SEVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 29);
		this.RainVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 30);
		this.OtherVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 31);
		this.ClashVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 52);
		this.TarbinVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 53);
		this.KQVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 56);
		this.MusicBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 17);
		this.VerChkBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 23);
		// The database button caption also carries the loaded track-info version, so it is
		// refreshed through ChangeMusicDB rather than set inline.
		this.ChangeMusicDB();
		this.OpenDebugBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 93);
		// The hardware summary is built in three appends from SystemInfo. For example, 16384 MB of
		// memory adds the line "System Memory : 16384 MB". It does not depend on language but is
		// rebuilt on every call.
		this.SpecLabel.text = string.Concat(new object[]
	{
		"OS : ",
		SystemInfo.operatingSystem,
		"\nCPU : ",
		SystemInfo.processorType,
		"\nGPU : ",
		SystemInfo.graphicsDeviceName,
		"\n"
	});
		UILabel specLabel = this.SpecLabel;
		specLabel.text = string.Concat(new object[]
	{
		specLabel.text,
		"System Memory : ",
		SystemInfo.systemMemorySize,
		" MB\n"
	});
		specLabel = this.SpecLabel;
		specLabel.text = specLabel.text + "Graphics Memory : " + SystemInfo.graphicsMemorySize + " MB";
		this.mBunnerMgr.ChangeLanguage();
		this.KeyConfigBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 34);
		this.SaveBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 12);
		this.CloseBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 13);
		this.OPTrainLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 166);
		this.OPTrainBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 168);
		this.OPTrainBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 167);
		this.OPTrainBtn.ChangeLanguage();
		this.mSelectWnd.ChangeLanguage();
		this.mCustomMusicWnd.ChangeLanguage();
		this.mMusicSelWnd.ChangeLanguage();
		this.ResoRefSel.ChangeLangage();
		this.DrawSel.ChangeLangage();
		this.MeterSel.ChangeLangage();
		this.SmokeSel.ChangeLangage();
		this.MenuBGMSel.ChangeLangage();
		this.mKeyConfigUI.ChangeLanguage();
		this.mMusiumWnd.ChangeLanguage();
		this.mTimeRanking.ChangeLanguage();
		this.mMusicDBWnd.ChangeLanguage();
		// The tab captions come from one starting message number that UI_TabBtn is given along
		// with the menu message type.
		this.TabBtn.ChangeLanguage(Define.eSysMsgType.MenuMsg, 59);
		this.KQSoundLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 57);
		this.KQSoundBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.KQSoundBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.KQSoundBtn.ChangeLanguage();
		this.TokyoLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 58);
		this.TokyoBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.TokyoBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.TokyoBtn.ChangeLanguage();
		this.GNSoundLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 65);
		this.GNSoundBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		this.GNSoundBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		this.GNSoundBtn.ChangeLanguage();
		this.mMenuSceneMgr.ChangeLanguage();
	}

	/// <summary>
	/// Caption plus "\nVer:" and the current TrackInfoVer. It is called again after a successful
	/// database download so the shown version matches the newly loaded data.
	/// </summary>
	private void ChangeMusicDB()
	{
		this.DiskInfoChkBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 50) + "\nVer:" + cGameMgr.Instance.TrackInfoVer.ToString();
	}

	/// <summary>
	/// Base removal runs first, then the three child windows built in Create that take part in the
	/// menu flow are removed.
	/// </summary>
	public override void Remove()
	{
		base.Remove();
		this.mSelectWnd.Remove();
		this.mCustomMusicWnd.Remove();
		this.mMusicSelWnd.Remove();
	}

	/// <summary>
	/// Flips the toggle, then reads ToggleFlg back, so SetLang gets whatever state Set left: on
	/// sends 1, off sends 0. ChangeLanguage must follow so every label reloads in the new language.
	/// </summary>
	private void OnLangToggle()
	{
		if (this.LangBtn.ToggleFlg)
		{
			this.LangBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.LangBtn.Set(true, 0.3f, true);
		}
		if (this.LangBtn.ToggleFlg)
		{
			cGameMgr.Instance.SetLang(1);
		}
		else
		{
			cGameMgr.Instance.SetLang(0);
		}
		this.ChangeLanguage();
	}

	/// <summary>
	/// Same flip-then-read pattern as the language toggle. Nothing is relabelled here, so
	/// ChangeLanguage is not called.
	/// </summary>
	private void OnHuriganaToggle()
	{
		if (this.HuriganaBtn.ToggleFlg)
		{
			this.HuriganaBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.HuriganaBtn.Set(true, 0.3f, true);
		}
		if (this.HuriganaBtn.ToggleFlg)
		{
			cGameMgr.Instance.SetHuriganaLang(1);
		}
		else
		{
			cGameMgr.Instance.SetHuriganaLang(0);
		}
	}

	/// <summary>
	/// Show sets this toggle from IsVSync, and this handler sends 1 or 0 to SetFrameRate.
	/// ChangeLanguage follows, as in the language toggle.
	/// </summary>
	private void OnFramerateToggle()
	{
		if (this.FrameRateBtn.ToggleFlg)
		{
			this.FrameRateBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.FrameRateBtn.Set(true, 0.3f, true);
		}
		if (this.FrameRateBtn.ToggleFlg)
		{
			cGameMgr.Instance.SetFrameRate(1);
		}
		else
		{
			cGameMgr.Instance.SetFrameRate(0);
		}
		this.ChangeLanguage();
	}

	/// <summary>
	/// This and the toggles after it write the flipped state straight into save data. Show reads
	/// this one back from Screen.fullScreen, not from save data.
	/// </summary>
	private void OnFullScreenToggle()
	{
		if (this.FullScreenBtn.ToggleFlg)
		{
			this.FullScreenBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.FullScreenBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetFullScreen(this.FullScreenBtn.ToggleFlg);
	}

	private void OnHDRToggle()
	{
		if (this.HDRBtn.ToggleFlg)
		{
			this.HDRBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.HDRBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetLightEffect(this.HDRBtn.ToggleFlg);
	}

	private void OnRainToggle()
	{
		if (this.RainBtn.ToggleFlg)
		{
			this.RainBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.RainBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetRain(this.RainBtn.ToggleFlg);
	}

	private void OnRefToggle()
	{
		if (this.RefBtn.ToggleFlg)
		{
			this.RefBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.RefBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetRef(this.RefBtn.ToggleFlg);
	}

	private void OnOPTrainToggle()
	{
		if (this.OPTrainBtn.ToggleFlg)
		{
			this.OPTrainBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.OPTrainBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetOpTrainRand(this.OPTrainBtn.ToggleFlg);
	}

	private void OnKQSoundToggle()
	{
		if (this.KQSoundBtn.ToggleFlg)
		{
			this.KQSoundBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.KQSoundBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetKQSound(this.KQSoundBtn.ToggleFlg);
	}

	private void OnTokyoToggle()
	{
		if (this.TokyoBtn.ToggleFlg)
		{
			this.TokyoBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.TokyoBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetTokyo(this.TokyoBtn.ToggleFlg);
	}

	private void OnGNToggle()
	{
		if (this.GNSoundBtn.ToggleFlg)
		{
			this.GNSoundBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.GNSoundBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetGNSound(this.GNSoundBtn.ToggleFlg);
	}

	/// <summary>
	/// The only toggle that both stores its state and applies it at once through UseLiveSplit.
	/// </summary>
	private void OnLiveSplitToggle()
	{
		if (this.LiveSplitBtn.ToggleFlg)
		{
			this.LiveSplitBtn.Set(false, 0.3f, true);
		}
		else
		{
			this.LiveSplitBtn.Set(true, 0.3f, true);
		}
		cGameMgr.Instance.mSaveData.SetLiveSplit(this.LiveSplitBtn.ToggleFlg);
		cGameMgr.Instance.UseLiveSplit(this.LiveSplitBtn.ToggleFlg);
	}

	/// <summary>
	/// The slider runs 0 to 1, and the label shows the value cut down to a whole percent, so 0.756
	/// becomes 75. BGM and SE go through Set on a cInter object with a 0.1 argument; the other
	/// sliders assign plain floats. Every handler then calls UpdateMasterVol(true).
	/// </summary>
	private void OnBGMVol()
	{
		this.BGMVolBtn.BtnLabel.text = ((int)(this.BGMVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterBGMVol.Set(cInter.eInter.eSub, this.BGMVol.value, 0.1f);
		cGameMgr.Instance.UpdateMasterVol(true);
	}

	private void OnSEVol()
	{
		this.SEVolBtn.BtnLabel.text = ((int)(this.SEVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterSEVol.Set(cInter.eInter.eSub, this.SEVol.value, 0.1f);
		cGameMgr.Instance.UpdateMasterVol(true);
		// A preview click plays only when the sound wait is over and the SE player is idle, so
		// dragging the slider does not stack sounds.
		if (this.mMenuSceneMgr.option_sound_wait <= 0f && !cGameMgr.Instance.SoundMgr.SE_Player.isPlaying)
		{
			cGameMgr.Instance.SoundMgr.SE_Player.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}

	private void OnRainVol()
	{
		this.RainVolBtn.BtnLabel.text = ((int)(this.RainVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterRainVol = this.RainVol.value;
		// The rain preview source takes the slider value directly, so the preview below plays at
		// the new level.
		this.RainAudio.volume = this.RainVol.value;
		cGameMgr.Instance.UpdateMasterVol(true);
		if (this.mMenuSceneMgr.option_sound_wait <= 0f && !this.RainAudio.isPlaying)
		{
			this.RainAudio.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}

	private void OnOtherVol()
	{
		this.OtherVolBtn.BtnLabel.text = ((int)(this.OtherVol.value * 100f)).ToString();
		// This slider and the three after it all preview through TalkAudio, so its volume follows
		// whichever of them moved last.
		cGameMgr.Instance.MasterTalkVol = this.OtherVol.value;
		this.TalkAudio.volume = this.OtherVol.value;
		cGameMgr.Instance.UpdateMasterVol(true);
		if (this.mMenuSceneMgr.option_sound_wait <= 0f && !this.TalkAudio.isPlaying)
		{
			this.TalkAudio.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}

	private void OnClashVol()
	{
		this.ClashVolBtn.BtnLabel.text = ((int)(this.ClashVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterClashVol = this.ClashVol.value;
		this.TalkAudio.volume = this.ClashVol.value;
		cGameMgr.Instance.UpdateMasterVol(true);
		if (this.mMenuSceneMgr.option_sound_wait <= 0f && !this.TalkAudio.isPlaying)
		{
			this.TalkAudio.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}

	private void OnTarbinVol()
	{
		this.TarbinVolBtn.BtnLabel.text = ((int)(this.TarbinVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterTarbinVol = this.TarbinVol.value;
		this.TalkAudio.volume = this.TarbinVol.value;
		cGameMgr.Instance.UpdateMasterVol(true);
		if (this.mMenuSceneMgr.option_sound_wait <= 0f && !this.TalkAudio.isPlaying)
		{
			this.TalkAudio.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}

	private void OnKQVol()
	{
		this.KQVolBtn.BtnLabel.text = ((int)(this.KQVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterKQVol = this.KQVol.value;
		this.TalkAudio.volume = this.KQVol.value;
		cGameMgr.Instance.UpdateMasterVol(true);
		if (this.mMenuSceneMgr.option_sound_wait <= 0f && !this.TalkAudio.isPlaying)
		{
			this.TalkAudio.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}

	/// <summary>
	/// Reset to false by each Show and set true the first time tab 3 opens, so the banner is
	/// re-initialised once per opening.
	/// </summary>
	private bool is_first_other;

	/// <summary>
	/// Opens the window. The sound wait is raised first, so click and preview sounds checked
	/// against it stay quiet while the controls below are set in code.
	/// </summary>
	public void Show(Action yes_cb, Action no_cb)
	{
		this.mMenuSceneMgr.option_sound_wait = 0.3f;
		this.is_first_other = false;
		this.StartMode();
		base.gameObject.SetActive(true);
		this.BunnerInit();
		// The save and close actions come from the caller on each Show; OnReturn runs the close
		// action when no child window is open.
		this.SaveBtn.HoverChkPressEvent = yes_cb;
		this.CloseBtn.HoverChkPressEvent = no_cb;
		// The resolution button shows the live screen size, e.g. "1920x1080", rather than a saved
		// value.
		this.ResBtn.BtnLabel.text = Screen.width + "x" + Screen.height;
		this.ResBtn.HoverChkPressEvent = new Action(this.OpenReso);
		this.MusicBtn.HoverChkPressEvent = new Action(this.OpenMusic);
		this.PlayMenuBGMBtn.HoverChkPressEvent = new Action(this.OnPlayMenuBGM);
		this.VerChkBtn.HoverChkPressEvent = new Action(this.OpenVerChk);
		this.DiskInfoChkBtn.HoverChkPressEvent = new Action(this.GetDiskInfo);
		this.GameChkBtn.HoverChkPressEvent = new Action(this.ChkDVD);
		this.OpenDebugBtn.HoverChkPressEvent = new Action(this.OnOpenDebug);
		this.KeyConfigBtn.HoverChkPressEvent = new Action(this.OpenKeyConfig);
		// Toggles are set with a zero duration so they jump to the saved state instead of
		// animating.
		this.LangBtn.Set(cGameMgr.Instance.Langage == 1, 0f, true);
		this.HuriganaBtn.Set(cGameMgr.Instance.Hurigana_Lang == 1, 0f, true);
		this.FrameRateBtn.Set(cGameMgr.Instance.IsVSync, 0f, true);
		this.FullScreenBtn.Set(Screen.fullScreen, 0f, true);
		this.HDRBtn.Set(cGameMgr.Instance.mSaveData.IsLightEffect(), 0f, true);
		this.RainBtn.Set(cGameMgr.Instance.mSaveData.IsRain(), 0f, true);
		this.RefBtn.Set(cGameMgr.Instance.mSaveData.IsRef(), 0f, true);
		this.OPTrainBtn.Set(cGameMgr.Instance.mSaveData.IsOpTrainRand(), 0f, true);
		this.KQSoundBtn.Set(cGameMgr.Instance.mSaveData.IsKQSound(), 0f, true);
		this.TokyoBtn.Set(cGameMgr.Instance.mSaveData.IsTokyo(), 0f, true);
		this.GNSoundBtn.Set(cGameMgr.Instance.mSaveData.IsGNSound(), 0f, true);
		this.LiveSplitBtn.Set(cGameMgr.Instance.mSaveData.IsLiveSplit(), 0f, true);
		this.BGMVol.value = cGameMgr.Instance.MasterBGMVol.Get();
		this.SEVol.value = cGameMgr.Instance.MasterSEVol.Get();
		this.RainVol.value = cGameMgr.Instance.MasterRainVol;
		this.OtherVol.value = cGameMgr.Instance.MasterTalkVol;
		this.ClashVol.value = cGameMgr.Instance.MasterClashVol;
		this.TarbinVol.value = cGameMgr.Instance.MasterTarbinVol;
		this.KQVol.value = cGameMgr.Instance.MasterKQVol;
		// Selectors are initialised before switching to tab 0. The last ToPos with a zero duration
		// then snaps the underline into place without sliding.
		this.SetGraSelTree();
		this.SetSoundTree();
		this.OnSysTab();
		this.TabBtn.OverLine.ToPos(0f, 0f);
		cGameMgr.Instance.PlayUIOpen();
	}

	/// <summary>
	/// Checks each stored graphics index against its selector, replacing out-of-range values with a
	/// default, then initialises the selector with it.
	/// </summary>
	private void SetGraSelTree()
	{
		// With six resolution entries, a stored 7 or -1 is replaced by 2. The corrected value is
		// written back to cGameMgr before Init reads it.
		if (cGameMgr.Instance.ResoRefIndex < 0 || cGameMgr.Instance.ResoRefIndex >= this.ResoRefSel.ClumBtnList.Count)
		{
			cGameMgr.Instance.ResoRefIndex = 2;
		}
		// The stored index is passed as both index arguments, and OnChangeResoRef is called when
		// the selection changes.
		this.ResoRefSel.Init(new Action(this.OnChangeResoRef), cGameMgr.Instance.ResoRefIndex, cGameMgr.Instance.ResoRefIndex, 150, 32);
		if (cGameMgr.Instance.DrawDistanceIndex < 0 || cGameMgr.Instance.DrawDistanceIndex >= this.DrawSel.ClumBtnList.Count)
		{
			cGameMgr.Instance.DrawDistanceIndex = 2;
		}
		this.DrawSel.Init(new Action(this.OnChangeDrawDistance), cGameMgr.Instance.DrawDistanceIndex, cGameMgr.Instance.DrawDistanceIndex, 160, 33);
		if (cGameMgr.Instance.MeterIndex < 0 || cGameMgr.Instance.MeterIndex >= this.MeterSel.ClumBtnList.Count)
		{
			// Meter and menu BGM fall back to 0, while resolution, draw distance and smoke fall
			// back to 2.
			cGameMgr.Instance.MeterIndex = 0;
		}
		this.MeterSel.Init(new Action(this.OnChangeMeter), cGameMgr.Instance.MeterIndex, cGameMgr.Instance.MeterIndex, 180, 51);
		if (cGameMgr.Instance.SmokeIndex < 0 || cGameMgr.Instance.SmokeIndex >= this.SmokeSel.ClumBtnList.Count)
		{
			cGameMgr.Instance.SmokeIndex = 2;
		}
		this.SmokeSel.Init(new Action(this.OnChangeSmoke), cGameMgr.Instance.SmokeIndex, cGameMgr.Instance.SmokeIndex, 320, 54);
	}

	/// <summary>
	/// Same range check and fallback as the graphics selectors, for the single menu BGM selector on
	/// tab 2.
	/// </summary>
	private void SetSoundTree()
	{
		if (cGameMgr.Instance.MenuBGMIndex < 0 || cGameMgr.Instance.MenuBGMIndex >= this.MenuBGMSel.ClumBtnList.Count)
		{
			cGameMgr.Instance.MenuBGMIndex = 0;
		}
		this.MenuBGMSel.Init(new Action(this.OnChangeMenuBGM), cGameMgr.Instance.MenuBGMIndex, cGameMgr.Instance.MenuBGMIndex, 550, 64);
	}

	/// <summary>
	/// The only selector that applies its change at once: UpdateResoRef, then
	/// DynamicGI.UpdateEnvironment to refresh the environment lighting. The other selectors just
	/// store SelIndex.
	/// </summary>
	private void OnChangeResoRef()
	{
		cGameMgr.Instance.ResoRefIndex = this.ResoRefSel.SelIndex;
		cGameMgr.Instance.UpdateResoRef();
		DynamicGI.UpdateEnvironment();
	}

	private void OnChangeDrawDistance()
	{
		cGameMgr.Instance.DrawDistanceIndex = this.DrawSel.SelIndex;
	}

	private void OnChangeMeter()
	{
		cGameMgr.Instance.MeterIndex = this.MeterSel.SelIndex;
	}

	private void OnChangeSmoke()
	{
		cGameMgr.Instance.SmokeIndex = this.SmokeSel.SelIndex;
	}

	private void OnChangeMenuBGM()
	{
		cGameMgr.Instance.MenuBGMIndex = this.MenuBGMSel.SelIndex;
	}

	/// <summary>
	/// The close sound is skipped while a screen fade is running. DeActiveMode runs before the
	/// object is deactivated.
	/// </summary>
	public void Hide()
	{
		if (!cGameMgr.Instance.mFade.IsFade())
		{
			cGameMgr.Instance.PlayUIClose();
		}
		this.DeActiveMode();
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the resolution list from Screen.resolutions on the first call only; later calls reuse
	/// the cached ResoList.
	/// </summary>
	private void OpenReso()
	{
		if (this.ResoList.Count <= 0)
		{
			Resolution[] resolutions = Screen.resolutions;
			for (int i = 0; i < resolutions.Length; i++)
			{
				SelectEntity selectEntity = new SelectEntity();
				// Param[0] holds the width and Param[1] the height; CloseResoWnd reads them back
				// in that order.
				selectEntity.Label = resolutions[i].width + "x" + resolutions[i].height;
				selectEntity.Param.Add(resolutions[i].width);
				selectEntity.Param.Add(resolutions[i].height);
				this.ResoList.Add(selectEntity);
			}
		}
		cGameMgr.Instance.PlayUISelect();
		this.mSelectWnd.CreateList(this.ResoList);
		// The window is opened through UIBlockedCall with a 0.1 delay rather than directly; the
		// other buttons that open something here follow the same pattern.
		cGameMgr.Instance.UIBlockedCall(0.1f, new Action(this._OpenReso));
	}

	private void _OpenReso()
	{
		// Making the selection window the child sends return and left/right input to it until
		// DelChild.
		base.SetChild(this.mSelectWnd);
		this.mSelectWnd.Show(new Action(this.CloseResoWnd), "");
	}

	private void CloseResoWnd()
	{
		// Applies a resolution only when the index falls inside ResoList, so a value of -1 or a
		// stale index leaves the screen unchanged.
		if (this.mSelectWnd.SelectIndex >= 0 && this.mSelectWnd.SelectIndex < this.ResoList.Count)
		{
			Screen.SetResolution(this.ResoList[this.mSelectWnd.SelectIndex].Param[0], this.ResoList[this.mSelectWnd.SelectIndex].Param[1], Screen.fullScreen);
		}
		// The label is refreshed from Screen and the child released whether or not a resolution
		// was chosen.
		this.ResBtn.BtnLabel.text = Screen.width + "x" + Screen.height;
		base.DelChild();
	}

	private void OpenMusic()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, new Action(this._OpenMusic));
	}

	private void _OpenMusic()
	{
		base.SetChild(this.mCustomMusicWnd);
		this.mCustomMusicWnd.Show(new Action(this.CloseMusicWnd));
	}

	private void OnPlayMenuBGM()
	{
		// Ignored while the loader is busy, so a second async load cannot start on top of one in
		// progress.
		if (cGameMgr.Instance.Loader.IsLoad)
		{
			return;
		}
		cGameMgr.Instance.PlayUISelect();
		// Menu tracks are keyed in the sound manager as 5000 plus the track number, e.g. TrackNo
		// 12 gives 5012. The same key is used for lookup, playback and async load.
		MusicTbl musicTbl = this.mMenuSceneMgr.MenuTbl[this.MenuBGMSel.SelIndex];
		BGMPlayer bgmplayer = cGameMgr.Instance.SoundMgr.ChkPlayer(5000 + musicTbl.TrackNo);
		if (bgmplayer != null)
		{
			// If that track is already playing, pressing the button again has no effect.
			if (bgmplayer.IsPlay())
			{
				return;
			}
			if (this.mMenuSceneMgr.MenuBGMPlayer != null)
			{
				this.mMenuSceneMgr.MenuBGMPlayer.Stop(0f);
			}
			this.mMenuSceneMgr.MenuBGMPlayer = cGameMgr.Instance.SoundMgr.PlayBGM(5000 + musicTbl.TrackNo, cGameMgr.Instance.SoundMgr.MenuBGM, true, 100f, -1f, true);
		}
		else
		{
			// When the track is not loaded yet, loading starts in the background and the menu BGM
			// volume is set to 0. AsyncLoadBGMCB finishes the switch.
			this.mMenuSceneMgr.LoadBGMAsync(5000 + musicTbl.TrackNo, musicTbl.FileName, new Action<BGM>(this.AsyncLoadBGMCB));
			this.mMenuSceneMgr.MenuBGMVol(0f);
		}
	}

	/// <summary>
	/// Runs when the async load finishes. It stops the previous loaded track, releases the old menu
	/// BGM and its asset bundle, then plays the new clip and records it as the menu BGM.
	/// </summary>
	public void AsyncLoadBGMCB(BGM bgm)
	{
		if (this.mMenuSceneMgr.old_load_bgm != null)
		{
			cGameMgr.Instance.SoundMgr.StopBGM(this.mMenuSceneMgr.old_load_bgm.index, 0f);
		}
		cGameMgr.Instance.RemoveAB(cGameMgr.Instance.SoundMgr.MenuBGMAB, true);
		cGameMgr.Instance.RemoveBGM(cGameMgr.Instance.SoundMgr.MenuBGM);
		try
		{
			// If PlayBGM throws, the exception is discarded and the lines below run with the
			// AsyncPlayer value from before.
			this.mMenuSceneMgr.AsyncPlayer = cGameMgr.Instance.SoundMgr.PlayBGM(this.mMenuSceneMgr.load_wait_bgm.index, bgm, true, 100f, -1f, true);
		}
		catch
		{
		}
		this.mMenuSceneMgr.MenuBGMPlayer = this.mMenuSceneMgr.AsyncPlayer;
		cGameMgr.Instance.SoundMgr.MenuBGM = bgm;
		// Keeps the new clip's asset bundle, looked up by the clip title, as the menu BGM bundle,
		// so the next switch can release it at the RemoveAB call above.
		cGameMgr.Instance.SoundMgr.MenuBGMAB = cGameMgr.Instance.Loader.GetAssetBundle(bgm.Title);
		cGameMgr.Instance.Loader.OutofAssetList(bgm.Title);
		// The spectrum display is pointed at the new track's loop source and rebuilt so it shows
		// the song now playing.
		this.mSimpleSpectrum.audioSource = this.mMenuSceneMgr.AsyncPlayer.Loop_Player;
		this.mSimpleSpectrum.RebuildSpectrum();
	}

	private void OpenKeyConfig()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, new Action(this._OpenKeyConfig));
	}

	private void _OpenKeyConfig()
	{
		base.SetChild(this.mKeyConfigUI);
		this.mKeyConfigUI.Show(new Action(this.CloseKeyConfig));
	}

	private void CloseKeyConfig()
	{
		// Only releases the child; the key configuration window is expected to close itself before
		// calling this.
		base.DelChild();
	}

	private void OpenVerChk()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, new Action(this._OpenVerChk));
	}

	private void _OpenVerChk()
	{
		cGameMgr.Instance.PlayUIOpen();
		// Opens a fixed web page with the system browser.
		Application.OpenURL("http://www.maker-site.example/");
	}

	private void GetDiskInfo()
	{
		// Activates the URL manager before the download coroutine checks mLoadURLMgr for null.
		cGameMgr.Instance.ActiveURLMgr();
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, new Action(this._GetDiskInfo));
	}

	private void OnOpenDebug()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, new Action(this._OnOpenDebug));
	}

	private void _OnOpenDebug()
	{
		cGameMgr.Instance.PlayUIOpen();
		// Opens the game's persistent data folder in the operating system's file viewer.
		System.Diagnostics.Process.Start(Application.persistentDataPath);
	}

	private void ChkDVD()
	{
		// Refused while the loader is busy, like the menu BGM button.
		if (cGameMgr.Instance.Loader.IsLoad)
		{
			return;
		}
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, new Action(this._ChkDVD));
	}

	/// <summary>
	/// Records 21 train-unlock flags, runs the folder check, then compares each flag again. Any
	/// flag that went from false to true plays the unlock sound, shows its message and refreshes
	/// the train selection.
	/// </summary>
	private void _ChkDVD()
	{
		bool use_train_flg = cGameMgr.Instance.mSaveData.IsUseTrain(13);
		bool use_train_flg2 = cGameMgr.Instance.mSaveData.IsUseTrain(19);
		bool use_train_flg3 = cGameMgr.Instance.mSaveData.IsUseTrain(18);
		bool use_train_flg4 = cGameMgr.Instance.mSaveData.IsUseTrain(24);
		bool use_train_flg5 = cGameMgr.Instance.mSaveData.IsUseTrain(26);
		bool use_train_flg6 = cGameMgr.Instance.mSaveData.IsUseTrain(12);
		bool use_train_flg7 = cGameMgr.Instance.mSaveData.IsUseTrain(28);
		bool use_train_flg8 = cGameMgr.Instance.mSaveData.IsUseTrain(20);
		bool use_train_flg9 = cGameMgr.Instance.mSaveData.IsUseTrain(21);
		bool use_train_flg10 = cGameMgr.Instance.mSaveData.IsUseTrain(22);
		bool use_train_flg11 = cGameMgr.Instance.mSaveData.IsUseTrain(27);
		bool use_train_flg12 = cGameMgr.Instance.mSaveData.IsUseTrain(29);
		bool use_train_flg13 = cGameMgr.Instance.mSaveData.IsUseTrain(25);
		bool use_train_flg14 = cGameMgr.Instance.mSaveData.IsUseTrain(16);
		bool use_train_flg15 = cGameMgr.Instance.mSaveData.IsUseTrain(17);
		bool use_train_flg16 = cGameMgr.Instance.mSaveData.IsUseTrain(11);
		bool use_train_flg17 = cGameMgr.Instance.mSaveData.IsUseTrain(14);
		bool use_train_flg18 = cGameMgr.Instance.mSaveData.IsUseTrain(15);
		bool use_train_flg19 = cGameMgr.Instance.mSaveData.IsUseTrain(23);
		bool use_train_flg20 = cGameMgr.Instance.mSaveData.IsUseTrain(31);
		bool use_train_flg21 = cGameMgr.Instance.mSaveData.IsUseTrain(32);
		// Nothing is compared or announced when OpenGameFolder returns false.
		if (this.mMusicSelWnd.mFileCheker.OpenGameFolder())
		{
			if (use_train_flg == false && cGameMgr.Instance.mSaveData.IsUseTrain(13) == true)
			{
				// Announcements follow the order of these blocks, not the order of the snapshot
				// lines above.
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 13);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg2 == false && cGameMgr.Instance.mSaveData.IsUseTrain(19) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 19);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg3 == false && cGameMgr.Instance.mSaveData.IsUseTrain(18) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 18);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg4 == false && cGameMgr.Instance.mSaveData.IsUseTrain(24) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 24);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg5 == false && cGameMgr.Instance.mSaveData.IsUseTrain(26) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 26);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg6 == false && cGameMgr.Instance.mSaveData.IsUseTrain(12) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 12);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg7 == false && cGameMgr.Instance.mSaveData.IsUseTrain(28) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 28);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg8 == false && cGameMgr.Instance.mSaveData.IsUseTrain(20) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 20);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg9 == false && cGameMgr.Instance.mSaveData.IsUseTrain(21) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 21);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg10 == false && cGameMgr.Instance.mSaveData.IsUseTrain(22) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 22);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg11 == false && cGameMgr.Instance.mSaveData.IsUseTrain(27) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 27);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg12 == false && cGameMgr.Instance.mSaveData.IsUseTrain(29) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 29);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg20 == false && cGameMgr.Instance.mSaveData.IsUseTrain(31) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 31);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg21 == false && cGameMgr.Instance.mSaveData.IsUseTrain(32) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 32);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg13 == false && cGameMgr.Instance.mSaveData.IsUseTrain(25) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 25);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg14 == false && cGameMgr.Instance.mSaveData.IsUseTrain(16) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 16);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg15 == false && cGameMgr.Instance.mSaveData.IsUseTrain(17) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 17);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg16 == false && cGameMgr.Instance.mSaveData.IsUseTrain(11) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 11);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg17 == false && cGameMgr.Instance.mSaveData.IsUseTrain(14) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 14);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg19 == false && cGameMgr.Instance.mSaveData.IsUseTrain(23) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 23);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
			if (use_train_flg18 == false && cGameMgr.Instance.mSaveData.IsUseTrain(15) == true)
			{
				cGameMgr.Instance.PlaySysSE(this.mMusicSelWnd.Hone);
				cGameMgr.Instance.SetMsg(Define.eSysMsgType.GetTrain, 15);
				this.mMenuSceneMgr.mTrainSelect.UpdateUseChara();
			}
		}
	}

	/// <summary>
	/// Time of the last download request, shared by the track database download and the music
	/// download, so one blocks the other for ten seconds.
	/// </summary>
	private float GetDiskInfoTime;

	private void _GetDiskInfo()
	{
		cGameMgr.Instance.PlayUIOpen();
		// Loading starts here, and the result arrives in GetDiskInfoComp or GetFileErr.
		base.StartCoroutine(this.GetDiskInfoBin());
	}

	/// <summary>
	/// All work happens in the first step of the coroutine before yield break, so it behaves as a
	/// plain call run through StartCoroutine.
	/// </summary>
	private IEnumerator GetDiskInfoBin()
	{
		if (cGameMgr.Instance.mLoadURLMgr == null)
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 222));
		}
		else if (this.GetDiskInfoTime >= 0f && Time.realtimeSinceStartup < this.GetDiskInfoTime + 10f)
		{
			// Reached when the previous request was less than ten seconds ago. A request at 100 s
			// blocks calls until 110 s, so a call at 105 s lands here.
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 225));
		}
		else
		{
			// The time is stamped before the request, so a request that later fails still counts
			// toward the ten-second wait.
			this.GetDiskInfoTime = Time.realtimeSinceStartup;
			cGameMgr.Instance.mFade.ShowLoading();
			cGameMgr.Instance.mLoadURLMgr.GetFile("disk_info_ss.bin", new LoadURL.LoadCompCallBack(this.GetDiskInfoComp), new LoadURL.ErrCallBack(this.GetFileErr));
		}
		yield break;
	}

	private void GetDiskInfoComp(WWW www, string file_name)
	{
		// The loading overlays are hidden before any check, so every exit path clears them.
		cGameMgr.Instance.mLoadingBar.Hide();
		cGameMgr.Instance.mFade.HideLoading();
		if (www.error != null)
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 221) + "\n" + www.error);
			return;
		}
		if (www.bytes == null)
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 221));
			return;
		}
		// Saves the downloaded bytes under DataPath with the returned file name, overwriting any
		// earlier copy, before LoadTrackInfo reads it back.
		File.WriteAllBytes(cGameMgr.Instance.DataPath + file_name, www.bytes);
		cGameMgr.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 223);
		// Only a successful reload refreshes the version shown on the database button; on failure
		// the old caption stays.
		if (cGameMgr.Instance.LoadTrackInfo())
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 224));
			this.ChangeMusicDB();
		}
		else
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 204));
		}
	}

	/// <summary>
	/// Error path for both downloads: clears the same overlays as the success handlers and shows
	/// the loader's message as it is.
	/// </summary>
	private void GetFileErr(string str)
	{
		cGameMgr.Instance.mLoadingBar.Hide();
		cGameMgr.Instance.mFade.HideLoading();
		this.mMenuSceneMgr.ShowErrMsg(str);
	}

	/// <summary>
	/// Public entry point for downloading a music file by name. It goes through the same null check
	/// and ten-second throttle as the database download.
	/// </summary>
	public void _GetMusicFile(string file_name)
	{
		base.StartCoroutine(this.MusicDL(file_name));
	}

	private IEnumerator MusicDL(string file_name)
	{
		if (cGameMgr.Instance.mLoadURLMgr == null)
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 222));
		}
		else if (this.GetDiskInfoTime >= 0f && Time.realtimeSinceStartup < this.GetDiskInfoTime + 10f)
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 225));
		}
		else
		{
			this.GetDiskInfoTime = Time.realtimeSinceStartup;
			cGameMgr.Instance.mFade.ShowLoading();
			// The request path adds a "bgm/" prefix to the given name.
			cGameMgr.Instance.mLoadURLMgr.GetFile("bgm/" + file_name, new LoadURL.LoadCompCallBack(this.MusicDLComp), new LoadURL.ErrCallBack(this.GetFileErr));
		}
		yield break;
	}

	private void MusicDLComp(WWW www, string file_name)
	{
		cGameMgr.Instance.mLoadingBar.Hide();
		cGameMgr.Instance.mFade.HideLoading();
		if (www.error != null)
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 221) + "\n" + www.error);
			return;
		}
		if (www.bytes == null)
		{
			this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 221));
			return;
		}
		File.WriteAllBytes(cGameMgr.Instance.DataPath + file_name, www.bytes);
		this.mMenuSceneMgr.ShowErrMsg(cGameMgr.Instance.SearchSysMsgString(2, 223));
		// After saving, the music selection window reloads its track information so the new file
		// can appear.
		this.UpdateMusicWnd();
	}

	private void UpdateMusicWnd()
	{
		this.mMusicSelWnd.UpdateMusicInfo();
	}

	private void CloseMusicWnd()
	{
		base.DelChild();
	}

	/// <summary>
	/// Input goes to an open child window first. Otherwise return triggers the close action given
	/// to Show and always reports the input as handled.
	/// </summary>
	public override bool OnReturn(int pad_index = 0)
	{
		if (this.ChildTree != null)
		{
			return this.ChildTree.OnReturn(pad_index);
		}
		this.CloseBtn.HoverChkPressEvent();
		return true;
	}

	public override bool OnLeft(int pad_index = 0)
	{
		if (this.ChildTree != null)
		{
			return this.ChildTree.OnLeft(pad_index);
		}
		// Moves one tab left with wrap-around: from tab 0, -1 becomes 4.
		int tab = this.SelectTab;
		tab--;
		if (tab < 0)
		{
			tab = 4;
		}
		this.ChangeTab(tab);
		this.KeyChangeTab(tab);
		return true;
	}

	public override bool OnRight(int pad_index = 0)
	{
		if (this.ChildTree != null)
		{
			return this.ChildTree.OnRight(pad_index);
		}
		// Moves one tab right with wrap-around: from tab 4, 5 becomes 0.
		int tab = this.SelectTab;
		tab++;
		if (tab > 4)
		{
			tab = 0;
		}
		this.ChangeTab(tab);
		this.KeyChangeTab(tab);
		return true;
	}

	/// <summary>
	/// Refreshes the tab just shown: tab 1 reloads the graphics selectors, tab 2 the sound
	/// selector, tab 3 the banner once per Show, and tab 4 shows the ranking. Tab 0 needs nothing.
	/// </summary>
	private void KeyChangeTab(int sel_tab)
	{
		if (sel_tab == 1)
		{
			this.SetGraSelTree();
		}
		else if (sel_tab == 2)
		{
			this.SetSoundTree();
		}
		else if (sel_tab == 3)
		{
			if (!this.is_first_other)
			{
				this.is_first_other = true;
				this.BunnerInit();
			}
		}
		else if (sel_tab == 4)
		{
			this.ShowRanking();
		}
	}

	/// <summary>
	/// Entry lists for the five selectors, filled in Create before each UI_TreeSel is created from
	/// them.
	/// </summary>
	public List<SelectEntity> ResoRefList = new List<SelectEntity>();

	public List<SelectEntity> DrawDistanceList = new List<SelectEntity>();

	public List<SelectEntity> MeterList = new List<SelectEntity>();

	public List<SelectEntity> SmokeList = new List<SelectEntity>();

	public List<SelectEntity> MenuBGMList = new List<SelectEntity>();

	/// <summary>
	/// Index of the visible tab, from 0 to 4. It starts at -1 so the first ChangeTab call is never
	/// skipped as a reselect.
	/// </summary>
	private int SelectTab = -1;

	/// <summary>
	/// Screen resolutions cached by OpenReso on first use; CloseResoWnd indexes into it with the
	/// selection window's SelectIndex.
	/// </summary>
	public List<SelectEntity> ResoList = new List<SelectEntity>();

	public UILabel WndLabel;

	public UIScrollView Scroll;

	public BoxCollider2D ScrollBox;

	public UI_TabBtn TabBtn;

	/// <summary>
	/// One root object per tab, indexed by tab number; DisableTab walks all of them.
	/// </summary>
	public List<GameObject> TabTree;

	public UILabel LangLabel;

	public UI_TogleBtn LangBtn;

	public UILabel HuriganaLabel;

	public UI_TogleBtn HuriganaBtn;

	public UILabel ResLabel;

	public UI_OverBtn ResBtn;

	public SelectWnd mSelectWnd;

	public UILabel FullScreenLabel;

	public UI_TogleBtn FullScreenBtn;

	public UILabel FrameRateLabel;

	public UI_TogleBtn FrameRateBtn;

	public UILabel FPSLabel;

	public Transform FPSObject;

	public UILabel HDRLabel;

	public UI_TogleBtn HDRBtn;

	public UILabel RainLabel;

	public UI_TogleBtn RainBtn;

	public UILabel RefLabel;

	public UI_TogleBtn RefBtn;

	public UILabel LiveSplitLabel;

	public UI_TogleBtn LiveSplitBtn;

	public UI_OverBtn PlayMenuBGMBtn;

	public UI_OverBtn MusicBtn;

	public CustomMusicWnd mCustomMusicWnd;

	public MusicSelWnd mMusicSelWnd;

	public MusiumWnd mMusiumWnd;

	public TimeRanking mTimeRanking;

	public MusicDBWnd mMusicDBWnd;

	public UI_OverBtn KeyConfigBtn;

	public KeyConfigUI mKeyConfigUI;

	public UILabel OPTrainLabel;

	public UI_TogleBtn OPTrainBtn;

	public BunnerMgr mBunnerMgr;

	public UI_OverBtn GameChkBtn;

	public UI_OverBtn VerChkBtn;

	public UI_OverBtn DiskInfoChkBtn;

	public UI_OverBtn OpenDebugBtn;

	public UILabel SpecLabel;

	public UI_TreeSel ResoRefSel;

	public UI_TreeSel DrawSel;

	public UI_TreeSel MeterSel;

	public UI_TreeSel SmokeSel;

	public UI_TreeSel MenuBGMSel;

	public UI_OverBtn SaveBtn;

	public UI_OverBtn CloseBtn;

	public UILabel BGMVolLabel;

	public UISlider BGMVol;

	public UI_OverBtn BGMVolBtn;

	public UILabel SEVolLabel;

	public UISlider SEVol;

	public UI_OverBtn SEVolBtn;

	public UILabel RainVolLabel;

	public UISlider RainVol;

	public UI_OverBtn RainVolBtn;

	public UILabel OtherVolLabel;

	public UISlider OtherVol;

	public UI_OverBtn OtherVolBtn;

	public UILabel ClashVolLabel;

	public UISlider ClashVol;

	public UI_OverBtn ClashVolBtn;

	public UILabel TarbinVolLabel;

	public UISlider TarbinVol;

	public UI_OverBtn TarbinVolBtn;

	public UILabel KQVolLabel;

	public UISlider KQVol;

	public UI_OverBtn KQVolBtn;

	public UILabel KQSoundLabel;

	public UI_TogleBtn KQSoundBtn;

	public UILabel TokyoLabel;

	public UI_TogleBtn TokyoBtn;

	public UILabel GNSoundLabel;

	public UI_TogleBtn GNSoundBtn;

	public AudioSource RainAudio;

	public AudioSource TalkAudio;

	/// <summary>
	/// Shared scene manager that holds option_sound_wait, the menu BGM players and the error
	/// message display used throughout this window.
	/// </summary>
	public MenuSceneMgr mMenuSceneMgr;

	public SimpleSpectrum mSimpleSpectrum;
}
