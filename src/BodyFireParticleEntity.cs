using UnityEngine;

/// <summary>
/// Fire on a car body; it burns until stopped.
/// </summary>
public class BodyFireParticleEntity : MonoBehaviour
{
	public ParticleSystem[] mParticle = new ParticleSystem[0];

	public void Play()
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

	public void Stop()
	{
		for (int i = 0; i < mParticle.Length; i++)
		{
			if (mParticle[i] != null)
			{
				mParticle[i].Stop();
			}
		}
		gameObject.SetActive(false);
	}
}
