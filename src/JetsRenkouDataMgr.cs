/*
 * Plain data holders for track layout, linked rail entries, ambient objects, computer-run trains,
 * events, stations and texture resources. Only StationData has behaviour: it picks one of two
 * reading strings from a game-manager setting.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///<summary>
/// rail_data
///</summary>
public class rail_pos{
	public rail_data r;
	public float p;
}

///<summary>
/// mdl_list
///</summary>
public class mdl_list
{
	public string mdl_name;
	public UInt32 flg;
	public int kasenchu_mdl;
}

///<summary>
/// rail_listから参照される
///</summary>
public class rail_data
{
	public int rail;
	public int no;
}

///<summary>
/// rail_data_list
///</summary>
public class rail_data_list{
	public rail_data prev;
	public rail_data next;
}

///<summary>
/// 線路データ
///</summary>
public class rail_list
{
	public int prev_rail;
	public int block;
	public Vector3 offsetpos;
	public Vector3 dir;
	public int mdl_no;
	public int kasenchu_mdl_no;
	public float per;
	public UInt32 flg;
	/// <summary>
	/// Each element links this entry to neighbouring rail_data references: prev and next each carry
	/// a rail and a no index.
	/// </summary>
	public rail_data_list[] r;//ポインタにしないといけないので、特殊処理
}

///<summary>
/// 上りと下りで交差するところ
///</summary>
public class rail_pri_list
{
	public int rail_index;
	public int pri_rail_index;
}

///<summary>
/// 環境音データ
///</summary>
public class amb_list
{
	public int rail_no;
	public float length;
	/// <summary>
	/// This list is created with the object, so callers can Add to it without a null check.
	/// </summary>
	public List<amb_data> datalist=new List<amb_data>();
}
public class amb_data
{
	public int mdl_no;
	public int parentindex;
	public Vector3 offsetpos;
	public Vector3 dir;
	public Vector3 joint_dir;
	public float per;
	public float size_per;
}

public class cpu_data
{
	public int rail;
	public int train_no;
	public int run_type;
	public int min_len;
	public int max_len;
	public int max_speed;
	public int min_speed;
	public float p1;
}

[Serializable]
public class event_data
{
	public int event_no;
	public int event_type;
	public int rail_no;
	public float offset;
	public int is_load;
	public float[] param;//0-3
}


[Serializable]
public class StationData
{
	public int Index;
	public int Rail;
	public float Offset;
	public string StationName;
	public string HuriganaEN;
	public string HuriganaJP;

	/// <summary>
	/// Returns HuriganaJP when the game manager reports Japanese readings, and HuriganaEN
	/// otherwise. It needs a cGameMgr in the scene, because Instance logs an error and returns null
	/// when none is found.
	/// </summary>
	public string GetHurigana()
	{
		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsHuriganaJP()){
			return HuriganaJP;
		}

		return HuriganaEN;
	}
}


///<summary>
/// ステージリソース情報
///</summary>
public class StageResData
{
	public string ab;
	public string res_name;
}

///<summary>
/// テクスチャ情報
///</summary>
public class TexInfoData
{
	public int amb;			/* バンドル */
	public int amb_child;	/* ファイル名の接頭子(Assets/+この値+res_name) */
	public int res_data_index;
	public int tex_type;
	public int change_index;	/* テクスチャの参照番号変更(通常0) */
	public int mat_index;		/* どのマテリアルの適応するか */
	public float f1;			/* サイズ等パラメータ */
	public float f2;
}
