using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the stage's rails from the stage table and finds rails and rail lines by number.
/// BlockTree/Block{n}/Rail{i}/Line{k}: BlockTree moves for the floating origin, blocks for MoveBlock.
/// </summary>
public class RailMgr : MonoBehaviour
{
	public List<Rail> RailList = new List<Rail>();
	public Transform BlockTree;
	public RailBlockMgr mRailBlockMgr;
	public Action<bool> CreateComp;
	public Action<string, int, int> LoadProgress;
	/// <summary>
	/// Rails found unjoined by the last ChkNullRail, as recorded by NullRailRec.
	/// </summary>
	public List<Rail> NullRailList = new List<Rail>();
	/// <summary>
	/// Station boards given a stage texture (their material copies are freed by DeleteKoukoku).
	/// </summary>
	public List<Ekihyo> KoukokuList = new List<Ekihyo>();

	void Awake()
	{
		if (BlockTree == null)
		{
			BlockTree = new GameObject("BlockTree").transform;
			BlockTree.SetParent(transform, false);
		}
	}

	public Rail GetRail(int index)
	{
		if (index < 0 || index >= RailList.Count) return null;
		return RailList[index];
	}

	public RailLine GetRailLine(int rail, int no)
	{
		Rail r = GetRail(rail);
		if (r == null || no < 0 || no >= r.LineList.Count) return null;
		return r.LineList[no];
	}

	public IEnumerator CreateStage(MdlMgr mdl, AmbMgr amb)
	{
		Awake();
		StageTblMgr tbl = mdl.mStageTbl;
		if (tbl == null)
		{
			if (CreateComp != null) CreateComp(false);
			yield break;
		}
		DeleteRailList();
		mRailBlockMgr = new RailBlockMgr(this);

		int all = tbl.RailList.Count + tbl.AmbList.Count;
		for (int i = 0; i < tbl.RailList.Count; i++)
		{
			if (!CreateRail(i, tbl, mdl))
			{
				Debug.LogError("CreateStage Rail Err!! " + i);
				if (CreateComp != null) CreateComp(false);
				yield break;
			}
			if (LoadProgress != null) LoadProgress("Rail", i + 1, all);
			if (i % 16 == 15) yield return null;
		}
		for (int i = 0; i < RailList.Count; i++)
		{
			SetDefaultLink(RailList[i]);
		}

		yield return StartCoroutine(amb.CreateAmbList(tbl, mdl, this));
		SetKoukoku(tbl, amb);
		if (LoadProgress != null) LoadProgress("Rail", all, all);
		mRailBlockMgr.BlockReset();

		if (CreateComp != null) CreateComp(true);
	}

	bool CreateRail(int index, StageTblMgr tbl, MdlMgr mdl)
	{
		rail_list d = tbl.RailList[index];
		StageTblMgr.mdl_shape shape = mdl.GetShape(d.mdl_no);
		if (shape == null) return false;

		var obj = new GameObject("Rail" + index);
		Rail rail = obj.AddComponent<Rail>();
		rail.RailIndex = index;
		rail.BlockNo = d.block;
		rail.Data = d;
		rail.mRailMgr = this;
		obj.transform.SetParent(mRailBlockMgr.GetBlock(d.block), false);

		// A rail starts at the end of its prev rail, moved by offsetpos and turned by dir in that
		// rail's frame; without a prev rail the offset is from the block tree.
		Vector3 pos = d.offsetpos;
		Quaternion rot = Quaternion.Euler(d.dir);
		Rail prev = (d.prev_rail >= 0 && d.prev_rail < index) ? RailList[d.prev_rail] : null;
		if (prev != null)
		{
			obj.transform.position = prev.EndPos.position + prev.EndPos.rotation * pos;
			obj.transform.rotation = prev.EndPos.rotation * rot;
		}
		else
		{
			obj.transform.position = BlockTree.TransformPoint(pos);
			obj.transform.rotation = BlockTree.rotation * rot;
		}

		// per > 0 uses that share of the model's length.
		float len = shape.length * (d.per > 0.0f ? d.per : 1.0f);
		float seg = len / shape.lines;
		Vector3 p = Vector3.zero;
		for (int k = 0; k < shape.lines; k++)
		{
			float t = (k + 0.5f) / shape.lines;
			Quaternion q = Quaternion.Euler(shape.pitch * t, shape.yaw * t, 0.0f);
			var lobj = new GameObject("Line" + k);
			lobj.transform.SetParent(obj.transform, false);
			lobj.transform.localPosition = p;
			lobj.transform.localRotation = q;
			RailLine line = lobj.AddComponent<RailLine>();
			line.Parent = rail;
			line.BoneNo = k;
			line.Length = seg;
			rail.LineList.Add(line);
			p += q * Vector3.forward * seg;
		}
		rail.JointDir = new Vector3(shape.pitch, shape.yaw, 0.0f);
		rail.EndPos = new GameObject("End").transform;
		rail.EndPos.SetParent(obj.transform, false);
		rail.EndPos.localPosition = p;
		rail.EndPos.localRotation = Quaternion.Euler(shape.pitch, shape.yaw, 0.0f);

		rail.MdlTree = new GameObject("Mdl").transform;
		rail.MdlTree.SetParent(obj.transform, false);
		mdl.CreateMdl(d.mdl_no, rail.MdlTree);
		int kasenchu = d.kasenchu_mdl_no >= 0 ? d.kasenchu_mdl_no : tbl.MdlList[d.mdl_no].kasenchu_mdl;
		mdl.CreateMdl(kasenchu, rail.MdlTree);
		rail.mFlashObject = obj.GetComponentsInChildren<FlashObject>(true);

		RailList.Add(rail);
		return true;
	}

