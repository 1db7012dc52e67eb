using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs beside the race: museum, staff roll, records, screenshot, downloads, music, LiveSplit, quit, inspector buttons.
public class ExtraTests
{
	const string Menu = "wait 400\npress Return\nwait 300\n";
	const string Options = Menu + "press LeftArrow\nwait 5\npress LeftArrow\nwait 5\npress Return\nwait 60\n";
	// story 1 opened by InfoMsgMgr's inspector button, its opening skipped
	const string Story1 = Menu + "set InfoMsgMgr Story eTQ5000\nbutton InfoMsgMgr OpenStory\npress Return\nwait 60\npress LeftArrow\nwait 30\npress Return\nwait 300\n"
		+ "press Joystick1Button6\nwait 200\n";
	const string Goal = "hold Joystick1Button0\nwait 7000\nrelease Joystick1Button0\nwait 2\nclick RecordWnd/CloseBtn\n";

	static string[] Vals(string o, string pattern)
	{
		return Regex.Matches(o, pattern).Select(m => m.Groups[1].Value).ToArray();
	}

	// The screen printed at frame f.
	static string Shot(string o, int f)
	{
		int i = o.LastIndexOf("-- screen, frame " + f + " --");
		Assert.True(i >= 0, "no screen at frame " + f);
		int e = o.IndexOf("-- screen", i + 10);
		return e < 0 ? o.Substring(i) : o.Substring(i, e - i);
	}

	// disk_info_ss.bin: version, one CD of two tracks (100, 200; total 300), no download data
	static byte[] DiskInfo(char ver)
	{
		return new byte[] { (byte)ver, 1, 0, 2, 100, 0, 200, 0, 44, 1, 0, 0 };
	}

	[Fact]
	public void DiskInfoDownloadsThroughProxySavesAndShowsVersion()
	{
		string srv = Path.Combine(Path.GetTempPath(), "dl-" + System.Guid.NewGuid().ToString("N"));
		string bin = Path.Combine(srv, "d5", "disk_info_ss.bin");
		Directory.CreateDirectory(Path.GetDirectoryName(bin));
		File.WriteAllBytes(bin, DiskInfo((char)3));
		DownloadServer s = DownloadServer.Start(srv, 0);
		try
		{
			Game g = new Game();
			g.Env["http_proxy"] = "http://127.0.0.1:" + s.Port;
			// a second press within 10 s is refused
			string o = g.Run(Options + "click TabBtnList3\nwait 30\nclick DiskInfoChkBtn\nwait 300\nscreen\npress Return\nwait 10\nclick DiskInfoChkBtn\nwait 30\nscreen");
			Assert.Contains("ErrMsgWnd/MsgLabel: 曲データを更新しました", Shot(o, 1108));
			Assert.Contains("DiskInfoChkBtn/BtnLabel: 曲データ取得\\nVer:3", Shot(o, 1108));
			Assert.Contains("ErrMsgWnd/MsgLabel: 少し待ってからやり直してください", Shot(o, 1150));
			Assert.Equal(DiskInfo((char)3), File.ReadAllBytes(g.File("InGameData/disk_info_ss.bin")));
			// the next start reads the saved file; a newer one on the server replaces it
			File.WriteAllBytes(bin, DiskInfo((char)4));
			o = g.Run(Options + "click TabBtnList3\nwait 30\nscreen\nwait 600\nclick DiskInfoChkBtn\nwait 600\nscreen");
			Assert.Contains("DiskInfoChkBtn/BtnLabel: 曲データ取得\\nVer:3", Shot(o, 808));
			Assert.Contains("DiskInfoChkBtn/BtnLabel: 曲データ取得\\nVer:4", Shot(o, 2008));
			Assert.Equal(DiskInfo((char)4), File.ReadAllBytes(g.File("InGameData/disk_info_ss.bin")));
		}
		finally
		{
			s.Stop();
		}
	}

