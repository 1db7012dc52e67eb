// Stands in for NGUI's UIWidget: a drawn rectangle with colour, size and depth (draws nothing).
using UnityEngine;

public class UIWidget : UIRect
{
	public Color mColor = Color.white;
	public int mWidth = 100;
	public int mHeight = 100;
	public int mDepth = 0;
	public Material mMat;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, 2); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(value, 2); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}
}
