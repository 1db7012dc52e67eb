using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs beside the race.
public class ExtraTests
{
	const string Menu = "wait 400;press Return;wait 300;";
	const string Options = Menu + "press LeftArrow;wait 5;press LeftArrow;wait 5;press Return;wait 60;";
	// story 1, opened by InfoMsgMgr's inspector button, its opening skipped
	const string Story1 = Menu + "set InfoMsgMgr Story eTQ5000;button InfoMsgMgr OpenStory;press Return;wait 60;press LeftArrow;wait 30;press Return;wait 300;"
		+ "press Joystick1Button6;wait 200;";
	const string Goal = "hold Joystick1Button0;wait 7000;release Joystick1Button0;wait 2;click RecordWnd/CloseBtn;";

	// Runs the commands (";" ends a line).
	static string Run(Game g, string c)
	{
		return g.Run(c.Replace(';', '\n'));
	}

	static string[] Vals(string o, string pattern)
	{
		return Regex.Matches(o, pattern).Select(m => m.Groups[1].Value).ToArray();
	}

	// The screen printed at frame f.
	static string Shot(string o, int f)
	{
		string h = "-- screen, frame " + f + " --";
		Assert.Contains(h, o);
		return o.Substring(o.LastIndexOf(h)).Split("-- screen")[1];
	}

	// The shipped download folder (d5/disk_info_ss.bin: version 3, one CD of two tracks; d5/bgm/menu_bgm3)
	static string Served(string name)
	{
		return Path.Combine(DownloadServer.Shipped(), "d5", name);
	}

	[Fact]
	public void DiskInfoDownloadsViaProxy()
	{
		DownloadServer s = DownloadServer.Start(DownloadServer.Shipped(), 0);
		Game g = new Game();
		g.Env["http_proxy"] = "http://127.0.0.1:" + s.Port;
		try
		{
			// a second press within 10 s is refused
			string o = Run(g, Options + "click TabBtnList3;wait 30;click DiskInfoChkBtn;wait 550;screen;press Return;wait 10;click DiskInfoChkBtn;wait 30;screen");
			Assert.Contains("MsgLabel: 曲データを更新しました", Shot(o, 1358));
			Assert.Contains("取得\\nVer:3", Shot(o, 1358));
			Assert.Contains("MsgLabel: 少し待ってからやり直してください", Shot(o, 1400));
			Assert.Equal(File.ReadAllBytes(Served("disk_info_ss.bin")), File.ReadAllBytes(g.File("InGameData/disk_info_ss.bin")));
		}
		finally
		{
			s.Stop();
		}
		// the next start reads the saved file; with the server down the error shows
		string o2 = Run(g, Options + "click TabBtnList3;wait 30;screen;click DiskInfoChkBtn;wait 60;screen");
		Assert.Contains("取得\\nVer:3", Shot(o2, 808));
		Assert.Contains("MsgLabel: ダウンロードできませんでした\\n", Shot(o2, 868));
	}

	[Fact]
	public void MusicDownloadPlaysAsMenuMusic()
	{
		DownloadServer s = DownloadServer.Start(DownloadServer.Shipped(), 0);
		try
		{
			Game g = new Game();
			g.Env["http_proxy"] = "http://127.0.0.1:" + s.Port;
			// a shipped track is owned (its row only beeps); menu_bgm3 downloads, then plays as menu music 4
			string o = Run(g, Options + "click TabBtnList2;wait 30;screen;click menu_bgm0;wait 30;click menu_bgm3;wait 60;screen;press Return;wait 10;"
				+ string.Concat(Enumerable.Repeat("click MenuBGMSel/Right;wait 30;", 3)) + "click PlayMenuBGMBtn;wait 60;"
				+ "field MenuScene(Clone) MenuBGMPlayer.Loop_Player.clip;field MenuScene(Clone) MenuBGMPlayer.Loop_Player.isPlaying;field LoadURLMgr mLoadURL.LoadingFlg");
			Assert.Contains("menu_bgm0/BtnLabel: Morning Platform\n", Shot(o, 808));
			Assert.Contains("menu_bgm3/BtnLabel: Depot Night (未所持)", Shot(o, 808));
			Assert.Contains("MsgLabel: ダウンロードしました", Shot(o, 898));
			Assert.Contains("menu_bgm3/BtnLabel: Depot Night\n", Shot(o, 898));
			Assert.Equal(File.ReadAllBytes(Served("bgm/menu_bgm3")), File.ReadAllBytes(g.File("InGameData/bgm/menu_bgm3")));
			Assert.Equal(new string[] { "menu_bgm3", "True", "False" }, Vals(o, " = (.*)"));
		}
		finally
		{
			s.Stop();
		}
	}