	[Fact]
	public void PrintOrSysReqWritesScreenSizedPngOtherKeysDoNot()
	{
		Game g = new Game();
		g.Run("wait 60\npress P\nwait 2");
		Assert.Empty(Directory.GetFiles(g.File("ScreenShot")));
		foreach (string key in new string[] { "Print", "SysReq" })
		{
			g.Run("wait 60\npress " + key + "\nwait 2");
			string png = Directory.GetFiles(g.File("ScreenShot")).Single();
			Assert.Matches(@"^\d+-\d+-\d+ \d+-\d+-\d+\.png$", Path.GetFileName(png));
			byte[] b = File.ReadAllBytes(png);
			Assert.Equal(new byte[] { 0, 0, 5, 0, 0, 0, 2, 208 }, b.Skip(16).Take(8));
			File.Delete(png);
		}
	}

	[Fact]
	public void QuitModeAndEndWindowFadeThenEndTheStart()
	{
		// the screen 30 frames after Return shows (fading), the one 60 later never comes
		Game g = new Game();
		string o = g.Run(Menu + "press LeftArrow\nwait 5\nscreen\npress Return\nwait 30\nscreen\nwait 60\nscreen");
		Assert.Contains("mMenuMode/ModeLabel: 終了", Shot(o, 709));
		Assert.Equal("741", Vals(o, @"frame (\d+) --").Last());
		// Escape opens the end window; No closes it and the menu goes on, Yes quits
		o = g.Run(Menu + "press Escape\nwait 10\nscreen\npress RightArrow\nwait 5\npress Return\nwait 30\nscreen\npress Escape\nwait 10\npress Return\nwait 30\nscreen\nwait 60\nscreen");
		Assert.Contains("IsEndWnd/MsgLabel: ゲームを終了しますか？", Shot(o, 714));
		Assert.DoesNotContain("IsEndWnd", Shot(o, 753));
		Assert.Equal("797", Vals(o, @"frame (\d+) --").Last());
	}

	// A record as TrainUI.ShowRecord saves it (cGameMgr.SaveRecord's layout, the game's Encry); the second copy can be tampered.
	static void Rec(Game g, string date, int min, float sec, Define.eOrg org, bool tamper = false)
	{
		BinaryWriter w = new BinaryWriter(File.Create(g.File("Record/stage0_" + date + ".rec")));
		w.Write(Encry.s_to_byte("DEN5_BT", 16));
		foreach (byte key in new byte[] { 7, 201 })
		{
			w.Write(key == 7 ? new byte[] { 7, 12, 0, 0, 0, 0, 0, 0 } : new byte[] { 0, 0, 0, 0, 0, 0, 0, key });
			foreach (int v in new int[] { min, (int)(sec * 1000) + (tamper && key == 201 ? 1000 : 0), (int)org })
			{
				w.Write(Encry._Encry(Define.Int2Byte(v), key));
			}
		}
		w.Close();
	}

	[Fact]
	public void RankingTabListsRecordsByTimeAndRejectsTamperedFile()
	{
		Game g = new Game();
		Assert.Contains("mTimeRanking/NoDataLabel: 記録がありません", g.Run(Options + "click TabBtnList4\nwait 30\nscreen"));
		Rec(g, "12-14-2026 07-05-02", 3, 7.5f, Define.eOrg.E233);
		Rec(g, "12-13-2026 22-10-00", 2, 59.25f, Define.eOrg.H2000);
		Rec(g, "12-12-2026 10-00-00", 1, 0f, Define.eOrg.Deki, true);
		string rec = "set MenuScene(Clone) RecName " + g.File("Record/stage0_") + "{0}.rec\nbutton MenuScene(Clone) レコード読み込み\n";
		string o = g.Run(Options + "click TabBtnList4\nwait 30\nscreen\nbutton MenuScene(Clone) SearchRecord\nfield MenuScene(Clone) RecordList.Count\n"
			+ string.Format(rec, "12-14-2026 07-05-02") + string.Format(rec, "12-12-2026 10-00-00"));
		Assert.Contains("RowTree/0/NameLabel: H2000\n", o);
		Assert.Contains("RowTree/0/TimeLabel: 02:59.250\n", o);
		Assert.Contains("RowTree/0/DayLabel: 12-13-2026 22-10-00 RecVer:1.1\n", o);
		Assert.Contains("RowTree/1/NameLabel: E233\n", o);
		Assert.Contains("RowTree/1/TimeLabel: 03:07.500\n", o);
		Assert.DoesNotContain("RowTree/2/", o);
		Assert.DoesNotContain("NoDataLabel", o);
		// the inspector's record buttons: every file is found, the tampered one does not read
		Assert.Contains("MenuScene(Clone).RecordList.Count = 3", o);
		Assert.Contains("train:4 min:3 sec:7.5", g.Err);
		Assert.Contains("12-12-2026 10-00-00.rec Err!!", g.Err);
	}

