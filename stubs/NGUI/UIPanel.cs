// Stands in for NGUI's UIPanel: groups widgets; its alpha fades all of them.
using UnityEngine;

public class UIPanel : UIRect
{
	public float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
