/*
 * Fades and moves an effect object in front of the camera. SetAlpha and SetPos start a tween and
 * apply its current value at once, and TakUpdate advances only the tweens still running. Alpha
 * goes into the _Color alpha of every renderer, and position goes to PosTree's local position.
 */
using UnityEngine;

/// <summary>
/// Effect in front of the script camera (ScriptEngine puts it on the camera every frame): alpha and local
/// position tweens; it hides itself once faded out.
/// </summary>
public class CamFrontTakmis : MonoBehaviour
{
	public Transform PosTree;
	public Renderer[] mRenderer;

	cInter Alpha = new cInter();
	cInter3D Pos = new cInter3D();
	static readonly int COLOR_ID = Shader.PropertyToID("_Color");

	void Awake()
	{
		if (PosTree == null)
		{
			PosTree = transform;
		}
		if (mRenderer == null || mRenderer.Length == 0)
		{
			mRenderer = GetComponentsInChildren<Renderer>(true);
		}
	}

	public void SetAlpha(cInter.eInter inter, float a, float t)
	{
		Alpha.Set(inter, a, t);
		// Only a positive target turns the object on. A fade to zero leaves it active until
		// UpdateAlpha sees the tween stop at zero.
		if (a > 0f)
		{
			gameObject.SetActive(true);
		}
		UpdateAlpha();
	}

	public void SetPos(cInter.eInter inter, float x, float y, float z, float t)
	{
		Pos.Set(inter, new Vector3(x, y, z), t);
		UpdatePos();
	}

	public void TakUpdate(float t)
	{
		if (!Pos.IsStop())
		{
			Pos.UpDate(t);
			UpdatePos();
		}
		if (!Alpha.IsStop())
		{
			Alpha.UpDate(t);
			UpdateAlpha();
		}
	}

	void UpdatePos()
	{
		if (PosTree != null && PosTree != transform)
		{
			PosTree.localPosition = Pos.Get();
		}
	}

	void UpdateAlpha()
	{
		float a = Alpha.Get();
		if (mRenderer != null)
		{
			for (int i = 0; i < mRenderer.Length; i++)
			{
				// Renderer.material gives each renderer its own material copy, so changing alpha
				// here leaves shared materials untouched.
				if (mRenderer[i] == null || mRenderer[i].material == null) { continue; }
				Color c = mRenderer[i].material.GetColor(COLOR_ID);
				c.a = a;
				mRenderer[i].material.SetColor(COLOR_ID, c);
			}
		}
		// 消えきったら隠す
		if (a <= 0f && Alpha.IsStop())
		{
			gameObject.SetActive(false);
		}
	}
}
