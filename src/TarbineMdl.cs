using UnityEngine;

/// <summary>
/// The gas turbine shown in a scene: its rotor spins up when started and turns each update.
/// </summary>
public class TarbineMdl : MonoBehaviour
{
	public Transform[] Rotor = new Transform[0];
	public float MaxRotSpeed = 1440f;
	public float StartTime = 2f;

	cInter m_RotSpeed = new cInter();
	float m_Angle;

	/// <summary>
	/// Ready for screen_no (0 = 1P, 1 = 2P), stopped and hidden until TarbineStart.
	/// </summary>
	public void Create(int screen_no)
	{
		m_RotSpeed.Set(0f);
		m_Angle = 0f;
		int layer = LayerMask.NameToLayer("EffectCam");
		Transform[] all = GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < all.Length; i++)
		{
			all[i].gameObject.layer = layer;
		}
		UpdateRot();
	}

	public void TarbineStart()
	{
		gameObject.SetActive(true);
		m_RotSpeed.Set(cInter.eInter.eAdd, MaxRotSpeed, StartTime);
	}

	public void UpdateTarbine(float t)
	{
		m_RotSpeed.UpDate(t);
		m_Angle = Mathf.Repeat(m_Angle + m_RotSpeed.Get() * t, 360f);
		UpdateRot();
	}

	void UpdateRot()
	{
		for (int i = 0; i < Rotor.Length; i++)
		{
			if (Rotor[i] != null)
			{
				Rotor[i].localRotation = Quaternion.Euler(0f, 0f, m_Angle);
			}
		}
	}

	public void Hide()
	{
		m_RotSpeed.Set(0f);
		gameObject.SetActive(false);
	}
}
