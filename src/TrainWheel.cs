using UnityEngine;

/// <summary>
/// One axle on the rails. Its place is a RailPos; offsets along the rail follow the formation's
/// convention (positive = increasing p on the rail the train started on).
/// </summary>
public class TrainWheel : MonoBehaviour
{
	public RailLine NowRail;
	public RailLine NextRail;
	public TrainWheel PrevWheel;
	public float WheelLength = 2.5f;
	public Transform WheelPos;

	RailPos m_Pos = new RailPos();
	// true while the rail under this axle runs against the formation's p direction
	bool m_Rev;

	void Awake()
	{
		// the axle's pose point (TrackEditer measures between them); unset = the axle itself
		if (WheelPos == null)
		{
			WheelPos = transform;
		}
	}

	public RailPos NowPos()
	{
		return m_Pos;
	}

	public void SetRailPos(RailLine r, float p)
	{
		SetRailPos(new RailPos(r, p), false);
	}

	public void SetRailPos(RailPos pos, bool rev)
	{
		m_Pos = new RailPos();
		m_Pos.Copy(pos);
		m_Rev = rev;
		NowRail = m_Pos.r;
		NextRail = GetRailPos(WheelLength).r;
		UpdateWheelPos();
	}

	public bool IsRev()
	{
		return m_Rev;
	}

	/// <summary>
	/// The rail point offset further along (negative = behind in p).
	/// </summary>
	public RailPos GetRailPos(float offset)
	{
		if (m_Pos.r == null)
		{
			return new RailPos();
		}
		return new RailPos(m_Pos.r, m_Pos.p + (m_Rev ? -offset : offset));
	}

	/// <summary>
	/// Moves the axle by len along the rail; false when it ran off the network.
	/// </summary>
	public bool Move(float len)
	{
		if (m_Pos.r == null)
		{
			return false;
		}
		RailPos pos = GetRailPos(len);
		if (pos.r == null)
		{
			return false;
		}
		m_Pos = pos;
		NowRail = m_Pos.r;
		NextRail = GetRailPos(len >= 0f ? WheelLength : -WheelLength).r;
		return true;
	}

	public Vector3 GetWheelPos()
	{
		if (m_Pos.r == null)
		{
			return transform.position;
		}
		return m_Pos.GetPos();
	}

	public Vector3 GetUp()
	{
		if (m_Pos.r == null)
		{
			return Vector3.up;
		}
		return m_Pos.GetUp();
	}

	/// <summary>
	/// Rail tangent in the formation's +p direction.
	/// </summary>
	public Vector3 GetDir()
	{
		if (m_Pos.r == null)
		{
			return transform.forward;
		}
		return m_Rev ? -m_Pos.GetDir() : m_Pos.GetDir();
	}

	/// <summary>
	/// Poses the axle object on its rail point; called after the car and bogie are posed.
	/// </summary>
	public void UpdateWheelPos()
	{
		if (m_Pos.r == null)
		{
			return;
		}
		transform.position = GetWheelPos();
		Vector3 dir = GetDir();
		if (dir.sqrMagnitude > 0f)
		{
			transform.rotation = Quaternion.LookRotation(dir, GetUp());
		}
	}
}
