using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// Rules the jobs rest on, called in-process (no scene, no cGameMgr).
public class RuleTests
{
	[Fact]
	public void InterEasesFromCurrentValueAndStopsAtTarget()
	{
		cInter v = new cInter();
		v.Set(10f);
		v.Set(cInter.eInter.eFlat, 20f, 1f);
		v.UpDate(0.5f);
		Assert.Equal(15f, v.Get(), 3);
		Assert.False(v.IsStop());
		v.UpDate(0.75f);
		Assert.Equal(20f, v.Get());
		Assert.True(v.IsStop());
		// t = 0 lands at once; Set(v) snaps mid-way and stops
		v.Set(cInter.eInter.eFlat, 5f, 0f);
		Assert.Equal(5f, v.Get());
		Assert.True(v.IsStop());
		v.Set(cInter.eInter.eFlat, 9f, 1f);
		v.UpDate(0.5f);
		v.Set(3f);
		v.UpDate(0.5f);
		Assert.Equal(3f, v.Get());
		Assert.True(v.IsStop());
	}

	[Fact]
	public void InterChangeEndCalledEachFrameStillArrives()
	{
		// CrossKey/CPURoot call MathChangeEnd every frame with the same target
		cInter v = new cInter();
		for (int i = 0; i < 3; i++)
		{
			v.MathChangeEnd(cInter.eInter.eFlat, 1f, 0.1f);
			v.UpDate(0.05f);
		}
		Assert.Equal(1f, v.Get());
		Assert.True(v.IsStop());
		// a new target eases from where it stands; is_restart redoes the same target
		v.MathChangeEnd(cInter.eInter.eFlat, 0f, 0.1f);
		v.UpDate(0.05f);
		Assert.Equal(0.5f, v.Get(), 3);
		v.MathChangeEnd(cInter.eInter.eFlat, 0f, 0.1f, true);
		v.UpDate(0.05f);
		Assert.Equal(0.25f, v.Get(), 3);
	}

	[Fact]
	public void ListInterChainsSegmentsCarryingTimeAndValue()
	{
		cListInter l = new cListInter();
		l.Create(2);
		l.Set(0, cInter.eInter.eFlat, 0f, 10f, 1f);
		l.Set(1, cInter.eInter.eFlat, 20f, 1f);
		l.ReStart();
		l.UpDate(1.5f);
		Assert.Equal(15f, l.Get(), 3);
		l.UpDate(1f);
		Assert.Equal(20f, l.Get());
		Assert.True(l.IsEnd());
		// as TrainSelect: a first segment without a start value begins where the last run ended
		l.Set(0, cInter.eInter.eFlat, 0f, 1f);
		l.Set(1, 0f);
		l.ReStart();
		Assert.False(l.IsEnd());
		l.UpDate(0.5f);
		Assert.Equal(10f, l.Get(), 3);
		l.SetEnd();
		Assert.True(l.IsEnd());
		Assert.Equal(0f, l.Get());
	}

	[Fact]
	public void ListInterLoopWrapsAround()
	{
		// as SceneMgr's bars: jump to start, swing out, swing back, forever
		cListInter l = new cListInter();
		l.Create(3);
		l.Set(0, cInter.eInter.eFlat, 0f, 0f);
		l.Set(1, cInter.eInter.eFlat, 10f, 1f);
		l.Set(2, cInter.eInter.eFlat, 0f, 1f);
		l.SetLoop(true);
		l.UpDate(0.25f);
		Assert.Equal(2.5f, l.Get(), 3);
		l.UpDate(1f);
		Assert.Equal(7.5f, l.Get(), 3);
		l.UpDate(1f);
		Assert.Equal(2.5f, l.Get(), 3);
		Assert.False(l.IsEnd());
	}

	[Fact]
	public void EncryDecodesOnlyWithItsKey()
	{
		// records keep each value twice under two keys; a load accepts only agreeing copies
		byte[] data = Define.Int2Byte(754321);
		for (int k = 3; k < 250; k++)
		{
			byte[] enc = Encry._Encry(data, (byte)k);
			Assert.NotEqual(data, enc);
			Assert.Equal(data, Encry._ByteDecry(enc, (byte)k));
			Assert.NotEqual(data, Encry._ByteDecry(enc, (byte)(k + 1)));
			enc[2] ^= 1;
			Assert.NotEqual(754321, Define.Byte2Int(Encry._ByteDecry(enc, (byte)k)));
		}
	}

	static string Stage([CallerFilePath] string path = "")
	{
		return File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(path)), "game", "InGameData", "e233", "stagedata.txt"));
	}

	[Fact]
	public void StageTblOpensShippedStage()
	{
		StageTblMgr s = new StageTblMgr();
		Assert.True(s.Open(Stage()));
		Assert.Equal(Define.eStory.eE233, s.Story);
		Assert.Equal(2, s.RailPos.Length);
		Assert.Equal(32, s.RailList.Count);
		Assert.Equal(s.MdlList.Count, s.MdlShapeList.Count);
		Assert.Equal(4, s.StationDataList.Length);
		Assert.Equal(2, s.CpuDataList.Length);
		// the goal event (type 3) sits at the last station
		StationData last = s.StationDataList[3];
		Assert.Contains(s.EventDataList, e => e.event_type == 3 && e.rail_no == last.Rail && e.offset == last.Offset);
		Assert.All(s.EventDataList, e => Assert.Equal(4, e.param.Length));
	}

	[Fact]
	public void StageTblRejectsBadTextAndKeepsNothing()
	{
		string good = Stage();
		StageTblMgr s = new StageTblMgr();
		Assert.False(s.Open(null));
		Assert.False(s.Open(good.Replace("START\t17\t0\t0", "START\t17\tx\t0")));
		Assert.Empty(s.RailList);
		Assert.Empty(s.RailPos);
		Assert.False(s.Open(good.Replace("ST\t0\t1", "STX\t0\t1")));
		Assert.Empty(s.RailList);
		Assert.Empty(s.StationDataList);
		// a stage without rails
		Assert.False(s.Open("STORY\teE233\nSTART\t1\t0\t0\n"));
		Assert.Empty(s.RailPos);
	}

	[Fact]
	public void NamesMapToValuesAndUnknownToMax()
	{
		Assert.Equal(Define.eOrg.E233, Define.SearchOrg("E233"));
		Assert.Equal(Define.eOrg.MAX, Define.SearchOrg("NoSuchTrain"));
		// music_list type column: a music type, a story name, or a typo
		MusicTbl m = new MusicTbl();
		m._MusicType = "Menu";
		m.Init();
		Assert.Equal(Define.MusicType.Menu, m.MusicType);
		Assert.Equal(Define.eStory.eStoryMax, m.Story);
		m._MusicType = "eE233";
		m.Init();
		Assert.Equal(Define.MusicType.Story, m.MusicType);
		Assert.Equal(Define.eStory.eE233, m.Story);
		m._MusicType = "eNoStory";
		m.Init();
		Assert.Equal(Define.eStory.eStoryMax, m.Story);
	}
}