	[Fact]
	public void InspectorButtonsOpenStoryCutInFvtAndReportMissingBuild()
	{
		Game g = new Game();
		string book1 = "press Return\nwait 60\npress LeftArrow\nwait 30\npress Return\nwait 300\nscreen\n";
		Assert.DoesNotContain("Rain is coming in over the valley.", g.Run(Menu + book1));
		Assert.Contains("MsgLabel: Rain is coming in over the valley.", g.Run(Menu + "set InfoMsgMgr Story eTQ5000\nbutton InfoMsgMgr ストーリーオープン\n" + book1));

		// FVT_Mgr: load two cut-ins, show one, clear; a number without data is refused
		string o = g.Run(Menu + "set FVT_Mgr debug_fvt_list 1001,1002\nbutton FVT_Mgr DebugLoadStart\nwait 30\nfield FVT_Mgr FVTList\n"
			+ "set FVT_Mgr debug_fvt_no 1001\nbutton FVT_Mgr カットイン\nwait 150\nscreen\nbutton FVT_Mgr 消去\nwait 60\nscreen\n"
			+ "set FVT_Mgr debug_fvt_no 999\nbutton FVT_Mgr DebugStart\nwait 60\nscreen");
		Assert.Contains("FVT_Mgr.FVTList = 2: FVT1001, FVT1002", o);
		Assert.Contains("MsgWnd(Clone)/WndTree/MsgLabel: Morning run on the harbour line. Keep to the timetable.", Shot(o, 882));
		Assert.DoesNotContain("MsgLabel", Shot(o, 942) + Shot(o, 1002));
		Assert.Contains("fvt_data null!! 999", g.Err);

		// ReleaseMgr on a folder without a build: nothing to rename, Output reports the missing executable
		Directory.CreateDirectory(g.File("Release_build"));
		File.WriteAllText(g.File("Release_build/Other.exe"), "");
		g.Run("wait 5\nbutton ReleaseMgr Rename\nbutton ReleaseMgr Output");
		Assert.Contains("実行ファイルが見つかりません", g.Err);
		Assert.True(File.Exists(g.File("Release_build/Other.exe")));
		Assert.False(Directory.Exists(g.File("Release_all")));
	}

	const string Museum = Menu + "press RightArrow\nwait 5\npress RightArrow\nwait 5\npress RightArrow\nwait 5\npress Return\nwait 60\n";
	const string Cam = "field GameMgr mSceneMgr.SceneCam1P.transform.position\nfield GameMgr mSceneMgr.SceneCam1P.transform.eulerAngles\n";
	const string Zoom = "axis Mouse ScrollWheel 0\nwait 30\nfield MenuScene(Clone) mMusiumCamera.mMusiumCamera.CamPosZ.transform.localPosition\n";

