// Stands in for XInputDotNetPure (the XInput pad library): four virtual pads that the start plugs in and presses.
namespace XInputDotNetPure
{
	public enum PlayerIndex
	{
		One,
		Two,
		Three,
		Four,
	}

	public enum ButtonState
	{
		Pressed,
		Released,
	}

	public struct GamePadButtons
	{
		public ButtonState A, B, X, Y, Start, Back, Guide, LeftShoulder, RightShoulder, LeftStick, RightStick;
	}

	public struct GamePadDPad
	{
		public ButtonState Up, Down, Left, Right;
	}

	public struct GamePadThumbSticks
	{
		public struct StickValue
		{
			public float X, Y;
		}

		public StickValue Left, Right;
	}

	public struct GamePadTriggers
	{
		public float Left, Right;
	}

	public struct GamePadState
	{
		public bool IsConnected;
		public GamePadButtons Buttons;
		public GamePadDPad DPad;
		public GamePadThumbSticks ThumbSticks;
		public GamePadTriggers Triggers;
	}

	public static class GamePad
	{
		static GamePadState[] mPads = NewPads();

		static GamePadState[] NewPads()
		{
			GamePadState[] pads = new GamePadState[4];
			for (int i = 0; i < pads.Length; i++)
			{
				pads[i] = Released();
			}
			return pads;
		}

		static GamePadState Released()
		{
			GamePadState s = new GamePadState();
			ButtonState r = ButtonState.Released;
			s.Buttons = new GamePadButtons { A = r, B = r, X = r, Y = r, Start = r, Back = r, Guide = r, LeftShoulder = r, RightShoulder = r, LeftStick = r, RightStick = r };
			s.DPad = new GamePadDPad { Up = r, Down = r, Left = r, Right = r };
			return s;
		}

		/// <summary>
		/// Returns only what Plug, SetButton and SetTrigger stored, so the sticks stay at zero. The
		/// real library reads the pad on each call.
		/// </summary>
		public static GamePadState GetState(PlayerIndex i)
		{
			return mPads[(int)i];
		}

		// Host: n is the PlayerIndex number (0-3).
		public static void Plug(int n)
		{
			mPads[n].IsConnected = true;
		}

		public static void Unplug(int n)
		{
			mPads[n] = Released();
		}

		public static void SetButton(int n, string button, bool down)
		{
			ButtonState s = down ? ButtonState.Pressed : ButtonState.Released;
			switch (button)
			{
				case "A": mPads[n].Buttons.A = s; break;
				case "B": mPads[n].Buttons.B = s; break;
				case "X": mPads[n].Buttons.X = s; break;
				case "Y": mPads[n].Buttons.Y = s; break;
				case "Start": mPads[n].Buttons.Start = s; break;
				case "Back": mPads[n].Buttons.Back = s; break;
				case "Guide": mPads[n].Buttons.Guide = s; break;
				case "LB": mPads[n].Buttons.LeftShoulder = s; break;
				case "RB": mPads[n].Buttons.RightShoulder = s; break;
				case "LS": mPads[n].Buttons.LeftStick = s; break;
				case "RS": mPads[n].Buttons.RightStick = s; break;
				case "Up": mPads[n].DPad.Up = s; break;
				case "Down": mPads[n].DPad.Down = s; break;
				case "Left": mPads[n].DPad.Left = s; break;
				case "Right": mPads[n].DPad.Right = s; break;
				default: throw new System.ArgumentException("unknown pad button " + button);
			}
		}

		public static void SetTrigger(int n, bool right, float v)
		{
			if (right)
			{
				mPads[n].Triggers.Right = v;
			}
			else
			{
				mPads[n].Triggers.Left = v;
			}
		}
	}
}