	/// <summary>
	/// A rail without links joins the end of its prev rail and goes on to each rail that names it
	/// as prev (one link each, the first active).
	/// </summary>
	void SetDefaultLink(Rail rail)
	{
		if (rail.Data.r != null && rail.Data.r.Length > 0) return;

		var prev = new rail_data { rail = -1, no = 0 };
		Rail pr = GetRail(rail.Data.prev_rail);
		if (pr != null)
		{
			prev.rail = pr.RailIndex;
			prev.no = pr.LineList.Count - 1;
		}
		var links = new List<rail_data_list>();
		for (int i = 0; i < RailList.Count; i++)
		{
			if (RailList[i].Data.prev_rail == rail.RailIndex && i != rail.RailIndex)
			{
				links.Add(new rail_data_list { prev = prev, next = new rail_data { rail = i, no = 0 } });
			}
		}
		if (links.Count == 0)
		{
			links.Add(new rail_data_list { prev = prev, next = new rail_data { rail = -1, no = 0 } });
		}
		rail.Data.r = links.ToArray();
	}

	void SetKoukoku(StageTblMgr tbl, AmbMgr amb)
	{
		for (int i = 0; i < tbl.TexInfoList.Count; i++)
		{
			TexInfoData t = tbl.TexInfoList[i];
			if (t.amb < 0 || t.amb >= amb.AmbList.Count || t.res_data_index < 0 || t.res_data_index >= tbl.ResList.Length) continue;

			Texture2D tex = SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex(tbl.ResList[t.res_data_index].res_name);
			if (tex == null) continue;
			Ekihyo[] boards = amb.AmbList[t.amb].GetComponentsInChildren<Ekihyo>(true);
			for (int j = 0; j < boards.Length; j++)
			{
				boards[j].ChangeBord(t.change_index, tex, t.mat_index);
				KoukokuList.Add(boards[j]);
			}
		}
	}

	/// <summary>
	/// Rails whose links lead to a rail or line that does not exist (prev and/or next ends);
	/// null when every joint is good. An open end (rail -1) is not a fault.
	/// </summary>
	public List<Rail> ChkNullRail(bool chk_prev, bool chk_next)
	{
		List<Rail> list = null;
		for (int i = 0; i < RailList.Count; i++)
		{
			rail_data_list[] r = RailList[i].Data.r;
			for (int j = 0; r != null && j < r.Length; j++)
			{
				if ((chk_prev && IsNullLink(r[j].prev)) || (chk_next && IsNullLink(r[j].next)))
				{
					if (list == null) list = new List<Rail>();
					list.Add(RailList[i]);
					break;
				}
			}
		}
		return list;
	}

	bool IsNullLink(rail_data d)
	{
		return d != null && d.rail >= 0 && GetRailLine(d.rail, d.no) == null;
	}

	public void NullRailRec(List<Rail> list)
	{
		NullRailList.Clear();
		NullRailList.AddRange(list);
		for (int i = 0; i < list.Count; i++)
		{
			Debug.LogWarning("Null Rail!! " + list[i].name);
		}
	}

	public void DeleteKoukoku()
	{
		for (int i = 0; i < KoukokuList.Count; i++)
		{
			if (KoukokuList[i] != null && KoukokuList[i].body_mat != null)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(KoukokuList[i].body_mat);
				KoukokuList[i].body_mat = null;
			}
		}
		KoukokuList.Clear();
	}

	public void DeleteRailList()
	{
		DeleteKoukoku();
		for (int i = 0; i < RailList.Count; i++)
		{
			if (RailList[i] != null) Destroy(RailList[i].gameObject);
		}
		RailList.Clear();
		NullRailList.Clear();
		if (mRailBlockMgr != null)
		{
			mRailBlockMgr.DeleteBlock();
		}
	}

	public void Remove()
	{
		DeleteRailList();
		mRailBlockMgr = null;
		CreateComp = null;
		LoadProgress = null;
	}
}
