using UnityEngine;

/// <summary>
/// One straight segment (bone) of a rail: the transform is its start, forward runs along it.
/// </summary>
public class RailLine : MonoBehaviour
{
	public Rail Parent;
	public int BoneNo;
	public float Length;

	public RailLine NextLine()
	{
		if (BoneNo + 1 < Parent.LineList.Count)
		{
			return Parent.LineList[BoneNo + 1];
		}
		return Parent.GetNextLine();
	}

	public RailLine PrevLine()
	{
		if (BoneNo > 0)
		{
			return Parent.LineList[BoneNo - 1];
		}
		return Parent.GetPrevLine();
	}

	public Vector3 GetPos(float p)
	{
		return transform.position + transform.forward * p;
	}
}