	[Fact]
	public void PrintKeyWritesScreenShot()
	{
		Game g = new Game();
		Run(g, "wait 60;press P;wait 2");
		Assert.Empty(Directory.GetFiles(g.File("ScreenShot")));
		foreach (string key in new string[] { "Print", "SysReq" })
		{
			Run(g, "wait 60;press " + key + ";wait 2");
			string png = Directory.GetFiles(g.File("ScreenShot")).Single();
			Assert.Matches(@"^\d+-\d+-\d+ \d+-\d+-\d+\.png$", Path.GetFileName(png));
			byte[] b = File.ReadAllBytes(png);
			Assert.Equal(new byte[] { 0, 0, 5, 0, 0, 0, 2, 208 }, b.Skip(16).Take(8));
			File.Delete(png);
		}
	}

	[Fact]
	public void QuitFadesThenEndsStart()
	{
		// still fading 30 frames after Return, ended before 60 more
		Game g = new Game();
		string o = Run(g, Menu + "press LeftArrow;wait 5;screen;press Return;wait 30;screen;wait 60;screen");
		Assert.Contains("ModeLabel: 終了", Shot(o, 709));
		Assert.Equal("741", Vals(o, @"frame (\d+) --").Last());
		// Escape opens the end window; No closes it and the menu goes on, Yes quits
		o = Run(g, Menu + "press Escape;wait 10;screen;press RightArrow;wait 5;press Return;wait 30;screen;press Escape;wait 10;press Return;wait 30;screen;wait 60;screen");
		Assert.Contains("IsEndWnd/MsgLabel", Shot(o, 714));
		Assert.DoesNotContain("IsEndWnd", Shot(o, 753));
		Assert.Equal("797", Vals(o, @"frame (\d+) --").Last());
	}

	// A record as cGameMgr.SaveRecord writes it; tamper changes the second copy.
	static void Rec(Game g, string day, int min, float sec, int org, bool tamper = false)
	{
		BinaryWriter w = new BinaryWriter(File.Create(g.File("Record/stage0_" + day + ".rec")));
		w.Write(Encry.s_to_byte("DEN5_BT", 16));
		foreach (byte key in new byte[] { 7, 201 })
		{
			w.Write(key == 7 ? new byte[] { 7, 12, 0, 0, 0, 0, 0, 0 } : new byte[] { 0, 0, 0, 0, 0, 0, 0, key });
			foreach (int v in new int[] { min, (int)(sec * 1000) + (tamper && key == 201 ? 1000 : 0), org })
			{
				w.Write(Encry._Encry(Define.Int2Byte(v), key));
			}
		}
		w.Close();
	}

	[Fact]
	public void RankingTabListsRecords()
	{
		Game g = new Game();
		Assert.Contains("NoDataLabel: 記録がありません", Run(g, Options + "click TabBtnList4;wait 30;screen"));
		Rec(g, "day1", 3, 7.5f, 4);
		Rec(g, "day2", 2, 59.25f, 0);
		Rec(g, "day3", 1, 0f, 29, true);
		string rec = "set MenuScene(Clone) RecName " + g.File("Record/stage0_") + "{0}.rec;button MenuScene(Clone) read_record;";
		string o = Run(g, Options + "click TabBtnList4;wait 30;screen;button MenuScene(Clone) SearchRecord;field MenuScene(Clone) RecordList.Count;"
			+ string.Format(rec, "day1") + string.Format(rec, "day3"));
		Assert.Equal(new string[] { "0/NameLabel: H2000", "0/TimeLabel: 02:59.250", "0/DayLabel: day2 RecVer:1.1", "1/NameLabel: E233", "1/TimeLabel: 03:07.500" },
			Vals(o, "RowTree/(.*)").Where(l => !l.Contains("Index")).Take(5));
		Assert.DoesNotContain("RowTree/2/", o);
		// the inspector's record buttons: every file is found, the tampered one does not read
		Assert.Contains("MenuScene(Clone).RecordList.Count = 3", o);
		Assert.Contains("train:4 min:3 sec:7.5", g.Err);
		Assert.Contains("day3.rec Err!!", g.Err);
	}

