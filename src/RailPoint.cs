/*
 * Holds a rail position as a rail index, a point number and a length, where -1 for either index or
 * a length of 0 marks the unset state that Init restores. Chk compares all three fields with exact
 * float equality, and Chk_RN ignores the length.
 */
using UnityEngine;
using System.Collections.Concurrent;



public class RailPoint
{
	public int rail;
	public int no;
	public float length;

	//=============================================
	public RailPoint()
	{
		Init();
	}

	//=============================================
	// 初期化
	//=============================================
	public void Init()
	{
		this.rail = -1;
		this.no = -1;
		this.length = 0.0f;
	}

	//=============================================
	// 各代入
	//=============================================
	public void Set(int r, int n, float l)
	{
		this.rail = r;
		this.no = n;
		this.length = l;
	}
	public void Set(RailPoint r)
	{
		this.rail = r.rail;
		this.no = r.no;
		this.length = r.length;
	}

	//=============================================
	// 比較
	//=============================================
	public bool Chk(RailPoint r)
	{
		if(this.rail==r.rail && this.no==r.no && this.length==r.length)
		{
			return(true);
		}
		return(false);
	}

	//=============================================
	// 比較(レールと距離のみ)
	//=============================================
	public bool Chk_RN(RailPoint r)
	{
		if(this.rail==r.rail && this.no==r.no)
		{
			return(true);
		}
		return(false);
	}

	//=============================================
	// 有効チェック
	//=============================================
	public bool IsEnable()
	{
		// A point whose length is exactly 0 is reported as disabled even when both indices are
		// set, because zero length is also the unset marker.
		if(this.rail==-1 || this.no==-1 || this.length==0.0f)
		{
			return(false);
		}
		return(true);
	}
}