	[Fact]
	public void MuseumShowsTrainOnStageMovesCameraAndRestoresMenuLook()
	{
		Game g = new Game();
		string o = g.Run(Museum + "click MuseumStageTree/Right\nwait 30\nclick MuseumStageTree/Right\nwait 30\nscreen\npress Return\nwait 300\nscreen\n"
			+ "field GameMgr mTrainOrg[0].name\nfield RenderSettings skybox\n" + Cam
			+ "hold Mouse1\naxis MouseX 10\nwait 30\nrelease Mouse1\naxis MouseX 0\nwait 30\n" + Cam
			+ "hold Mouse0\naxis MouseX 10\nwait 30\nrelease Mouse0\naxis MouseX 0\nwait 30\n" + Cam
			+ "axis Mouse ScrollWheel 1\nwait 10\n" + Zoom + "axis Mouse ScrollWheel -1\nwait 200\n" + Zoom
			+ "click TarbineBtn\nwait 1\npress Escape\nwait 60\nfield MenuScene(Clone) MusiumMode\nwait 200\npress Escape\nwait 200\n"
			+ "field MenuScene(Clone) MusiumMode\nfield RenderSettings skybox\nfield RenderSettings fogColor");
		Assert.Contains("MuseumStageTree/LabelA: 夜のホーム", o);
		Assert.Contains("mMusiumWnd/BackBtn/BtnLabel: 戻る", o);
		Assert.Contains("GameMgr.mTrainOrg[0].name = H2000", o);
		// orbit (right drag), along the train (left drag), wheel in, and out only as far as 100
		Assert.Equal(new string[] { "(-7.9, 0.8, 1028.2)", "(2.1, 158.0, 0.0)", "(19.5, 0.8, 1016.6)", "(2.1, 248.0, 0.0)", "(24.5, 0.8, 988.8)" },
			Vals(o, @"SceneCam1P\.transform\.\w+ = (.*)").Take(5));
		Assert.Equal(new string[] { "12.6", "100.0" }, Vals(o, @"CamPosZ.transform.localPosition = \(0.0, 0.0, (.*)\)"));
		// Escape is ignored while the turbine starts, then leaves with the menu's sky and fog
		Assert.Equal(new string[] { "SkyMat", "FantasySky_Night1" }, Vals(o, "skybox = (.*)"));
		Assert.Equal(new string[] { "True", "False" }, Vals(o, "MusiumMode = (.*)"));
		Assert.Contains("RenderSettings.fogColor = RGBA(0.000, 0.000, 0.000, 1.000)", o);

		// the rainy stage with the E233 (four to the right): refused while the train is not in use, shown once
		// InfoMsgMgr's inspector button puts it in use
		o = g.Run(Museum + string.Concat(Enumerable.Repeat("press RightArrow\nwait 30\n", 4)) + string.Concat(Enumerable.Repeat("click MuseumStageTree/Right\nwait 30\n", 3))
			+ "press Return\nwait 60\nfield MenuScene(Clone) MusiumMode\nset InfoMsgMgr Org E233\nbutton InfoMsgMgr 車両追加\npress Return\nwait 300\nfield GameMgr mTrainOrg[0].name\nfield RenderSettings skybox");
		Assert.Contains("MenuScene(Clone).MusiumMode = False", o);
		Assert.Contains("GameMgr.mTrainOrg[0].name = E233", o);
		Assert.Contains("RenderSettings.skybox = RainMat", o);
	}

	static void WriteList(Game g, string name, params uint[] v)
	{
		File.WriteAllBytes(g.File(name), new uint[] { 1, (uint)v.Length }.Concat(v).SelectMany(System.BitConverter.GetBytes).ToArray());
	}

