using UnityEngine;

//メッセージウィンドウに重ねる画像
public class MsgWnd_Over : MonoBehaviour
{
	/// <summary>
	/// Image laid over the message window, active only while the window is shown in menu mode.
	/// </summary>
	public UI2DSprite OverSprite;
}
