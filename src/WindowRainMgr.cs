using UnityEngine;

/// <summary>
/// Settings shared by the rain drops on a window; a drop that touches a trigger is taken off.
/// </summary>
public class WindowRainMgr : MonoBehaviour
{
	public float DropInterValTime = 0.5f;
	public float SpeedMinY = 0.5f;
	public float SpeedMaxY = 2.0f;
	public float SpeedMinX = -0.2f;
	public float SpeedMaxX = 0.2f;

	public void Hit(GameObject drop)
	{
		drop.SetActive(false);
	}
}
