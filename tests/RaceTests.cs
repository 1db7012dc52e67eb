using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Races: story, free run and battle against the CPU or a second player, to the goal and back to the menu.
public class RaceTests
{
	const string Menu = "wait 400\npress Return\nwait 300\n";
	// free run (mode 2), book 0: the train select
	const string FreeRun = Menu + "press RightArrow\nwait 5\npress RightArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\n";
	// battle (mode 1), book 0: 1P takes H2000, 2P (keypad + joystick 2) tries the locked E233, then takes H2000
	const string Battle = Menu + "press RightArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\npress Return\nwait 30\n"
		+ "press Keypad5\nwait 30\npress Joystick2Button0\nwait 30\nfield MenuScene(Clone) IstoBtl\n"
		+ "press Keypad4\nwait 20\npress Keypad4\nwait 20\npress Keypad4\nwait 20\npress Keypad4\nwait 20\npress Joystick2Button0\nwait 600\n";
	const string Go = "hold Joystick1Button0\n";
	const string Win = "field GameMgr WinTrain\n";
	// drift right and left in turn on the curves: the train runs out of the rails
	static readonly string Zigzag = "wait 1100\n" + string.Concat(Enumerable.Repeat("hold Joystick1Button5\nwait 30\nrelease Joystick1Button5\nhold Joystick1Button4\nwait 30\nrelease Joystick1Button4\n", 30));
	const string Close = "release Joystick1Button0\nwait 2\nclick RecordWnd/CloseBtn\nwait 600\nscreen\n";

