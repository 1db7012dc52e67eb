using UnityEngine;

/// <summary>
/// An afterimage of one GN mesh: it copies the mesh where it stands and fades out over its life.
/// </summary>
public class TransamMesh : MonoBehaviour
{
	public MeshFilter Fil;
	public MeshRenderer Ren;
	public Color BaseColor = new Color(1f, 0.2f, 0.2f, 0.5f);

	float m_Life;
	float m_LifeMax;

	public void Init(float life, GNMesh src)
	{
		if (Fil == null) { Fil = GetComponent<MeshFilter>(); }
		if (Ren == null) { Ren = GetComponent<MeshRenderer>(); }
		m_Life = life;
		// The divisor never drops to zero, while m_Life keeps a non-positive life, so the first
		// update hides it.
		m_LifeMax = life > 0f ? life : 0.01f;
		transform.position = src.transform.position;
		transform.rotation = src.transform.rotation;
		// World scale goes into localScale, so it matches the source only while this object has no
		// scaled parent.
		transform.localScale = src.transform.lossyScale;
		if (Fil != null && src.Fil != null)
		{
			Fil.sharedMesh = src.Fil.sharedMesh;
		}
		gameObject.SetActive(true);
		SetAlpha(1f);
	}

	public void UpdateTransam(float t)
	{
		m_Life -= t;
		if (m_Life <= 0f)
		{
			gameObject.SetActive(false);
			return;
		}
		// For example, 0.5 left of 1 gives 0.5, so BaseColor alpha 0.5 becomes 0.25.
		SetAlpha(m_Life / m_LifeMax);
	}

	void SetAlpha(float a)
	{
		// Ren.material gives this renderer its own material copy.
		if (Ren != null && Ren.material != null)
		{
			Color c = BaseColor;
			c.a *= a;
			Ren.material.SetColor(Define.Shader_Color, c);
		}
	}

	public void Remove()
	{
		// The mesh is not hidden here; the next update deactivates it.
		m_Life = 0f;
		if (Fil != null)
		{
			Fil.sharedMesh = null;
		}
	}
}
