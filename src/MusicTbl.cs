/// <summary>
/// One row of tbl/music_list. Init derives MusicType and Story from the type column.
/// </summary>
public class MusicTbl
{
	public string _MusicType = "";
	public Define.MusicType MusicType = Define.MusicType.Menu;
	public Define.eStory Story = Define.eStory.eStoryMax;
	public int TrackNo;
	public string FileName = "";
	public string Title = "";
	public string Info = "";
	public string Album = "";
	public string URL = "";

	//CD の曲番号 ("52-3" なら 3)
	public void SetAudioTrack(string str)
	{
		string[] part = str.Split(new char[] { '-', ':', '_' }, System.StringSplitOptions.RemoveEmptyEntries);
		int no;
		TrackNo = (part.Length > 0 && int.TryParse(part[part.Length - 1], out no)) ? no : 0;
	}

	public void Init()
	{
		MusicType = Define.SearchMusicType(_MusicType);
		Story = MusicType == Define.MusicType.Story ? Define.SearchStory(_MusicType) : Define.eStory.eStoryMax;
	}
}
