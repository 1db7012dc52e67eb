using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scenery blocks: each train that checks blocks shows the blocks around it (back behind, front
/// ahead in its travel direction); other blocks hide their models. Rail lines stay active.
/// </summary>
public class RailBlockMgr
{
	class BlockTrain
	{
		public int block;
		public int dir;
		public int back;
		public int front;
	}

	class Mover
	{
		public int block;
		public cInter3D pos = new cInter3D();
	}

	RailMgr mRailMgr;
	SortedDictionary<int, Transform> mBlockList = new SortedDictionary<int, Transform>();
	Dictionary<int, BlockTrain> mTrainList = new Dictionary<int, BlockTrain>();
	Dictionary<int, bool> mForceList = new Dictionary<int, bool>();
	Dictionary<int, int> mLastRail = new Dictionary<int, int>();
	List<Mover> mMoverList = new List<Mover>();

	public RailBlockMgr(RailMgr mgr)
	{
		mRailMgr = mgr;
	}

	/// <summary>
	/// The tree of block no under BlockTree, made on first use.
	/// </summary>
	public Transform GetBlock(int no)
	{
		Transform t;
		if (!mBlockList.TryGetValue(no, out t) || t == null)
		{
			t = new GameObject("Block" + no).transform;
			t.SetParent(mRailMgr.BlockTree, false);
			mBlockList[no] = t;
		}
		return t;
	}

	public void DeleteBlock()
	{
		foreach (var b in mBlockList.Values)
		{
			if (b != null) Object.Destroy(b.gameObject);
		}
		mBlockList.Clear();
		mTrainList.Clear();
		mForceList.Clear();
		mLastRail.Clear();
		mMoverList.Clear();
	}

	/// <summary>
	/// Forgets every train and forced block: all blocks show.
	/// </summary>
	public void BlockReset()
	{
		mTrainList.Clear();
		mForceList.Clear();
		mLastRail.Clear();
		Apply();
	}

	public void ChangeBlock(int train, int dir, int block, bool flg, int rail, int back, int front)
	{
		BlockTrain bt;
		if (!mTrainList.TryGetValue(train, out bt))
		{
			bt = new BlockTrain();
			mTrainList[train] = bt;
		}
		else if (!flg && bt.block == block && bt.dir == dir)
		{
			return;
		}
		bt.block = block;
		bt.dir = dir;
		bt.back = back;
		bt.front = front;
		Apply();
	}

	/// <summary>
	/// Shows or hides block no until the next BlockReset.
	/// </summary>
	public void BlockSet(int no, bool flg)
	{
		mForceList[no] = flg;
		Apply();
	}

	/// <summary>
	/// The train no longer moves the blocks.
	/// </summary>
	public void InitChangeBlock(int train)
	{
		mLastRail.Remove(train);
		if (mTrainList.Remove(train))
		{
			Apply();
		}
	}

	/// <summary>
	/// Eases block no to local position (x, y, z) over frames (60ths of a second).
	/// </summary>
	public void MoveBlock(int no, cInter.eInter inter, float x, float y, float z, float frames)
	{
		Transform b = GetBlock(no);
		Mover m = mMoverList.Find(v => v.block == no);
		if (m == null)
		{
			m = new Mover { block = no };
			m.pos.Set(b.localPosition);
			mMoverList.Add(m);
		}
		m.pos.Set(inter, b.localPosition, new Vector3(x, y, z), frames / 60.0f);
	}

	public void UpdateBlockPos(float t)
	{
		for (int i = 0; i < mMoverList.Count; i++)
		{
			Mover m = mMoverList[i];
			m.pos.UpDate(t);
			GetBlock(m.block).localPosition = m.pos.Get();
		}
		mMoverList.RemoveAll(v => v.pos.IsStop());
	}

	public void ClearMover()
	{
		for (int i = 0; i < mMoverList.Count; i++)
		{
			GetBlock(mMoverList[i].block).localPosition = Vector3.zero;
		}
		mMoverList.Clear();
	}

	/// <summary>
	/// Each frame: a block-checking train that has run onto another rail moves the blocks (a block
	/// set by a script camera stays until then).
	/// </summary>
	public void Chk()
	{
		TrainOrg[] orgs = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg;
		if (orgs == null) return;

		for (int i = 0; i < orgs.Length; i++)
		{
			TrainOrg org = orgs[i];
			if (org == null || !org.IsBlockCheker || org.GetTopTrainBody() == null) continue;

			int rail = org.GetTopTrainBody().GetTopRail();
			int last;
			if (rail < 0 || (mLastRail.TryGetValue(org.TrainNo, out last) && last == rail)) continue;

			mLastRail[org.TrainNo] = rail;
			org.BlockCheck();
		}
	}

	public bool IsShow(int no)
	{
		bool f;
		if (mForceList.TryGetValue(no, out f)) return f;
		if (mTrainList.Count == 0) return true;

		foreach (var bt in mTrainList.Values)
		{
			int min = bt.dir >= 0 ? bt.block - bt.back : bt.block - bt.front;
			int max = bt.dir >= 0 ? bt.block + bt.front : bt.block + bt.back;
			if (no >= min && no <= max) return true;
		}
		return false;
	}

	void Apply()
	{
		for (int i = 0; i < mRailMgr.RailList.Count; i++)
		{
			mRailMgr.RailList[i].SetShow(IsShow(mRailMgr.RailList[i].BlockNo));
		}
		AmbMgr amb = mRailMgr.GetComponent<AmbMgr>();
		if (amb == null) return;
		for (int i = 0; i < amb.AmbList.Count; i++)
		{
			bool show = IsShow(amb.AmbList[i].BlockNo);
			if (amb.AmbList[i].gameObject.activeSelf != show)
			{
				amb.AmbList[i].gameObject.SetActive(show);
			}
		}
	}
}
