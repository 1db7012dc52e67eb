using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scenery of the stage: one Amb per amb_list row, set along a rail.
/// </summary>
public class AmbMgr : MonoBehaviour
{
	public List<Amb> AmbList = new List<Amb>();

	public IEnumerator CreateAmbList(StageTblMgr tbl, MdlMgr mdl, RailMgr rail_mgr)
	{
		// Clears the previous set first, so a rerun replaces AmbList instead of adding to it.
		DeleteAmbList();
		for (int i = 0; i < tbl.AmbList.Count; i++)
		{
			amb_list d = tbl.AmbList[i];
			RailPos rp = new RailPos(rail_mgr.GetRailLine(d.rail_no, 0), d.length);
			if (rp.r == null)
			{
				Debug.LogError("Amb RailPos Err!! " + i);
				continue;
			}
			Rail rail = rp.r.Parent;
			var obj = new GameObject("Amb" + i);
			obj.transform.SetParent(rail_mgr.mRailBlockMgr.GetBlock(rail.BlockNo), false);
			obj.transform.position = rp.GetPos();
			obj.transform.rotation = rp.GetRot();
			Amb amb = obj.AddComponent<Amb>();
			amb.Create(d, mdl, rail.BlockNo);
			AmbList.Add(amb);
			// Progress continues after the rails: with 100 rails and 20 ambs, the fifth amb
			// reports 105 of 120.
			if (rail_mgr.LoadProgress != null) rail_mgr.LoadProgress("Amb", tbl.RailList.Count + i + 1, tbl.RailList.Count + tbl.AmbList.Count);
			// Yields after every 16th amb (i = 15, 31, ...) to spread creation over frames.
			if (i % 16 == 15) yield return null;
		}
	}

	public void DeleteAmbList()
	{
		for (int i = 0; i < AmbList.Count; i++)
		{
			if (AmbList[i] != null) Destroy(AmbList[i].gameObject);
		}
		AmbList.Clear();
	}
}
