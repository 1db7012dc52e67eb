/// <summary>
/// One row of datalist.txt: a path below InGameData.
/// </summary>
public class FileVerTbl
{
	public string path = "";
}
