using System.Collections.Generic;

/// <summary>
/// One row of tbl/story_tbl: stage, trains, music, rain and book icons of a story.
/// </summary>
public class StoryTbl
{
	public Define.eStory Story = Define.eStory.eStoryMax;
	public string StageDataName = "";
	public List<Define.eOrg> TrainList = new List<Define.eOrg>();
	public List<string> MusicList = new List<string>();
	public int IsRain;
	public List<int> BookNo = new List<int>();
}
