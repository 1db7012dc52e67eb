// Stands in for NGUI's UILabel: a widget showing text (the start prints visible labels as the screen).
public class UILabel : UIWidget
{
	public string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
