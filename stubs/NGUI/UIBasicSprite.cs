// Stands in for NGUI's UIBasicSprite: a widget that shows part of an image (fillAmount 0-1).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	// NGUI keeps pixel sizes even so the widget centre stays on a pixel.
	protected void SetPixelSize(float w, float h)
	{
		int x = Mathf.RoundToInt(w);
		int y = Mathf.RoundToInt(h);
		if ((x & 1) == 1) ++x;
		if ((y & 1) == 1) ++y;
		width = x;
		height = y;
	}
}
