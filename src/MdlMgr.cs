using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the stage's model templates (one per mdl_list row, kept inactive) for rails and scenery.
/// </summary>
public class MdlMgr : MonoBehaviour
{
	public List<GameObject> MdlList = new List<GameObject>();
	public StageTblMgr mStageTbl;

	public IEnumerator CreateMdlList(StageTblMgr tbl)
	{
		DeleteMdlList();
		mStageTbl = tbl;
		for (int i = 0; i < tbl.MdlList.Count; i++)
		{
			var obj = new GameObject(tbl.MdlList[i].mdl_name);
			obj.SetActive(false);
			obj.transform.SetParent(transform, false);
			MdlList.Add(obj);
		}
		yield return null;
	}

	/// <summary>
	/// A copy of model no under parent, or null for an unknown number.
	/// </summary>
	public GameObject CreateMdl(int no, Transform parent)
	{
		if (no < 0 || no >= MdlList.Count) return null;

		GameObject obj = Instantiate(MdlList[no]);
		obj.name = MdlList[no].name;
		obj.transform.SetParent(parent, false);
		obj.SetActive(true);
		return obj;
	}

	public StageTblMgr.mdl_shape GetShape(int no)
	{
		if (mStageTbl == null || no < 0 || no >= mStageTbl.MdlShapeList.Count) return null;
		return mStageTbl.MdlShapeList[no];
	}

	public void DeleteMdlList()
	{
		for (int i = 0; i < MdlList.Count; i++)
		{
			if (MdlList[i] != null) Destroy(MdlList[i]);
		}
		MdlList.Clear();
	}
}
