namespace XInputDotNetPure
{
	/// <summary>
	/// Button names for the key config labels.
	/// </summary>
	public static class eKeyListEx
	{
		public static string ToStringEx(eKeyList key)
		{
			switch (key)
			{
			case eKeyList.LShoulder:
				return "LB";
			case eKeyList.RShoulder:
				return "RB";
			case eKeyList.LTri:
				return "LT";
			case eKeyList.RTri:
				return "RT";
			case eKeyList.LStick:
				return "LS";
			case eKeyList.RStick:
				return "RS";
			// MAX means no button, shown as "-".
			case eKeyList.MAX:
				return "-";
			default:
				// A, B, X, Y, Start and Back show their enum names.
				return key.ToString();
			}
		}
	}
}
