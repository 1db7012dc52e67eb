using System.IO;
using Xunit;

public class BootTests
{
	const string ToMenu = "wait 400\npress Return\nwait 300\nscreen";

	[Fact]
	public void BootPassesCautionAndReachesMenuWritingSettings()
	{
		Game g = new Game();
		string caution = g.Run("wait 120\nscreen");
		Assert.Contains("mCaution/ScaleTree/CautionTitle:", caution);

		string menu = g.Run(ToMenu);
		Assert.Contains("mLED/LEDLabel0: ストーリー", menu);
		Assert.Contains("mMenuMode/ModeLabel: ストーリー", menu);
		Assert.Contains("TextList0/Label: モード選択", menu);
		Assert.True(Directory.Exists(g.File("Record")));
		Assert.True(Directory.Exists(g.File("ScreenShot")));
		Assert.Equal(268, new FileInfo(g.File("Keyconfig.dat")).Length);
		byte[] option = File.ReadAllBytes(g.File("Option.dat"));

		// the second start reads the files back and leaves them as they were
		Assert.Contains("mLED/LEDLabel0: ストーリー", g.Run(ToMenu));
		Assert.Equal(option, File.ReadAllBytes(g.File("Option.dat")));
		Assert.DoesNotContain("Exception", g.Err);
	}
}
