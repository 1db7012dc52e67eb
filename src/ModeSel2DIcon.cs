using UnityEngine;

//モード選択の2Dアイコン
public class ModeSel2DIcon : MonoBehaviour
{
	/// <summary>
	/// References to the icon image and caption label of one mode entry; no behaviour of its own.
	/// </summary>
	public UI2DSprite IconSprite;
	public UILabel Label;
}