	static string[] Values(string o, string member)
	{
		return Regex.Matches(o, Regex.Escape(member) + " = (.*)").Select(m => m.Groups[1].Value).ToArray();
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void AtMenu(string o)
	{
		Assert.EndsWith("mPlayMsg/TextList2/Label: 戻る\n", o);
		Assert.Contains("MenuScene(Clone)/mMenuMode/ModeLabel: ストーリー", o.Substring(o.LastIndexOf("-- screen")));
	}

	// Story 0 (E233 vs the CPU H2000), comic stepped by Speed, to the goal; then story 1 (H2000 vs Deki), comic skipped.
	static string[] BothStories(Game g)
	{
		string a = g.Run(Menu + "press Return\nwait 60\npress LeftArrow\nwait 30\npress Return\nwait 60\nfield MenuScene(Clone) IstoBtl\n"
			+ "press RightArrow\nwait 30\npress Return\nwait 500\npress Joystick1Button0\nwait 200\npress Joystick1Button0\nwait 200\n"
			+ Go + "wait 7000\n" + Win + Close);
		string b = g.Run(Menu + "press Return\nwait 60\npress Return\nwait 60\nscreen\npress Escape\nwait 60\npress LeftArrow\nwait 30\npress Return\nwait 200\n"
			+ "press Joystick1Button6\nwait 300\n" + Go + "wait 7000\n" + Win + Close.Replace("wait 600", Go + "wait 2400"));
		return new string[] { a, b };
	}

	[Fact]
	public void StoryPlaysComicRacesCpuToGoalSavesAndOpensNextStory()
	{
		Game g = new Game();
		string[] o = BothStories(g);
		// the locked book shows its message and starts nothing
		Assert.Contains("MsgWnd(Clone)/WndTree/MsgLabel: TQ5000のステージ。雨の夜を走る。", o[0]);
		Assert.Equal("False", Values(o[0], "IstoBtl")[0]);
		// panels step on Speed, then the race: HUD, stations, the rail event's cut-in, the goal's record window
		string[] seq = { "MsgLabel: Morning run on the harbour line. Keep to the timetable.", "MsgLabel: The old H2000 is on the next track.",
			"TrainUI/UDLabel: 100%", "NameLabel: 港町", "MsgLabel: Not bad! But the hill is where I pull ahead.", "NameLabel: 終点",
			"RecordWnd/TimeLabel: 01:5", "MsgLabel: Terminal reached. A clean run." };
		int at = 0;
		foreach (string s in seq)
		{
			Assert.True(o[0].IndexOf(s, at) > at, s);
			at = o[0].IndexOf(s, at);
		}
		Assert.Equal("1", Values(o[0], "WinTrain")[0]);
		AtMenu(o[0]);
		Assert.True(File.Exists(g.File("SystemSS.dat")));

		// read back: story 0 is cleared (train select with its trains), story 1 open and not cleared (straight to the race)
		Assert.Contains("mPlayMsg/SelectTrainList0: PLAYER:E233 Color:1", o[1]);
		Assert.DoesNotContain("The little locomotive is ready.", o[1]);
		Assert.Contains("MsgLabel: Terminal. That was a close one.", o[1]);
		Assert.Equal("0", Values(o[1], "WinTrain")[0]);
		AtMenu(o[1]);
		Assert.Equal(2, Directory.GetFiles(g.File("Record"), "stage*.rec").Length);

		// replay: cleared story 0's train select takes E233 (opened at its goal), then the CPU's H2000, and its comic starts
		string c = g.Run(Menu + "press Return\nwait 60\npress Return\nwait 300\npress Return\nwait 100\npress Return\nwait 300\n");
		Assert.Contains("MsgLabel: Morning run on the harbour line. Keep to the timetable.", c);
	}

	[Fact]
	public void SpeedBrakeAndDriftKeysDriveTheTrainOnTheRails()
	{
		Game g = new Game();
		string speed = "field TrainUI km\nfield GameMgr mTrainOrg[0].mBtlTrain.Notch\n";
		string rail = "field GameMgr mTrainOrg[0].BodyList[0].m_Track[0].FrontWheel.NowRail.Parent.RailIndex\n";
		string roll = "wait 30\nfield GameMgr mTrainOrg[0].BodyList[1].transform.eulerAngles\n";
		string colour = "press Joystick1Button5\nwait 30\npress Joystick1Button4\nwait 30\npress Joystick1Button4\nwait 30\npress Joystick1Button5\nwait 30\npress Joystick1Button5\nwait 30\n";
		string o = g.Run(FreeRun + colour + "press Return\nwait 600\n" + speed + "hold Joystick1Button1\nwait 30\n" + speed
			+ "release Joystick1Button1\n" + Go + "wait 600\n" + speed + "release Joystick1Button0\nhold Joystick1Button1\nwait 60\n" + speed + "field GameMgr mTrainOrg[0].mBtlTrain.m_Breake_Frame\n"
			+ "release Joystick1Button1\nhold Joystick1Button3\nwait 30\n" + speed + "release Joystick1Button3\n"
			+ Go + "wait 360\n" + rail + "hold Joystick1Button5\nwait 30\nrelease Joystick1Button5\nwait 60\n" + rail
			+ "hold Joystick1Button4\nwait 30\nrelease Joystick1Button4\nwait 60\n" + rail
			+ "press LeftArrow\n" + roll + "press LeftArrow\n" + roll + "press RightArrow\nwait 10\npress RightArrow\n" + roll + "screen");
		string[] km = Values(o, "TrainUI.km");
		string[] notch = Values(o, "mBtlTrain.Notch");
		// H2000 has 3 colours: the buttons step them round both ways
		string[] col = Regex.Matches(o, @"SelectTrainList0: PLAYER:H2000 Color:(\d)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal("1 2 1 3 1 2", string.Join(" ", col));
		// standing: braking changes nothing; Speed raises notch and speed; Breake and EBreake lower it
		Assert.Equal(new string[] { "0", "0" }, km.Take(2));
		Assert.True(Num(km[2]) > 50 && Num(notch[2]) > 0);
		Assert.True(Num(km[3]) < Num(km[2]) && notch[3] == "0");
		// held a second, the brake has passed its first half second and runs at its second-stage rate
		Assert.True(Num(Values(o, "m_Breake_Frame")[0]) > 0.5f);
		Assert.True(Num(km[4]) < Num(km[3]));
		Assert.Contains("SceneUITree/StationName/ImageTree/NameLabel: 港町", o);
		Assert.Matches(@"TimeTree/TimeLabel: 00:[1-3]\d\.\d{3}", o);
		// the right drift key moves the front bogie to the parallel track (line B, rails 16-31), the left one back
		Assert.Equal(new string[] { "1", "17", "1" }, Values(o, "RailIndex"));
		// the tilt keys roll H2000's cars 5 degrees a step, one step each way: Left (HurikoR) to 355 and no further, Right twice over to 5
		Assert.Equal("355 355 5", string.Join(" ", Values(o, "eulerAngles").Select(v => Num(v.Trim('(', ')').Split(", ")[2]).ToString("0"))));
		Assert.DoesNotContain("Exception", g.Err);
	}

	[Fact]
	public void CpuKeepsItsBandAndRubberBandsToThePlayer()
	{
		Game g = new Game();
		string cpu = "field GameMgr mTrainOrg[1].mBtlTrain.m_TrainOrg_Add\nfield GameMgr mTrainOrg[0].mBtlTrain.m_TrainOrg_Add\nfield GameMgr mControll.mCPURoot.train_len\n";
		string o = g.Run(Menu + "press Return\nwait 60\npress Return\nwait 500\npress Joystick1Button6\nwait 300\n" + cpu + Go + "wait 2500\n" + cpu
			+ "release Joystick1Button0\nhold Joystick1Button1\nwait 300\n" + cpu);
		string[] c = Values(o, "mTrainOrg[1].mBtlTrain.m_TrainOrg_Add");
		string[] p = Values(o, "mTrainOrg[0].mBtlTrain.m_TrainOrg_Add");
		string[] len = Values(o, "mCPURoot.train_len");
		// the CPU leaves at its minimum speed, then holds within its band (20-200) of the player at the player's speed
		Assert.True(Num(c[0]) > 0.5f && Num(p[0]) == 0);
		Assert.True(Num(len[1]) > 20 && Num(len[1]) < 200);
		Assert.True(System.Math.Abs(Num(c[1]) - Num(p[1])) < 0.3f);
		// the player brakes, the CPU keeps its minimum speed and runs away
		Assert.True(Num(c[2]) > Num(p[2]));
	}

	[Fact]
	public void FreeRunGoalShowsRecordAndWritesRecordFile()
	{
		Game g = new Game();
		// H8200, usable from the start, five trains to the right of H2000: its own table and model
		string o = g.Run(FreeRun + string.Concat(Enumerable.Repeat("press RightArrow\nwait 20\n", 5)) + "press Return\nwait 600\n"
			+ "field GameMgr mTrainOrg[0].BodyList[0].mTrainBodyData.name\n" + Go + "wait 7000\n" + Close);
		Assert.Contains("SelectTrainList0: PLAYER:H8200 Color:1", o);
		Assert.Equal("H8200_Mdl(Clone)", Values(o, "mTrainBodyData.name")[0]);
		Assert.Matches(@"RecordWnd/TimeLabel: 0[12]:\d\d\.\d{3}", o);
		Assert.Contains("RecordWnd/StarLabel: 0", o);
		Assert.Contains("RecordWnd/CloseBtn/BtnLabel: 閉じる", o);
		string[] rec = Directory.GetFiles(g.File("Record"), "stage0_*.rec");
		Assert.Single(rec);
		Assert.True(new FileInfo(rec[0]).Length > 0);
		AtMenu(o);
	}

	[Fact]
	public void BattleShowsTwoScreensRanksAndTheWinnersBanner()
	{
		Game g = new Game();
		string rank = "field GameMgr TrainUI.mRankUI.Rank1.color\nfield GameMgr TrainUI2P.mRankUI.Rank1.color\n";
		string o = g.Run(Battle + "screen\nfield GameMgr mSceneMgr.SceneCam2P.gameObject.activeSelf\n" + Go + "wait 1200\n" + rank + "hold Joystick2Button0\nwait 6000\n" + Win + rank
			+ "field GameMgr mWinUI.Offset.localPosition\nrelease Joystick1Button0\nrelease Joystick2Button0\nwait 400\npress Joystick1Button0\nwait 400\nscreen");
		// 2P's try at a locked train is refused; the race starts only when both have chosen
		Assert.Contains("SelectTrainList1: CPU:E233 Color:1", o);
		Assert.Equal("False", Values(o, "IstoBtl")[0]);
		Assert.Contains("SelectTrainList1: CPU:H2000 Color:1", o);
		// two HUDs, 1P passed more stations so 1P shows 1st and 2P 2nd; 1P wins, banner on the 1P side
		Assert.Equal("True", Values(o, "SceneCam2P.gameObject.activeSelf")[0]);
		Assert.Matches(new Regex("TrainUI/UDLabel: 100%\n((?!-- screen).)*TrainUI/UDLabel: 100%", RegexOptions.Singleline), o);
		string[] r = Values(o, "mRankUI.Rank1.color");
		Assert.Equal("RGBA(1.000, 1.000, 1.000, 1.000)", r[0]);
		Assert.Equal("RGBA(1.000, 1.000, 1.000, 0.000)", r[1]);
		Assert.Equal("0", Values(o, "WinTrain")[0]);
		Assert.Equal("(-660.0, 215.0, 0.0)", Values(o, "mWinUI.Offset.localPosition")[0]);
		AtMenu(o);
	}

	[Fact]
	public void StoppingDeadLosesTheRace()
	{
		Game g = new Game();
		// standing at the start is no stop; derailing on the curve (drift held) is, and the CPU wins
		string o = g.Run(Menu + "press Return\nwait 60\npress Return\nwait 500\npress Joystick1Button6\nwait 600\n" + Win + Go + Zigzag + Win + "wait 300\nscreen");
		Assert.Equal(new string[] { "-1", "1" }, Values(o, "WinTrain"));
		Assert.DoesNotContain("RecordWnd", o);
		AtMenu(o);
		// in battle 1P derails and 2P wins: the no-run script 2992 runs and the banner goes to 2P's side
		g = new Game();
		o = g.Run(Battle + Go + "hold Joystick2Button0\n" + Zigzag + Win + "field GameMgr mWinUI.Offset.localPosition\nfield Script2992 IsStart\n");
		Assert.Equal("1", Values(o, "WinTrain")[0]);
		Assert.Equal("True", Values(o, "Script2992.IsStart")[0]);
		Assert.Equal("(660.0, -215.0, 0.0)", Values(o, "mWinUI.Offset.localPosition")[0]);
	}

	[Fact]
	public void EscapePausesNoResumesYesReturnsToMenu()
	{
		Game g = new Game();
		string o = g.Run(FreeRun + "press Return\nwait 600\n" + Go + "wait 300\npress Escape\nwait 60\npress RightArrow\nwait 10\npress Return\nwait 60\n"
			+ "field GameMgr mPauseUI.gameObject.activeSelf\nrelease Joystick1Button0\nwait 10\npress RightArrow\nwait 10\npress Return\nwait 60\n"
			+ "field GameMgr mPauseUI.gameObject.activeSelf\nfield TrainUI Time_Sec\nwait 60\nfield TrainUI Time_Sec\npress Escape\nwait 60\npress Return\nwait 400\nscreen");
		Assert.Contains("PauseTree/PauseWnd/MsgLabel: 中断しますか？", o);
		Assert.Contains("PauseTree/PauseWnd/YesBtn/BtnLabel: はい", o);
		Assert.Contains("PauseTree/PauseWnd/NoBtn/BtnLabel: いいえ", o);
		// with the accelerator still held the window takes no key; released, No closes it and the clock runs on
		Assert.Equal(new string[] { "True", "False" }, Values(o, "activeSelf"));
		string[] t = Values(o, "Time_Sec");
		Assert.True(Num(t[1]) > Num(t[0]));
		AtMenu(o);
	}

	// Space on JR223 sounds its horn (SoundMgr.JR223Hone from the bundle hone) on the front car
	[Fact]
	public void Jr223SpaceSoundsItsHorn()
	{
		Game g = new Game();
		string body = "field GameMgr mTrainOrg[0].BodyList[0].mTrainBodyData.mBodyAudio.isPlaying\n";
		string o = g.Run(Menu + "set InfoMsgMgr Org JR223\nbutton InfoMsgMgr 車両追加\n" + FreeRun.Substring(Menu.Length) + "press UpArrow\nwait 20\npress UpArrow\nwait 20\npress Return\nwait 600\n"
			+ Go + "wait 300\n" + body + "press Space\nwait 2\n" + body + "field GameMgr SoundMgr.JR223Hone\n");
		Assert.Contains("SelectTrainList0: PLAYER:JR223 Color:1", o);
		Assert.Equal(new string[] { "False", "True" }, Values(o, "isPlaying"));
		Assert.Equal("jr223", Values(o, "JR223Hone")[0]);
	}

	[Fact]
	public void DekiSpecialMovesStartTheirScripts()
	{
		Game g = new Game();
		BothStories(g);
		string deki = "field GameMgr mTrainOrg[0].BodyList[0].mTrainBodyData.UseGNDrive\n";
		// H2000 has no special move: Space does nothing
		string o = g.Run(FreeRun + "press Return\nwait 600\n" + Go + "wait 300\npress Space\nwait 300\nscreen");
		Assert.DoesNotContain("MsgLabel: Particle", o);
		// Deki (unlocked by story 1): Space starts the particle drive, Enter then the full power mode
		o = g.Run(FreeRun + "press UpArrow\nwait 20\npress UpArrow\nwait 20\npress UpArrow\nwait 20\npress RightArrow\nwait 20\npress RightArrow\nwait 20\n"
			+ "press Return\nwait 600\n" + Go + "wait 300\n" + deki + "press Space\nwait 400\n" + deki + "press Return\nwait 200\nscreen");
		Assert.Contains("SelectTrainList0: PLAYER:Deki Color:1", o);
		Assert.Equal(new string[] { "False", "True" }, Values(o, "UseGNDrive"));
		Assert.True(o.IndexOf("MsgLabel: Particle drive, engage!") < o.IndexOf("MsgLabel: Full power mode!"));
	}

	[Fact]
	public void H4050SpecialMoveStartsTheGasTurbineThenTheTurbo()
	{
		Game g = new Game();
		string h4050 = Menu + "set InfoMsgMgr Org H4050\nbutton InfoMsgMgr 車両追加\n";
		string power = "field GameMgr mTrainOrg[0].mBtlTrain.m_GasTarbinPower\nfield GameMgr mTrainOrg[1].mBtlTrain.m_GasTarbinPower\n";
		// free run: Space plays the turbine scene (trains held, the turbine shown), then the turbine runs; Return then gives the turbo
		string o = g.Run(h4050 + FreeRun.Substring(Menu.Length) + "press RightArrow\nwait 15\npress RightArrow\nwait 15\npress RightArrow\nwait 15\npress Return\nwait 600\n"
			+ Go + "wait 300\npress Space\nwait 10\nfield GameMgr TrainUpdate\nfield ScriptEngine mTarbine.gameObject.activeSelf\nwait 300\nfield GameMgr TrainUpdate\n"
			+ power + "press Return\nwait 100\n" + power);
		Assert.Contains("SelectTrainList0: PLAYER:H4050 Color:1", o);
		Assert.Equal(new string[] { "False", "True" }, Values(o, "TrainUpdate"));
		Assert.Contains("mTarbine.gameObject.activeSelf = True", o);
		Assert.Equal(new string[] { "1.2", "1.2360001" }, Values(o, "mTrainOrg[0].mBtlTrain.m_GasTarbinPower"));
		Assert.InRange(o.IndexOf("MsgLabel: Gas turbine, start!"), 0, o.IndexOf("MsgLabel: Turbine boost!"));
		// battle, H4050 as player 2: KeypadPlus and KeypadEnter act on its train and its message window only
		o = g.Run(h4050 + "press RightArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\npress Return\nwait 30\npress Keypad5\nwait 30\npress Keypad4\nwait 20\n"
			+ "press Joystick2Button0\nwait 600\n" + Go + "hold Joystick2Button0\nwait 300\npress KeypadPlus\nwait 300\n" + power + "press KeypadEnter\nwait 100\n" + power);
		Assert.Equal(new string[] { "1", "1" }, Values(o, "mTrainOrg[0].mBtlTrain.m_GasTarbinPower"));
		Assert.Equal(new string[] { "1.2", "1.2360001" }, Values(o, "mTrainOrg[1].mBtlTrain.m_GasTarbinPower"));
		Assert.InRange(o.IndexOf("MsgWnd2P/WndTree/MsgLabel: Gas turbine, start!"), 0, o.IndexOf("MsgWnd2P/WndTree/MsgLabel: Turbine boost!"));
		// JR2000's turbine: the run-down clip (1 s) plays once when the train stops, and is not replayed
		string end = "field GameMgr TrainUI.mTrainSound.TarbinEndAudio.isPlaying\n";
		o = g.Run(Menu + "set InfoMsgMgr Org JR2000\nbutton InfoMsgMgr 車両追加\n" + FreeRun.Substring(Menu.Length) + "press UpArrow\nwait 20\n"
			+ string.Concat(Enumerable.Repeat("press RightArrow\nwait 20\n", 6)) + "press Return\nwait 600\npress Space\nwait 300\n" + end
			+ Go + "wait 200\nrelease Joystick1Button0\nwait 10\n" + end + "wait 200\n" + end);
		Assert.Contains("SelectTrainList0: PLAYER:JR2000 Color:1", o);
		Assert.Equal(new string[] { "False", "True", "False" }, Values(o, "TarbinEndAudio.isPlaying"));
	}

	[Fact]
	public void Arban21000ROverheatsBlowsOutCoolsAndBreaksItsLimitAgain()
	{
		Game g = new Game();
		string arban = Menu + "set InfoMsgMgr Org Arban21000R\nbutton InfoMsgMgr 車両追加\n";
		string gauge = "field GameMgr TrainUI.mUVFire.OverSprite.fillAmount\nfield GameMgr TrainUI.mUVFire.BombCnt\nfield GameMgr TrainUI.mUVFire.IsCooling\n"
			+ "field GameMgr TrainUI.mUVFire.RB26Cnt\nfield GameMgr mTrainOrg[0].mBtlTrain.m_IsGasTarbin\n";
		// free run: the limit break runs above the normal top speed, the gauge fills, blows out (21002), cools down, then Space breaks the limit again (21003)
		string o = g.Run(arban + FreeRun.Substring(Menu.Length) + "press UpArrow\nwait 20\npress UpArrow\nwait 20\npress LeftArrow\nwait 20\npress LeftArrow\nwait 20\npress Return\nwait 600\n"
			+ Go + "wait 300\npress Space\nwait 300\n" + gauge + "wait 300\n" + gauge + "wait 600\n" + gauge + "press Space\nwait 60\n" + gauge);
		Assert.Contains("SelectTrainList0: PLAYER:Arban21000R Color:1", o);
		string[] fill = Values(o, "fillAmount");
		Assert.InRange(Num(fill[0]), 0.1f, 0.9f);
		Assert.InRange(Num(fill[1]), 0.1f, 0.99f);
		Assert.Equal("0", fill[2]);
		Assert.Equal(new string[] { "0", "1", "1", "1" }, Values(o, "BombCnt"));
		Assert.Equal(new string[] { "False", "True", "False", "False" }, Values(o, "IsCooling"));
		Assert.Equal(new string[] { "1", "1", "1", "2" }, Values(o, "RB26Cnt"));
		Assert.Equal(new string[] { "True", "False", "False", "True" }, Values(o, "m_IsGasTarbin"));
		Assert.InRange(o.IndexOf("MsgWnd(Clone)/WndTree/MsgLabel: Limit break!"), 0, o.IndexOf("MsgWnd(Clone)/WndTree/MsgLabel: Overheat! Blowout!"));
		// battle, Arban21000R as player 2: its blowout (46037) shows in player 2's window
		o = g.Run(arban + "press RightArrow\nwait 5\npress Return\nwait 60\npress Return\nwait 300\npress Return\nwait 30\npress Keypad8\nwait 20\n"
			+ "press Keypad6\nwait 20\npress Keypad6\nwait 20\npress Keypad6\nwait 20\npress Joystick2Button0\nwait 600\n" + Go + "hold Joystick2Button0\nwait 300\npress KeypadPlus\nwait 900\n"
			+ "field GameMgr TrainUI2P.mUVFire.BombCnt\nfield GameMgr TrainUI.mUVFire.BombCnt\nscreen");
		Assert.Contains("MsgWnd2P/WndTree/MsgLabel: Overheat! Blowout!", o);
		Assert.DoesNotContain("MsgWnd(Clone)/WndTree/MsgLabel: Overheat", o);
		Assert.Equal(new string[] { "1", "0" }, Values(o, "mUVFire.BombCnt"));
	}
}
