using UnityEngine;

/// <summary>
/// The glow around a car (placed under its BodyPos); its strength eases to the alpha it is given.
/// </summary>
public class TrainAura : MonoBehaviour
{
	public Renderer[] mRenderer = new Renderer[0];
	public Color AuraColor = Color.white;

	cInter m_Alpha = new cInter();

	void Awake()
	{
		m_Alpha.Set(0f);
	}

	public void SetAlpha(float alpha, float t)
	{
		gameObject.SetActive(true);
		m_Alpha.Set(cInter.eInter.eAddSub, alpha, t);
		if (t <= 0f)
		{
			m_Alpha.Set(alpha);
		}
		Apply();
	}

	void Update()
	{
		if (m_Alpha.IsStop())
		{
			return;
		}
		m_Alpha.UpDate(Time.deltaTime);
		Apply();
	}

	void Apply()
	{
		Color c = AuraColor;
		c.a = m_Alpha.Get();
		for (int i = 0; i < mRenderer.Length; i++)
		{
			if (mRenderer[i] != null)
			{
				mRenderer[i].enabled = c.a > 0f;
				mRenderer[i].material.SetColor(Define.Shader_TintColor, c);
			}
		}
	}

	public void Remove()
	{
		m_Alpha.Set(0f);
		Apply();
	}
}
