using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// One pad's state this frame and the frame before, for held/pressed/released checks.
/// </summary>
public struct xGamePadState
{
	public bool IsConnected;
	public GamePadState Now;
	public GamePadState Old;

	//トリガーをボタンとみなす深さ
	const float TRI_ON = 0.5f;

	public xGamePadState(GamePadState now, GamePadState old)
	{
		IsConnected = now.IsConnected;
		Now = now;
		Old = old;
	}

	public static bool IsOn(GamePadState s, eKeyList key)
	{
		switch (key)
		{
		case eKeyList.A: return s.Buttons.A == ButtonState.Pressed;
		case eKeyList.B: return s.Buttons.B == ButtonState.Pressed;
		case eKeyList.X: return s.Buttons.X == ButtonState.Pressed;
		case eKeyList.Y: return s.Buttons.Y == ButtonState.Pressed;
		case eKeyList.LShoulder: return s.Buttons.LeftShoulder == ButtonState.Pressed;
		case eKeyList.RShoulder: return s.Buttons.RightShoulder == ButtonState.Pressed;
		// A trigger counts as a held button from half depth on, so 0.5 is on and 0.49 is off.
		case eKeyList.LTri: return s.Triggers.Left >= TRI_ON;
		case eKeyList.RTri: return s.Triggers.Right >= TRI_ON;
		case eKeyList.Start: return s.Buttons.Start == ButtonState.Pressed;
		case eKeyList.Back: return s.Buttons.Back == ButtonState.Pressed;
		case eKeyList.LStick: return s.Buttons.LeftStick == ButtonState.Pressed;
		case eKeyList.RStick: return s.Buttons.RightStick == ButtonState.Pressed;
		default: return false;
		}
	}

	public bool GetKey(eKeyList key)
	{
		return IsOn(Now, key);
	}

	public bool GetKeyDown(eKeyList key)
	{
		// This is true only on the first frame of a press. Holding the button gives true once,
		// because Old is on from the next frame.
		return IsOn(Now, key) && !IsOn(Old, key);
	}

	public bool GetKeyUp(eKeyList key)
	{
		// This is true only on the frame the key goes up.
		return !IsOn(Now, key) && IsOn(Old, key);
	}

	//十字キー (右・下が +: ゲームは y < 0 を上とみる)
	public Vector2 GetPad()
	{
		Vector2 v = Vector2.zero;
		// Opposite directions cancel, so Left and Right together give x = 0.
		if (Now.DPad.Right == ButtonState.Pressed) { v.x += 1f; }
		if (Now.DPad.Left == ButtonState.Pressed) { v.x -= 1f; }
		// Up subtracts, so Up with Left gives (-1, -1).
		if (Now.DPad.Up == ButtonState.Pressed) { v.y -= 1f; }
		if (Now.DPad.Down == ButtonState.Pressed) { v.y += 1f; }
		return v;
	}

	public Vector2 GetLStick()
	{
		return new Vector2(Now.ThumbSticks.Left.X, Now.ThumbSticks.Left.Y);
	}

	public Vector2 GetRStick()
	{
		return new Vector2(Now.ThumbSticks.Right.X, Now.ThumbSticks.Right.Y);
	}
}