	[Fact]
	public void MusicChoicesAndCdUnlocksPersistAndMenuMusicSwitches()
	{
		Game g = new Game();
		string open = Options + "click TabBtnList2\nwait 30\nclick MusicBtn\nwait 30\nscreen\n";
		string row = "click mCustomMusicWnd/Grid/RowPrefab(Clone)\nwait 5\n";
		string used = g.Run(Menu + "field GameMgr mSaveData.UseTrainFlg.mFlg").Split('\n').Single(l => l.Contains("UseTrainFlg"));
		string o = g.Run(open + row + row + "screen\nclick mCustomMusicWnd/CloseBtn\nwait 30\nclick MenuBGMSel/Right\nwait 30\nclick PlayMenuBGMBtn\nwait 60\n"
			+ "field GameMgr SoundMgr.MenuBGM.Title\nfield MenuScene(Clone) MenuBGMPlayer.Loop_Player.clip\nfield MenuScene(Clone) MenuBGMPlayer.Loop_Player.isPlaying");
		Assert.Contains("mCustomMusicWnd/Grid/RowPrefab(Clone)/BtnLabel: Twin Tracks : 標準", o);
		Assert.Contains("mCustomMusicWnd/Grid/RowPrefab(Clone)/BtnLabel: TQ8500Last 2 : 標準", o);
		Assert.Contains("mCustomMusicWnd/Grid/RowPrefab(Clone)/BtnLabel: Twin Tracks : トラック 2", o);
		Assert.Contains("GameMgr.SoundMgr.MenuBGM.Title = menu_bgm1", o);
		Assert.Contains("MenuBGMPlayer.Loop_Player.clip = menu_bgm1", o);
		Assert.Contains("MenuBGMPlayer.Loop_Player.isPlaying = True", o);
		byte[] music = File.ReadAllBytes(g.File("MusicList.dat"));
		Assert.Equal(64, music.Length);
		Assert.Equal(2u, System.BitConverter.ToUInt32(music, 8));

		// the next start keeps the choice and reads the unlocked CD 55 (JR2000, H7001, Pano in use)
		WriteList(g, "OpenCDList.dat", 55);
		o = g.Run(open + "field GameMgr OpenCDList\nfield GameMgr mSaveData.UseTrainFlg.mFlg");
		Assert.Contains("Twin Tracks : トラック 2", o);
		Assert.Contains("GameMgr.OpenCDList = 1: 55", o);
		Assert.DoesNotContain(used, o);

		// a list of the wrong length is put back to the defaults
		WriteList(g, "MusicList.dat", 2, 10000, 10000);
		g.Run("wait 60");
		Assert.Contains("SaveMusicList Err 3", g.Err);
		Assert.Equal(10000u, System.BitConverter.ToUInt32(File.ReadAllBytes(g.File("MusicList.dat")), 8));
	}

	[Fact]
	public void LiveSplitSlotCountsStoryAndBattleTimeBetweenFlags()
	{
		Game g = new Game();
		const string split = "field GameMgr mLiveSplit.mSplitter[0]\n";
		// toggled on, off (the timers go) and on again in the options, then a free run to the goal and back to the menu
		string o = g.Run(Options + "click TabBtnList3\nwait 30\nclick LiveSplitBtn\nwait 30\nfield GameMgr mLiveSplit.mSplitter.Length\n"
			+ "click LiveSplitBtn\nwait 30\nfield GameMgr mLiveSplit\nclick LiveSplitBtn\nwait 30\npress Escape\nwait 60\n"
			+ "press LeftArrow\nwait 5\npress LeftArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\n" + split
			+ "hold Joystick1Button0\nwait 600\n" + split + "wait 6400\n" + split + "wait 60\n" + split
			+ "release Joystick1Button0\nwait 2\nclick RecordWnd/CloseBtn\nwait 600\n" + split + "wait 60\n" + split);
		Assert.Contains("GameMgr.mLiveSplit.mSplitter.Length = 7", o);
		Assert.Contains("GameMgr.mLiveSplit = null", o);
		string[] v = Vals(o, @"mSplitter\[0\] = \{(.*)\}");
		Assert.StartsWith("StoryStart=0, BtlStart=0, BtlEnd=0, StoryEnd=0, GameFrame=0,", v[0]);
		Assert.StartsWith("StoryStart=1, BtlStart=1, BtlEnd=0, StoryEnd=0, GameFrame=7.7", v[1]);
		Assert.Contains("BtlFrame=6.71", v[1]);
		// at the goal the battle time stops while the story time goes on until the menu
		Assert.StartsWith("StoryStart=1, BtlStart=1, BtlEnd=1, StoryEnd=0", v[2]);
		Assert.Equal(v[2].Substring(v[2].IndexOf("BtlFrame")), v[3].Substring(v[3].IndexOf("BtlFrame")));
		Assert.NotEqual(v[2], v[3]);
		Assert.StartsWith("StoryStart=1, BtlStart=1, BtlEnd=1, StoryEnd=1", v[4]);
		Assert.Equal(v[4], v[5]);
	}

