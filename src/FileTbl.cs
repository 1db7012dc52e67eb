using System.Collections.Generic;

/// <summary>
/// The list of files to download (datalist.txt).
/// </summary>
public class FileTbl
{
	public List<FileVerTbl> DLTbl = new List<FileVerTbl>();

	public void Init()
	{
		DLTbl.Clear();
	}

	public void AddFile(FileVerTbl p)
	{
		DLTbl.Add(p);
	}
}