	[Fact]
	public void MenuInspectorButtons()
	{
		Game g = new Game();
		// FVT_Mgr: load two cut-ins, show one, clear; a number without data is refused
		string o = Run(g, Menu + "set FVT_Mgr debug_fvt_list 1001,1002;button FVT_Mgr DebugLoadStart;wait 30;field FVT_Mgr FVTList;"
			+ "set FVT_Mgr debug_fvt_no 1001;button FVT_Mgr カットイン;wait 150;screen;button FVT_Mgr 消去;wait 60;screen;"
			+ "set FVT_Mgr debug_fvt_no 999;button FVT_Mgr DebugStart;wait 60;screen");
		Assert.Contains("FVT_Mgr.FVTList = 2: FVT1001, FVT1002", o);
		Assert.Contains("MsgLabel: Morning run on the harbour line.", Shot(o, 882));
		Assert.DoesNotContain("MsgLabel", Shot(o, 942) + Shot(o, 1002));
		Assert.Contains("fvt_data null!! 999", g.Err);

		// ReleaseMgr on a folder without a build: nothing to rename, Output reports the missing executable
		Directory.CreateDirectory(g.File("Release_build"));
		File.WriteAllText(g.File("Release_build/Other.exe"), "");
		Run(g, "wait 5;button ReleaseMgr Rename;button ReleaseMgr Output");
		Assert.Contains("実行ファイルが見つかりません", g.Err);
		Assert.True(File.Exists(g.File("Release_build/Other.exe")));

		// ScriptEngine: the gas turbine shows its model, the effect in front of the script camera fades in
		o = Run(g, Menu + "button ScriptEngine ガスタービン;button ScriptEngine タクミサイル;wait 10;"
			+ "field ScriptEngine mTarbine.gameObject.activeSelf;field ScriptEngine mCamFrontTakmis.gameObject.activeSelf");
		Assert.Equal(new string[] { "True", "True" }, Vals(o, @"activeSelf = (.*)"));
	}

	const string Museum = Menu + "press RightArrow;wait 5;press RightArrow;wait 5;press RightArrow;wait 5;press Return;wait 60;";
	const string Cam = "field SceneCam1P transform.position;field SceneCam1P transform.eulerAngles;";
	const string Drag = "hold Mouse{0};axis MouseX 10;wait 30;release Mouse{0};axis MouseX 0;wait 30;" + Cam;
	const string Zoom = "axis Mouse ScrollWheel 0;wait 30;field CamPosZ transform.localPosition;";

	[Fact]
	public void MuseumTrainCameraAndExit()
	{
		Game g = new Game();
		string o = Run(g, Museum + "click MuseumStageTree/Right;wait 30;click MuseumStageTree/Right;wait 30;screen;press Return;wait 300;"
			+ "field GameMgr mTrainOrg[0].name;field RenderSettings skybox;" + Cam
			+ string.Format(Drag, 1) + string.Format(Drag, 0)
			+ "axis Mouse ScrollWheel 1;wait 10;" + Zoom + "axis Mouse ScrollWheel -1;wait 200;" + Zoom
			+ "click TarbineBtn;wait 1;press Escape;wait 60;field MenuScene(Clone) MusiumMode;wait 200;press Escape;wait 200;"
			+ "field MenuScene(Clone) MusiumMode;field RenderSettings skybox;field RenderSettings fogColor");
		Assert.Contains("MuseumStageTree/LabelA: 夜のホーム", o);
		Assert.Contains("mTrainOrg[0].name = H2000", o);
		// orbit (right drag), along the train (left drag), zoom in and out (to 100 at most)
		Assert.Equal(new string[] { "(-7.9, 0.8, 1028.2)", "(2.1, 158.0, 0.0)", "(19.5, 0.8, 1016.6)", "(2.1, 248.0, 0.0)", "(24.5, 0.8, 988.8)" },
			Vals(o, @"SceneCam1P\.transform\.\w+ = (.*)").Take(5));
		Assert.Equal(new string[] { "12.6", "100.0" }, Vals(o, @"CamPosZ.transform.localPosition = \(0.0, 0.0, (.*)\)"));
		// Escape is ignored while the turbine starts, then restores the menu's sky and fog
		Assert.Equal(new string[] { "SkyMat", "FantasySky_Night1" }, Vals(o, "skybox = (.*)"));
		Assert.Equal(new string[] { "True", "False" }, Vals(o, "MusiumMode = (.*)"));
		Assert.Contains("fogColor = RGBA(0.000, 0.000, 0.000, 1.000)", o);

		// rain with the E233: refused while not in use, shown once InfoMsgMgr's button puts it in use
		o = Run(g, Museum + string.Concat(Enumerable.Repeat("press RightArrow;wait 30;", 4)) + string.Concat(Enumerable.Repeat("click MuseumStageTree/Right;wait 30;", 3))
			+ "press Return;wait 60;field MenuScene(Clone) MusiumMode;set InfoMsgMgr Org E233;button InfoMsgMgr 車両追加;press Return;wait 300;field GameMgr mTrainOrg[0].name;field RenderSettings skybox");
		Assert.Equal(new string[] { "False", "E233", "RainMat" }, Vals(o, " = (.*)"));
	}

