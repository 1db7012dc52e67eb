using UnityEngine;

/// <summary>
/// Sparks where two cars touch: shown at a point, hidden again when its particles are done.
/// </summary>
public class BodyHitEffect : MonoBehaviour
{
	public ParticleSystem[] mParticle = new ParticleSystem[0];
	public float ShowTime = 1f;

	float m_Time;

	public void Play(Vector3 pos)
	{
		transform.position = pos;
		Play();
	}

	public void Play()
	{
		gameObject.SetActive(true);
		m_Time = ShowTime;
		for (int i = 0; i < mParticle.Length; i++)
		{
			if (mParticle[i] != null)
			{
				mParticle[i].Play();
			}
		}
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
