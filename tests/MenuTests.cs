using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Jobs from the main menu: mode select, options, key config, toasts.
public class MenuTests
{
	const string Menu = "wait 400\npress Return\nwait 300\n";
	const string Options = "press LeftArrow\nwait 30\npress LeftArrow\nwait 30\npress Return\nwait 60\n";
	const string KeyConfig = Options + "click KeyConfigBtn\nwait 30\n";

	// The successive different values of the lines "...NAME: value" in the output.
	static List<string> Seq(string output, string name)
	{
		List<string> seq = new List<string>();
		foreach (string line in output.Split('\n'))
		{
			int i = line.IndexOf(name + ": ");
			if (i >= 0 && (i == 0 || line[i - 1] == '/'))
			{
				string v = line.Substring(i + name.Length + 2);
				if (seq.Count == 0 || seq[seq.Count - 1] != v)
				{
					seq.Add(v);
				}
			}
		}
		return seq;
	}

	static int Int(Game g, string file, int at)
	{
		return BitConverter.ToInt32(File.ReadAllBytes(g.File(file)), at);
	}

	[Fact]
	public void ModeSelectFollowsArrowsAndPadAndGoesBack()
	{
		Game g = new Game();
		string s = g.Run(Menu + "press RightArrow\nwait 30\npress DownArrow\nwait 30\npress UpArrow\nwait 30\npress LeftArrow\nwait 30\n"
			+ "press Return\nwait 60\npress Escape\nwait 60\npad 0 A\nwait 60\npad 0 B\nwait 60\npad 0 B\nwait 60\nscreen\nclick IsEndWnd/NoBtn\nwait 30\nscreen");
		Assert.Equal(new[] { "ストーリー", "バトル", "フリーラン", "バトル", "ストーリー" }, Seq(s, "mMenuMode/ModeLabel"));
		// the hint bar: mode select, story's stage select, back, again by pad A / B
		Assert.Equal(new[] { "モード選択", "ステージ選択", "モード選択", "ステージ選択", "モード選択" }, Seq(s, "TextList0/Label"));
		Assert.Contains("MsgWnd(Clone)/WndTree/MsgLabel: E233のステージ", s);
		// B at the top asks to quit; No closes the question
		Assert.Equal(new[] { "ゲームを終了しますか？" }, Seq(s, "IsEndWnd/MsgLabel"));
		// picking a mode writes the mode's own name to its LED line
		Assert.Equal(new[] { "ストーリー" }, Seq(s, "mLED/LEDLabel0"));
		Assert.DoesNotContain("IsEndWnd/MsgLabel", s.Substring(s.LastIndexOf("-- screen")));
		Assert.DoesNotContain("Exception", g.Err);
	}

	[Fact]
	public void PadDPadMovesCursorsAsTheArrowsDo()
	{
		Game g = new Game();
		// the pad is counted at the next pad check (every 5 s)
		string s = g.Run(Menu + "pad 0\nwait 300\npad 0 Right\nwait 30\npad 0 Down\nwait 30\npad 0 Up\nwait 30\npress LeftArrow\nwait 30\n" + KeyConfig + "pad 0 Up 10\nfield Cross1 Top.alpha\nfield Cross1 Btm.alpha");
		Assert.Equal(new[] { "ストーリー", "バトル", "フリーラン", "バトル" }, Seq(s, "mMenuMode/ModeLabel").Take(4));
		// key config lights the D-pad's top arrow
		Assert.Contains("Cross1.Top.alpha = 1", s);
		Assert.Contains("Cross1.Btm.alpha = 0", s);
		// free run's train select: up goes to the next row, as UpArrow does
		s = g.Run(Menu + "pad 0\nwait 300\npress RightArrow\nwait 5\npress RightArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\npad 0 Up\nwait 30\nscreen");
		Assert.Equal(new[] { "PLAYER:H2000 Color:1", "PLAYER:TQ8500 Color:1" }, Seq(s, "mPlayMsg/SelectTrainList0"));
		Assert.DoesNotContain("Exception", g.Err);
	}