	static void WriteList(Game g, string name, params uint[] v)
	{
		File.WriteAllBytes(g.File(name), new uint[] { 1, (uint)v.Length }.Concat(v).SelectMany(BitConverter.GetBytes).ToArray());
	}

	[Fact]
	public void MusicChoiceAndMenuMusicPersist()
	{
		Game g = new Game();
		string open = Options + "click TabBtnList2;wait 30;click MusicBtn;wait 30;screen;";
		string row = "click mCustomMusicWnd/Grid/RowPrefab(Clone);wait 5;";
		string o = Run(g, open + row + row + "screen;click mCustomMusicWnd/CloseBtn;wait 30;click MenuBGMSel/Right;wait 30;click PlayMenuBGMBtn;wait 60;"
			+ "field GameMgr SoundMgr.MenuBGM.Title;field MenuScene(Clone) MenuBGMPlayer.Loop_Player.clip;field MenuScene(Clone) MenuBGMPlayer.Loop_Player.isPlaying");
		Assert.Equal(14, Vals(o, "BtnLabel: (.*) : 標準").Distinct().Count());
		Assert.Contains("BtnLabel: Twin Tracks : トラック 2", o);
		Assert.Equal(new string[] { "menu_bgm1", "menu_bgm1", "True" }, Vals(o, "(?:Title|clip|isPlaying) = (.*)"));
		Assert.Equal(2u, BitConverter.ToUInt32(File.ReadAllBytes(g.File("MusicList.dat")), 8));

		// the next start keeps the choice (CD unlocks need the disc: the check stays in force here)
		Assert.Contains("Twin Tracks : トラック 2", Run(g, open));

		// a list of the wrong length is put back to the defaults
		WriteList(g, "MusicList.dat", 2, 10000, 10000);
		Run(g, "wait 60");
		Assert.Contains("SaveMusicList Err 3", g.Err);
		Assert.Equal(10000u, BitConverter.ToUInt32(File.ReadAllBytes(g.File("MusicList.dat")), 8));
	}

	[Fact]
	public void LiveSplitCountsBetweenFlags()
	{
		Game g = new Game();
		const string split = "field GameMgr mLiveSplit.mSplitter[0];";
		// on, off (the timers go), on and saved in the options; a free run to the goal and back
		string o = Run(g, Options + "click TabBtnList3;wait 30;click LiveSplitBtn;wait 30;field GameMgr mLiveSplit.mSplitter.Length;"
			+ "click LiveSplitBtn;wait 30;field GameMgr mLiveSplit;click LiveSplitBtn;wait 30;click SaveBtn;wait 30;press Escape;wait 60;"
			+ "press LeftArrow;wait 5;press LeftArrow;wait 5;press Return;wait 60;press Return;wait 300;" + split
			+ "hold Joystick1Button0;wait 600;" + split + "wait 6400;" + split + "wait 60;" + split
			+ "release Joystick1Button0;wait 2;click RecordWnd/CloseBtn;wait 600;" + split);
		Assert.Contains("Length = 7", o);
		Assert.Contains("mLiveSplit = null", o);
		string[] v = Vals(o, @"mSplitter\[0\] = \{(.*)\}");
		// flags before the start, racing, at the goal (battle time stops, story time goes on), in the menu
		Assert.Equal(new string[] { "0000", "1100", "1110", "1110", "1111" }, v.Select(x => string.Concat(Vals(x, @"(?:Start|End)=(\d)"))));
		Assert.Matches(@"GameFrame=7.73\d*, RealTime=7.73\d*, BtlFrame=6.71", v[1]);
		Assert.Equal(v[2].Substring(v[2].IndexOf("BtlFrame")), v[3].Substring(v[3].IndexOf("BtlFrame")));
		Assert.NotEqual(v[2], v[3]);

		// a battle (mode 1), the option loaded: the slot starts afresh; battle time stops at the battle's end, story time at the menu
		o = Run(g, Menu + "press RightArrow;wait 5;press Return;wait 60;press Return;wait 300;press Return;wait 30;press Keypad5;wait 30;press Joystick2Button0;wait 30;"
			+ string.Concat(Enumerable.Repeat("press Keypad4;wait 20;", 4)) + "press Joystick2Button0;wait 600;" + split + "hold Joystick1Button0;hold Joystick2Button0;wait 7200;"
			+ split + "wait 60;" + split + "release Joystick1Button0;release Joystick2Button0;wait 400;press Joystick1Button0;wait 400;" + split);
		v = Vals(o, @"mSplitter\[0\] = \{(.*)\}");
		Assert.Equal(new string[] { "1100", "1110", "1110", "1111" }, v.Select(x => string.Concat(Vals(x, @"(?:Start|End)=(\d)"))));
		Assert.Matches(@"GameFrame=7.7\d*, RealTime=7.7\d*, BtlFrame=6.7", v[0]);
		Assert.Equal(v[1].Substring(v[1].IndexOf("BtlFrame")), v[2].Substring(v[2].IndexOf("BtlFrame")));
		Assert.NotEqual(v[1], v[2]);
	}

