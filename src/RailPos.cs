using UnityEngine;

/// <summary>
/// A point on the track: a rail line and a distance along it, in the rail's own direction.
/// </summary>
public class RailPos
{
	public RailLine r;
	public float p;

	public RailPos()
	{
		r = null;
		p = 0.0f;
	}

	public RailPos(RailLine r, float p)
	{
		Set(r, p);
	}

	/// <summary>
	/// p past either end of the line moves onto the next or previous lines (and rails, by the
	/// active NextSort link); r becomes null when the point falls off the track.
	/// </summary>
	public void Set(RailLine line, float pos)
	{
		r = line;
		p = pos;
		if (r == null) return;

		while (p > r.Length)
		{
			RailLine next = r.NextLine();
			if (next == null)
			{
				r = null;
				return;
			}
			p -= r.Length;
			r = next;
		}
		while (p < 0.0f)
		{
			RailLine prev = r.PrevLine();
			if (prev == null)
			{
				r = null;
				return;
			}
			r = prev;
			p += r.Length;
		}
	}

	public void Copy(RailPos src)
	{
		r = src.r;
		p = src.p;
	}

	public Vector3 GetPos()
	{
		return r.GetPos(p);
	}

	public Vector3 GetDir()
	{
		return r.transform.forward;
	}

	public Vector3 GetUp()
	{
		return r.transform.up;
	}

	public Quaternion GetRot()
	{
		return r.transform.rotation;
	}
}
