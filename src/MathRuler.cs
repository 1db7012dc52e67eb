using UnityEngine;

/// <summary>
/// Position helpers: the midpoint of two points, and a point offset in an object's own axes.
/// </summary>
public class MathRuler : MonoBehaviour
{
	public Vector3 MathCenterPos(Vector3 start_pos, Vector3 end_pos)
	{
		return (start_pos + end_pos) * 0.5f;
	}

	//start_t から見た offset の位置と向きに自分を置いて返す
	public Transform MathOffsetPos(Transform start_t, Vector3 offset)
	{
		transform.position = start_t.TransformPoint(offset);
		transform.rotation = start_t.rotation;
		return transform;
	}
}