	[Fact]
	public void EndingRollsStaff()
	{
		Game g = new Game();
		string pos = "field ED StaffTree.transform.localPosition;";
		string o = Run(g, Story1 + Goal + "wait 180;screen;" + pos + "hold Joystick1Button1;wait 60;" + pos
			+ "release Joystick1Button1;hold Joystick1Button0;wait 60;" + pos + "wait 1500;release Joystick1Button0;wait 300;screen");
		Assert.Contains("StaffTree/StaffLabel: STAFF", o);
		Assert.Contains("ED/mLogo/LogoLabel: LOGO", o);
		// 108 a second, Breake changes nothing, Speed gives 540
		float[] y = Vals(o, @"StaffTree.transform.localPosition = \(0.0, (-?[\d.]+), 0.0\)").Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		Assert.Equal(108f, y[1] - y[0], 1);
		Assert.Equal(540f, y[2] - y[1], 1);
		string last = o.Substring(o.LastIndexOf("-- screen"));
		Assert.Contains("ModeLabel: ストーリー", last);
		Assert.DoesNotContain("STAFF", last);
	}

	[Fact]
	public void RaceInspectorButtons()
	{
		Game g = new Game();
		string o = Run(g, (Story1 + "set T Rail 2;set T len 100;button T 移動;wait 1;field T mTrack.FrontWheel.transform.position;"
			+ "button T 反転;field T Dir;button T 距離測定;field T Len;set T rail_len 10;button T 線路距離測定;field T RailStartT.position;field T RailEndT.position;"
			+ "set T Rail 99;button T 移動;button Deki_Mdl(Clone) フタ開き;wait 60;field Deki_Mdl(Clone) Huta.localRotation.eulerAngles;"
			+ "button BackTail 点灯;wait 60;field BackTail mVolLight.transform.localScale;button BackTail 消灯;wait 60;field BackTail mVolLight.transform.localScale;"
			+ "button mRankUI SetRenderque;field mRankUI que").Replace(" T ", " Track(Clone)0 "));
		// a bogie to rail 2 +100, flipped, 3 apart straight and 10 along the rail; rail 99 is refused
		Assert.Equal(new string[] { "(0.9, 0.0, 2100.0)", "-1", "3.0000646", "(0.9, 0.0, 2100.0)", "(1.1, 0.0, 2110.0)" }, Vals(o, @"Track\(Clone\)0\.\S+ = (.*)"));
		Assert.Contains("RailPos Err!!", g.Err);
		Assert.Contains("Huta.localRotation.eulerAngles = (60.0, 180.0, 180.0)", o);
		Assert.Equal(new string[] { "(1.0, 1.0, 1.0)", "(0.0, 0.0, 0.0)" }, Vals(o, @"BackTail.mVolLight.transform.localScale = (.*)"));
		Assert.Contains("mRankUI.que = 3038", o);

		// a battle's win banner: cleared, then shown
		o = Run(g, Menu + "press RightArrow;wait 5;press Return;wait 60;press Return;wait 300;press Return;wait 30;press Keypad5;wait 30;press Joystick2Button0;wait 30;"
			+ string.Concat(Enumerable.Repeat("press Keypad4;wait 20;", 4)) + "press Joystick2Button0;wait 600;"
			+ "button WinUI 初期化;field WinUI Font1.alpha;button WinUI 表示;wait 120;field WinUI Font1.alpha");
		Assert.Equal(new string[] { "0", "1" }, Vals(o, @"WinUI.Font1.alpha = (.*)"));
	}
}
