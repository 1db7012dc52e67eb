using UnityEngine;

/// <summary>
/// One pantograph: it sparks while the wheels it watches pass over a rail joint.
/// </summary>
public class Panta : MonoBehaviour
{
	public TrainWheel[] ChkWheel = new TrainWheel[0];
	public ParticleSystem Spark;

	RailLine m_OldRail;

	void LateUpdate()
	{
		if (ChkWheel.Length == 0 || ChkWheel[0] == null)
		{
			return;
		}
		RailLine now = ChkWheel[0].NowRail;
		if (m_OldRail != null && now != null && now != m_OldRail && Spark != null)
		{
			Spark.Play();
		}
		m_OldRail = now;
	}
}
