using ixvelio;
using UnityEngine;
using static UnityEngine.UI.GridLayoutGroup;

/// <summary>
/// 車両アイコンリスト
/// </summary>
public class TrainIconList
{
	/// <summary>
	/// 汽車型式名
	/// </summary>
	public string mdl_name;

	/// <summary>
	/// アイコン
	/// </summary>
	public string icon;

	/// <summary>
	/// キャラクタ名
	/// </summary>
	public string chara_name;
	
	/// <summary>
	/// 1Pビッグカード
	/// </summary>
	public string image1P_name;
	
	/// <summary>
	/// 2Pビッグカード
	/// </summary>
	public string image2P_name;
}