	[Fact]
	public void OptionsSaveAndReadBackAndCloseKeepsFile()
	{
		Game g = new Game();
		string s = g.Run(Menu + Options + "click LangBtn\nclick HuriganaBtn\nclick FrameRateBtn\nclick FullScreenBtn\nwait 30\npress RightArrow\nwait 30\n"
			+ "click HDRBtn\nclick RainBtn\nclick RefBtn\nclick DrawSel/Right\nwait 20\nclick MeterSel/Right\nwait 20\nclick SmokeSel/Right\nwait 20\nclick ResoRefSel/Right\nwait 20\npress RightArrow\nwait 30\n"
			+ "drag BGMVol 100 0\ndrag SEVol -200 0\ndrag OtherVol -100 0\ndrag RainVol -50 0\ndrag ClashVol -100 0\ndrag TarbinVol -150 0\ndrag KQVol -200 0\nclick KQSoundBtn\nclick TokyoBtn\nclick GNSoundBtn\nclick MenuBGMSel/Right\nwait 20\npress RightArrow\nwait 30\nclick LiveSplitBtn\nwait 30\nclick SaveBtn\nwait 30\nscreen");
		Assert.Contains("InfoMsg0/Label: Saved", s);
		Assert.Equal(new[] { "システム", "System" }, Seq(s, "TabBtnList0/BtnLabel"));
		Assert.Equal(new[] { "日本語", "English" }, Seq(s, "LangBtn/BtnLabel"));
		// full screen is Screen.fullScreen (the player keeps it), not in Option.dat
		Assert.Equal(new[] { "OFF", "ON" }, Seq(s, "FullScreenBtn/BtnLabel"));
		byte[] opt = File.ReadAllBytes(g.File("Option.dat"));
		Assert.Equal(93, opt.Length);
		// language, flags (light effect, rain, reflection, KQ/Tokyo/GN sound off; LiveSplit on), BGM/SE/rain/talk/clash/turbine %,
		// reflection size, draw, meter, smoke, KQ %, menu BGM, vsync, furigana
		Assert.Equal(new[] { 1, 0x800, 100, 0, 75, 50, 50, 25, 3, 3, 1, 1, 0, 1 }, new[] { 24, 32, 36, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80 }.Select(i => BitConverter.ToInt32(opt, i)));
		Assert.Equal(new byte[] { 0, 0, 0, 0, 0 }, opt[88..93]);

		// second start: English labels and the saved values; Close (Escape) leaves the file as it was
		s = g.Run(Menu + Options + "press RightArrow\nwait 30\npress RightArrow\nwait 30\nclick KQSoundBtn\nwait 10\npress Escape\nwait 60\nscreen");
		Assert.Contains("mMenuMode/ModeLabel: Story", s);
		foreach (string l in new[] { "FrameRateBtn/BtnLabel: 30fps", "DrawSel/LabelA: 1600m", "MeterSel/LabelA: Digital", "SmokeSel/LabelA: Normal", "HDRBtn/BtnLabel: OFF", "RainBtn/BtnLabel: OFF",
			"BGMVolBtn/BtnLabel: 100", "SEVolBtn/BtnLabel: 0", "OtherVolBtn/BtnLabel: 50", "MenuBGMSel/LabelA: Menu music 2",
			"RainVolBtn/BtnLabel: 75", "ClashVolBtn/BtnLabel: 50", "TarbinVolBtn/BtnLabel: 25", "KQVolBtn/BtnLabel: 0", "ResoRefSel/LabelA: 512", "TokyoBtn/BtnLabel: OFF", "GNSoundBtn/BtnLabel: OFF" })
		{
			Assert.Contains(l, s);
		}
		Assert.Equal(new[] { "OFF", "ON" }, Seq(s, "KQSoundBtn/BtnLabel"));
		Assert.Equal("Select mode", Seq(s, "TextList0/Label")[^1]);
		Assert.Equal(opt, File.ReadAllBytes(g.File("Option.dat")));
		Assert.DoesNotContain("Exception", g.Err);
	}

	[Fact]
	public void KeyConfigRebindsSavesAndDrivesTheMenuAfterRestart()
	{
		Game g = new Game();
		string s = g.Run(Menu + KeyConfig + "click ABtn\nwait 20\npress Z\nwait 20\nclick BBtn\nwait 20\npad 0 X\nwait 20\n"
			+ "click Cross1/X_Invert\nclick Cross1/XD_Tree\nclick Cross2/ON_OFF\nclick mKeySel/Right\nwait 20\nclick mKeySel/Right\nwait 20\nclick mKeyConfigUI/SaveBtn\nwait 20\nscreen");
		Assert.Contains("mKeyConfigUI/ABtnLabel: Z", s);
		Assert.Contains("mKeyConfigUI/BBtnLabel: Pad0 X", s);
		Assert.Contains("InfoMsg0/Label: キー設定を保存しました", s);
		Assert.Equal(268, new FileInfo(g.File("Keyconfig.dat")).Length);
		// version, 1P accel key, axis on/X-invert flags, 1P cross-key type, 1P D-pad flag, pad 0 brake button
		Assert.Equal(new[] { 6, (int)UnityEngine.KeyCode.Z, 5, 1, 2, 1, 2 }, new[] { 0, 4, 28, 32, 156, 136, 176 }.Select(i => Int(g, "Keyconfig.dat", i)));

		// after a restart: D (WASD) moves the cursor, Z picks, pad X goes back; key config shows what was saved; Default resets the labels
		s = g.Run(Menu + "press D\nwait 30\npress Z\nwait 60\npad 0 X\nwait 60\npress A\nwait 30\npress A\nwait 30\npress A\nwait 30\npress Z\nwait 60\n"
			+ "click KeyConfigBtn\nwait 30\nscreen\nclick mKeyConfigUI/DefaultBtn\nwait 20\nscreen");
		Assert.Equal(new[] { "ストーリー", "バトル", "ストーリー", "終了", "オプション" }, Seq(s, "mMenuMode/ModeLabel"));
		Assert.Equal(new[] { "モード選択", "路線選択", "モード選択" }, Seq(s, "TextList0/Label"));
		Assert.Equal(new[] { "WASD" }, Seq(s, "mKeySel/LabelA"));
		Assert.Equal(new[] { "D-Pad あり" }, Seq(s, "Cross1/XD_Tree/BtnLabel"));
		Assert.Equal(new[] { "X反転 ON" }, Seq(s, "Cross1/X_Invert/BtnLabel"));
		Assert.Equal(new[] { "軸1 OFF" }, Seq(s, "Cross2/ON_OFF/BtnLabel"));
		Assert.Equal(new[] { "Z", "Pad0 A" }, Seq(s, "ABtnLabel"));
		Assert.DoesNotContain("Exception", g.Err);
	}

