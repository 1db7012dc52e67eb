using UnityEngine;

//メッセージウィンドウ(文字を時間で送る)
public class MsgWnd : MonoBehaviour
{
	//シスメッセージの種類
	public enum eMsg
	{
		GetTrain,
		Story,
		MusicText,
	}

	public GameObject ViewTree;
	public GameObject WndTree;
	public UILabel MsgLabel;
	public MsgWnd_Over mOver;

	//1秒に送る文字数
	public float MsgSpeed = 30.0f;
	/// <summary>
	/// Window positions per mode: menu, single-screen battle, and the 1P and 2P halves of a split
	/// screen.
	/// </summary>
	public Vector3 MenuPos = new Vector3(0.0f, -220.0f, 0.0f);
	public Vector3 BtlPos = new Vector3(0.0f, -240.0f, 0.0f);
	public Vector3 Btl1PPos = new Vector3(0.0f, 30.0f, 0.0f);
	public Vector3 Btl2PPos = new Vector3(0.0f, -240.0f, 0.0f);

	public bool ShowFlg = false;
	/// <summary>
	/// IsMenu only decides the overlay. The overlay shows only while the window is shown in menu
	/// mode.
	/// </summary>
	bool IsMenu = false;
	string Msg = "";
	float ShowCnt = 0.0f;

	public void SetOver(MsgWnd_Over over)
	{
		mOver = over;
		UpdateOver();
	}

	public void Show()
	{
		ShowFlg = true;
		WndTree.SetActive(true);
		UpdateOver();
	}

	public void Hide()
	{
		ShowFlg = false;
		WndTree.SetActive(false);
		UpdateOver();
	}

	void UpdateOver()
	{
		if(mOver != null)
		{
			// The overlay follows both flags, so UpdateOver must run after every change to ShowFlg
			// or IsMenu.
			mOver.gameObject.SetActive(ShowFlg && IsMenu);
		}
	}

	public void SetMsg(string str)
	{
		// A null message becomes empty, so Length and Substring never see null. An empty message
		// counts as already ended.
		Msg = (str == null) ? "" : str;
		ShowCnt = 0.0f;
		UpdateLabel();
		Show();
	}

	//全文表示
	public void SetEnd()
	{
		// Jumps straight to the full text. ShowCnt is a character count, not a time.
		ShowCnt = Msg.Length;
		UpdateLabel();
	}

	public bool IsEnd()
	{
		return ShowCnt >= Msg.Length;
	}

	public void Sync(float t)
	{
		if(!ShowFlg || IsEnd()) { return; }
		ShowCnt += t * MsgSpeed;
		// Clamped so Substring never reads past the end of the message.
		if(ShowCnt > Msg.Length) { ShowCnt = Msg.Length; }
		UpdateLabel();
	}

	void UpdateLabel()
	{
		// ShowCnt is fractional and the cast floors it. With MsgSpeed 30 and 0.05 s steps, 1.5
		// characters are added per step, so after 3 steps ShowCnt is 4.5 and 4 characters show.
		MsgLabel.text = Msg.Substring(0, (int)ShowCnt);
	}

	public void SetMenuMode()
	{
		gameObject.SetActive(true);
		IsMenu = true;
		transform.localPosition = MenuPos;
		// Entering menu mode always hides the window; a new SetMsg is needed to show it again.
		Hide();
	}

	public void SetBtlMode()
	{
		IsMenu = false;
		transform.localPosition = BtlPos;
		UpdateOver();
	}

	//2画面時の位置(0:1P 1:2P)
	public void SetBtlMode(int index)
	{
		gameObject.SetActive(true);
		IsMenu = false;
		transform.localPosition = (index == 0) ? Btl1PPos : Btl2PPos;
		UpdateOver();
	}
}
