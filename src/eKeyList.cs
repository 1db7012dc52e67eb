namespace XInputDotNetPure
{
	//パッドのボタン (Keyconfig.dat に数字で保存)
	public enum eKeyList
	{
		/// <summary>
		/// Stored as numbers, so inserting or reordering entries changes the meaning of saved
		/// configs.
		/// </summary>
		A,
		B,
		X,
		Y,
		LShoulder,
		RShoulder,
		LTri,
		RTri,
		Start,
		Back,
		LStick,
		RStick,
		/// <summary>
		/// MAX is both the button count and the value meaning "no button".
		/// </summary>
		MAX,
	}
}
