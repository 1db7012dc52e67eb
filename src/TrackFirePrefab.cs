using UnityEngine;

/// <summary>
/// Sparks from one side's wheels: kept burning at a point while Play is called, out shortly after.
/// </summary>
public class TrackFirePrefab : MonoBehaviour
{
	public ParticleSystem[] mParticle = new ParticleSystem[0];
	public float KeepTime = 0.1f;

	float m_Time;

	public void Play(Transform pos)
	{
		transform.position = pos.position;
		transform.rotation = pos.rotation;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			for (int i = 0; i < mParticle.Length; i++)
			{
				if (mParticle[i] != null)
				{
					mParticle[i].Play();
				}
			}
		}
		m_Time = KeepTime;
	}

	void Update()
	{
		m_Time -= Time.deltaTime;
		if (m_Time <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
