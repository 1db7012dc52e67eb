using XInputDotNetPure;

/// <summary>
/// Reads the XInput pads and keeps each one's previous state for edge checks.
/// </summary>
public class xGamePad
{
	/// <summary>
	/// Matches XInput's four PlayerIndex slots, 0 to 3.
	/// </summary>
	const int PAD_MAX = 4;

	/// <summary>
	/// GetState and GetInput keep separate previous states, so each sees its own edges. Calling
	/// either twice in a frame makes the second call see no change.
	/// </summary>
	GamePadState[] mOld;
	GamePadState[] mInputOld;

	public void Create()
	{
		mOld = new GamePadState[PAD_MAX];
		mInputOld = new GamePadState[PAD_MAX];
		for (int i = 0; i < PAD_MAX; i++)
		{
			// Seeded with the current state so buttons already held are not reported as new
			// presses.
			mOld[i] = GamePad.GetState((PlayerIndex)i);
			mInputOld[i] = mOld[i];
		}
	}

	//つながっているパッドの数
	public int GetPadCnt()
	{
		int cnt = 0;
		for (int i = 0; i < PAD_MAX; i++)
		{
			if (GamePad.GetState((PlayerIndex)i).IsConnected)
			{
				cnt++;
			}
		}
		return cnt;
	}

	//毎フレーム 1 回: 今の状態と前回の状態
	public xGamePadState GetState(int pad_index)
	{
		if (pad_index < 0 || pad_index >= PAD_MAX)
		{
			// An out-of-range index gets a default state instead of throwing.
			return new xGamePadState();
		}
		if (mOld == null)
		{
			Create();
		}
		GamePadState now = GamePad.GetState((PlayerIndex)pad_index);
		xGamePadState ret = new xGamePadState(now, mOld[pad_index]);
		mOld[pad_index] = now;
		return ret;
	}

	//前回から新しく押されたボタン (なければ MAX)
	public eKeyList GetInput(int pad_index)
	{
		if (pad_index < 0 || pad_index >= PAD_MAX)
		{
			return eKeyList.MAX;
		}
		if (mInputOld == null)
		{
			Create();
		}
		GamePadState now = GamePad.GetState((PlayerIndex)pad_index);
		GamePadState old = mInputOld[pad_index];
		// Stored even while disconnected, so the next comparison is against the disconnected
		// state.
		mInputOld[pad_index] = now;
		if (!now.IsConnected)
		{
			return eKeyList.MAX;
		}
		// If several buttons go down in the same frame, the lowest enum value is returned.
		for (int i = 0; i < (int)eKeyList.MAX; i++)
		{
			if (xGamePadState.IsOn(now, (eKeyList)i) && !xGamePadState.IsOn(old, (eKeyList)i))
			{
				return (eKeyList)i;
			}
		}
		return eKeyList.MAX;
	}
}
