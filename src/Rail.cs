using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One rail piece of the stage: a chain of RailLines, with links to the rails before and after.
/// </summary>
public class Rail : MonoBehaviour
{
	public int RailIndex;
	public int BlockNo;
	/// <summary>
	/// Turn between the rail's ends in degrees (end Euler minus start Euler).
	/// </summary>
	public Vector3 JointDir;
	public FlashObject[] mFlashObject;
	public List<RailLine> LineList = new List<RailLine>();
	public rail_list Data;
	public Transform EndPos;
	/// <summary>
	/// Models of this rail (hidden when its block is off; the rail lines stay).
	/// </summary>
	public Transform MdlTree;
	public RailMgr mRailMgr;

	/// <summary>
	/// Makes link index of Data.r the active one (slot 0), like throwing a set of points.
	/// </summary>
	public void NextSort(int index)
	{
		if (Data == null || Data.r == null || index <= 0 || index >= Data.r.Length) return;

		rail_data_list sel = Data.r[index];
		for (int i = index; i > 0; i--)
		{
			Data.r[i] = Data.r[i - 1];
		}
		Data.r[0] = sel;
	}

	/// <summary>
	/// The line entered past this rail's end, or null at an open end.
	/// </summary>
	public RailLine GetNextLine()
	{
		if (Data == null || Data.r == null || Data.r.Length == 0) return null;
		rail_data n = Data.r[0].next;
		if (n == null || n.rail < 0) return null;
		return mRailMgr.GetRailLine(n.rail, n.no);
	}

	/// <summary>
	/// The line entered before this rail's start (entered at its far end), or null.
	/// </summary>
	public RailLine GetPrevLine()
	{
		if (Data == null || Data.r == null || Data.r.Length == 0) return null;
		rail_data n = Data.r[0].prev;
		if (n == null || n.rail < 0) return null;
		return mRailMgr.GetRailLine(n.rail, n.no);
	}

	public void SetShow(bool flg)
	{
		if (MdlTree != null && MdlTree.gameObject.activeSelf != flg)
		{
			MdlTree.gameObject.SetActive(flg);
		}
	}
}
