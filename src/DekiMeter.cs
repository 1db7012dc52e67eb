using UnityEngine;

//デキの針メーター
public class DekiMeter : MonoBehaviour
{
	public Transform Needle;
	public Renderer MeterMesh;
	public float MaxAngle = 270.0f;
	public float Speed = 8.0f;

	cInter Angle = new cInter();
	Material Mat;

	public void Init()
	{
		Angle.Set(0.0f);
		UpdateNeedle();
	}

	public void SetMeter(float angle)
	{
		// The target is clamped to 0..MaxAngle and reached in 1/Speed (Speed 8 gives 0.125).
		Angle.ChangeEnd(cInter.eInter.eSub, Mathf.Clamp(angle, 0.0f, MaxAngle), 1.0f / Speed);
	}

	//針を目標へ追従させる
	public void UpdateMeter(float t)
	{
		Angle.UpDate(t);
		UpdateNeedle();
	}

	public void SetMeterColor(float r, float g, float b)
	{
		if(MeterMesh == null) { return; }
		// Renderer.material makes a per-renderer copy. It is kept here and destroyed in Remove.
		if(Mat == null) { Mat = MeterMesh.material; }
		Mat.SetColor(Define.Shader_EmissionColor, new Color(r, g, b));
	}

	public void Remove()
	{
		if(Mat != null)
		{
			Destroy(Mat);
			Mat = null;
		}
	}

	void UpdateNeedle()
	{
		if(Needle != null)
		{
			// Negated, so a growing value turns the needle the other way from Unity's positive Z
			// rotation.
			Needle.localRotation = Quaternion.Euler(0.0f, 0.0f, -Angle.Get());
		}
	}
}
