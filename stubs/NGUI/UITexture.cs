// Stands in for NGUI's UITexture: a widget showing a Texture through a uv rectangle.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mTexture;
	public Shader mShader;
	public Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set { mShader = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	public void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex == null)
		{
			return;
		}
		SetPixelSize(tex.width * mRect.width, tex.height * mRect.height);
	}
}