	[Fact]
	public void KeyConfigOpensFromTrainSelectAndSaves()
	{
		Game g = new Game();
		string s = g.Run(Menu + "press RightArrow\nwait 5\npress RightArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\nclick mPlayMsg/KeyBtn\nwait 30\n"
			+ "click ABtn\nwait 20\npress Z\nwait 20\nclick mKeyConfigUI/SaveBtn\nwait 20\nclick mKeyConfigUI/CloseBtn\nwait 30\nscreen");
		// choosing free run's book turns its LED line to the stage select
		Assert.Equal(new[] { "フリーラン", "ステージ選択" }, Seq(s, "mLED/LEDLabel2"));
		Assert.Contains("InfoMsg0/Label: キー設定を保存しました", s);
		Assert.Equal((int)UnityEngine.KeyCode.Z, Int(g, "Keyconfig.dat", 4));
		// closing gives back the train select's hints
		string last = s.Substring(s.LastIndexOf("-- screen"));
		Assert.DoesNotContain("mKeyConfigUI", last);
		Assert.Contains("mPlayMsg/TextList3/Label: 色変更", last);
		Assert.DoesNotContain("Exception", g.Err);
	}

	[Fact]
	public void OutOfRangeSavedIndexesFallBackOthersKept()
	{
		Game g = new Game();
		g.Run(Menu);
		byte[] opt = File.ReadAllBytes(g.File("Option.dat"));
		BitConverter.GetBytes(9).CopyTo(opt, 64);
		BitConverter.GetBytes(-1).CopyTo(opt, 72);
		BitConverter.GetBytes(3).CopyTo(opt, 80);
		File.WriteAllBytes(g.File("Option.dat"), opt);
		byte[] key = File.ReadAllBytes(g.File("Keyconfig.dat"));
		BitConverter.GetBytes(7).CopyTo(key, 156);
		File.WriteAllBytes(g.File("Keyconfig.dat"), key);

		// arrows still drive the menu; the pickers show the defaults, and saving writes them (and keeps the menu music unseen)
		string s = g.Run(Menu + Options + "press RightArrow\nwait 30\nclick SaveBtn\nwait 10\npress LeftArrow\nwait 30\nclick KeyConfigBtn\nwait 30\nclick mKeyConfigUI/SaveBtn\nwait 10\nscreen");
		Assert.Contains("DrawSel/LabelA: 1200m", s);
		Assert.Contains("SmokeSel/LabelA: 多い", s);
		Assert.Contains("mKeySel/LabelA: 矢印キー", s);
		Assert.Equal(2, Int(g, "Option.dat", 64));
		Assert.Equal(2, Int(g, "Option.dat", 72));
		Assert.Equal(3, Int(g, "Option.dat", 80));
		Assert.Equal(0, Int(g, "Keyconfig.dat", 156));
		Assert.DoesNotContain("Exception", g.Err);
	}

	[Fact]
	public void ToastsShowQueueAndPadPlugIsNoticed()
	{
		Game g = new Game();
		string s = g.Run(Menu + "pad 1\nwait 600\nunpad 1\nwait 600\n" + Options + "click SaveBtn\nclick SaveBtn\nclick SaveBtn\nclick SaveBtn\nwait 2\nscreen\nwait 600\nscreen");
		string[] blocks = s.Split("-- screen");
		// plugging and unplugging a pad each bring the notice, which leaves again
		Assert.Equal(new[] { false, true, false, true, false }, blocks.Select(b => b.Contains("パッドが変わりました")).Where((v, i) => i == 0 || v != blocks[i - 1].Contains("パッドが変わりました")));
		// three notices show at once, the fourth waits for a free slot
		Assert.Contains(blocks, b => b.Contains("InfoMsg0/Label: 保存しました") && b.Contains("InfoMsg2/Label: 保存しました"));
		Assert.Contains(blocks, b => b.Contains("InfoMsg0/Label: 保存しました") && !b.Contains("InfoMsg1"));
		Assert.DoesNotContain("InfoMsg", blocks[^1]);
		Assert.DoesNotContain("Exception", g.Err);
	}
}
