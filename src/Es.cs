/*
 * Scrolls two transforms each frame by the manager's MgrUpdate times AddY and AddZ, pulling each
 * back by Height or Width once it passes that value, so the motion loops.
 */
using UnityEngine;

public class Es : MonoBehaviour
{
	public Transform YTree;

	public Transform ZTree;

	public float AddY;

	public float Height;

	public float AddZ;

	public float Width;

	private Vector3 v = Vector3.zero;

	private void Update()
	{
		v = YTree.localPosition;
		v.y += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * AddY;
		// At most one wrap happens per frame: with Height 10, y 9.5 and a step of 1, y becomes
		// 0.5.
		if (v.y > Height)
		{
			v.y -= Height;
		}
		YTree.localPosition = v;
		v = ZTree.localPosition;
		v.z += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * AddZ;
		if (v.z > Width)
		{
			v.z -= Width;
		}
		ZTree.localPosition = v;
	}
}