	[Fact]
	public void EndingScriptRollsStaffFasterOnSpeedThenReturnsToMenu()
	{
		Game g = new Game();
		string pos = "field ED StaffTree.transform.localPosition\n";
		string o = g.Run(Story1 + Goal + "wait 180\nscreen\n" + pos + "hold Joystick1Button1\nwait 60\n" + pos
			+ "release Joystick1Button1\nhold Joystick1Button0\nwait 60\n" + pos + "wait 1500\nrelease Joystick1Button0\nwait 300\nscreen");
		Assert.Contains("StaffTree/StaffLabel: STAFF", o);
		Assert.Contains("TitleTree/ED/mLogo/LogoLabel: LOGO", o);
		// 108 a second, Breake changes nothing, Speed gives 540
		float[] y = Vals(o, @"StaffTree.transform.localPosition = \(0.0, (-?[\d.]+), 0.0\)").Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		Assert.Equal(108f, y[1] - y[0], 1);
		Assert.Equal(540f, y[2] - y[1], 1);
		string last = o.Substring(o.LastIndexOf("-- screen"));
		Assert.Contains("MenuScene(Clone)/mMenuMode/ModeLabel: ストーリー", last);
		Assert.DoesNotContain("STAFF", last);
	}

	[Fact]
	public void RaceButtonsMoveBogieMeasureOpenDekiLightTailRankAndWin()
	{
		Game g = new Game();
		string o = g.Run((Story1 + "set T Rail 2\nset T len 100\nbutton T 移動\nwait 1\nfield T mTrack.FrontWheel.transform.position\n"
			+ "button T 反転\nfield T Dir\nbutton T 距離測定\nfield T Len\nset T rail_len 10\nbutton T 線路距離測定\nfield T RailStartT.position\nfield T RailEndT.position\n"
			+ "set T Rail 99\nbutton T 移動\nbutton Deki_Mdl(Clone) フタ開き\nwait 60\nfield Deki_Mdl(Clone) Huta.localRotation.eulerAngles\n"
			+ "button BackTail 点灯\nwait 60\nfield BackTail mVolLight.transform.localScale\nbutton BackTail 消灯\nwait 60\nfield BackTail mVolLight.transform.localScale\n"
			+ "button mRankUI SetRenderque\nfield mRankUI que").Replace(" T ", " Track(Clone)0 "));
		// the bogie stands 100 along rail 2, flips, and measures 3 straight and 10 along the rail; rail 99 is refused
		Assert.Contains("mTrack.FrontWheel.transform.position = (0.9, 0.0, 2100.0)", o);
		Assert.Contains("Dir = -1", o);
		Assert.Contains("Len = 3.0", o);
		Assert.Contains("RailStartT.position = (0.9, 0.0, 2100.0)", o);
		Assert.Contains("RailEndT.position = (1.1, 0.0, 2110.0)", o);
		Assert.Contains("RailPos Err!!", g.Err);
		Assert.Contains("Huta.localRotation.eulerAngles = (60.0, 180.0, 180.0)", o);
		Assert.Equal(new string[] { "(1.0, 1.0, 1.0)", "(0.0, 0.0, 0.0)" }, Vals(o, @"BackTail.mVolLight.transform.localScale = (.*)"));
		Assert.Contains("mRankUI.que = 3038", o);

		// the win banner of a battle: cleared, then shown
		o = g.Run(Menu + "press RightArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\npress Return\nwait 30\npress Keypad5\nwait 30\npress Joystick2Button0\nwait 30\n"
			+ "press Keypad4\nwait 20\npress Keypad4\nwait 20\npress Keypad4\nwait 20\npress Keypad4\nwait 20\npress Joystick2Button0\nwait 600\n"
			+ "button WinUI 初期化\nfield WinUI Font1.alpha\nbutton WinUI 表示\nwait 120\nfield WinUI Font1.alpha");
		Assert.Equal(new string[] { "0", "1" }, Vals(o, @"WinUI.Font1.alpha = (.*)"));
	}
}
