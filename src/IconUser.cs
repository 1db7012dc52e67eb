using UnityEngine;

//車両アイコンに乗るプレイヤー表示
public class IconUser : MonoBehaviour
{
	public Renderer mMesh;
	public float OffsetY = 0.0f;
	public float OffsetZ = 0.0f;
	public float UpDownH = 0.05f;

	float Tm = 0.0f;

	void LateUpdate()
	{
		Tm += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		// Bobs ±UpDownH around OffsetY, one full cycle every 2 seconds of Tm.
		transform.localPosition = new Vector3(0.0f, OffsetY + Mathf.Sin(Tm * Mathf.PI) * UpDownH, OffsetZ);
	}
}
