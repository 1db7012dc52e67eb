using System.Collections.Generic;

/// <summary>
/// A train's colour variations: its recolourable materials, each with one texture per colour.
/// </summary>
public class BodyColor
{
	public Define.eOrg Org;
	public int ColorCnt;
	public List<BodyMatTbl> mBodyMat = new List<BodyMatTbl>();

	public BodyMatTbl SearchBodyMatTbl(string name)
	{
		for (int i = 0; i < mBodyMat.Count; i++)
		{
			if (mBodyMat[i].name == name) { return mBodyMat[i]; }
		}
		return null;
	}
}
