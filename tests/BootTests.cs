using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BootTests
{
	const string ToMenu = "wait 400\npress Return\nwait 300\nscreen";
	const string Pos = "field GameMgr mTrainOrg[0].BodyList[0].BodyTopPos.position\n";

	// The z of each position that Pos printed.
	static float[] Z(string o)
	{
		return Regex.Matches(o, @"BodyTopPos.position = \(.*, (\S+)\)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	[Fact]
	public void BootPassesCautionAndReachesMenuWritingSettings()
	{
		Game g = new Game();
		string caution = g.Run("wait 120\nscreen\nwait 300\n" + Pos + "wait 60\n" + Pos);
		Assert.Contains("mCaution/ScaleTree/CautionTitle:", caution);
		// the attract train runs behind the title
		float[] z = Z(caution);
		Assert.True(z[1] > z[0] + 10, caution);

		string menu = g.Run(ToMenu);
		Assert.Contains("mLED/LEDLabel0: ストーリー", menu);
		Assert.Contains("mMenuMode/ModeLabel: ストーリー", menu);
		Assert.Contains("TextList0/Label: モード選択", menu);
		Assert.True(Directory.Exists(g.File("Record")));
		Assert.True(Directory.Exists(g.File("ScreenShot")));
		Assert.Equal(268, new FileInfo(g.File("Keyconfig.dat")).Length);
		byte[] option = File.ReadAllBytes(g.File("Option.dat"));

		// the second start reads the files back and leaves them as they were; after the menu's
		// "to title" and a key the menu opens again with its music
		string again = g.Run(ToMenu + "\npress Escape\nwait 30\npress LeftArrow\nwait 30\npress Return\nwait 400\npress Space\nwait 300\n"
			+ "field MenuScene(Clone) MenuBGMPlayer.Loop_Player.clip\nfield MenuScene(Clone) MenuBGMPlayer.Loop_Player.isPlaying");
		Assert.Contains("mLED/LEDLabel0: ストーリー", again);
		Assert.Contains("PRESS ANY KEY", again);
		Assert.Contains("Loop_Player.clip = menu_bgm0\nMenuScene(Clone).MenuBGMPlayer.Loop_Player.isPlaying = True", again);
		Assert.DoesNotContain("AssetBundle", g.Err);
		Assert.Equal(option, File.ReadAllBytes(g.File("Option.dat")));
		Assert.DoesNotContain("Exception", g.Err);
	}

	// At the goal script 9090 runs, the trains are built again and train 0 runs again from the start;
	// a key still opens the menu.
	[Fact]
	public void AttractRunEndsAtTheGoalAndStartsAgain()
	{
		Game g = new Game();
		string o = g.Run("wait 6000\n" + Pos + "wait 1200\nfield GameMgr mComicMgr.ComicList[0].IsEnd\n" + Pos + "wait 60\n" + Pos + ToMenu);
		float[] z = Z(o);
		Assert.Contains("ComicList[0].IsEnd = True", o);
		Assert.True(z[1] < z[0] - 5000 && z[2] > z[1] + 10, o);
		Assert.Contains("mLED/LEDLabel0: ストーリー", o);
		Assert.DoesNotContain("Exception", g.Err);
	}

	// With the option "random opening trains" on, each start picks ten trains at random: every pick
	// loads, the attract train runs and a key opens the menu.
	[Fact]
	public void RandomOpeningTrainsReachTheTitle()
	{
		Game g = new Game();
		Assert.Contains("OPTrainBtn/BtnLabel: ランダム", g.Run(ToMenu + "\npress LeftArrow\nwait 30\npress LeftArrow\nwait 30\npress Return\nwait 60\npress RightArrow\nwait 30\nclick OPTrainBtn\nwait 30\nclick SaveBtn\nwait 30"));
		for (int i = 0; i < 3; i++)
		{
			string o = g.Run("wait 400\nfield GameMgr SelTrain\n" + Pos + "wait 60\n" + Pos + ToMenu);
			float[] z = Z(o);
			Assert.True(z[1] > z[0] + 10, o);
			Assert.Contains("mLED/LEDLabel0: ストーリー", o);
			Assert.DoesNotContain("Exception", g.Err);
		}
	}
}
