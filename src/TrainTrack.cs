using UnityEngine;

/// <summary>
/// One bogie: a front axle and the axle behind it (FrontWheel.PrevWheel) on the rails, with its
/// model tree and the drift points the car reads.
/// </summary>
public class TrainTrack : MonoBehaviour
{
	public TrainWheel FrontWheel;
	public TrainBody ParentBody;
	public TrainTrack BackTrack;
	public TrainTrack ParentTrack;
	public TrainTrack CopyParentTrack;
	public int TrackIndex;
	public bool IsDriftTrack;

	public Transform DriftFR;
	public Transform DriftFL;
	public Transform DriftBR;
	public Transform DriftBL;
	public Transform MdlTree;
	public TrackMdlData mTrackMdlData;
	public Transform JointPos;
	public Transform OneTrackRot;

	public AudioSource BodySound;
	public float TrackHight = 0.5f;
	public float RailW = 2.3f;
	public int Dir = 1;

	void Awake()
	{
		CreateTree();
	}

	/// <summary>
	/// A model without some of the points gets them here, at the bogie's centre.
	/// </summary>
	public void CreateTree()
	{
		if (FrontWheel == null)
		{
			FrontWheel = CreateChild("FrontWheel", new Vector3(0, 0, 1.25f)).gameObject.AddComponent<TrainWheel>();
		}
		if (FrontWheel.PrevWheel == null)
		{
			FrontWheel.PrevWheel = CreateChild("PrevWheel", new Vector3(0, 0, -1.25f)).gameObject.AddComponent<TrainWheel>();
			FrontWheel.PrevWheel.WheelLength = FrontWheel.WheelLength;
		}
		if (MdlTree == null) { MdlTree = CreateChild("MdlTree", Vector3.zero); }
		if (OneTrackRot == null) { OneTrackRot = MdlTree; }
		if (JointPos == null) { JointPos = CreateChild("JointPos", Vector3.zero); }
		if (DriftFR == null) { DriftFR = CreateChild("DriftFR", new Vector3(RailW * 0.5f, 0, 0)); }
		if (DriftFL == null) { DriftFL = CreateChild("DriftFL", new Vector3(-RailW * 0.5f, 0, 0)); }
		if (DriftBR == null) { DriftBR = CreateChild("DriftBR", new Vector3(RailW * 0.5f, 0, 0)); }
		if (DriftBL == null) { DriftBL = CreateChild("DriftBL", new Vector3(-RailW * 0.5f, 0, 0)); }
	}

	Transform CreateChild(string child_name, Vector3 pos)
	{
		Transform t = new GameObject(child_name).transform;
		t.SetParent(transform, false);
		t.localPosition = pos;
		return t;
	}

	/// <summary>
	/// Gauge: the drift points sit on the two rails, half the gauge out from the centre.
	/// </summary>
	public void SetRailW(float w)
	{
		RailW = w;
		CreateTree();
		SetX(DriftFR, w * 0.5f);
		SetX(DriftBR, w * 0.5f);
		SetX(DriftFL, -w * 0.5f);
		SetX(DriftBL, -w * 0.5f);
	}

	static void SetX(Transform t, float x)
	{
		Vector3 v = t.localPosition;
		v.x = x;
		t.localPosition = v;
	}

	public void ChangeDir(int dir)
	{
		Dir = dir >= 0 ? 1 : -1;
		if (FrontWheel != null && FrontWheel.NowPos().r != null)
		{
			InitRailPos(FrontWheel.NowPos());
		}
	}

	/// <summary>
	/// Puts the front axle on pos and the second axle one axle spacing behind it.
	/// </summary>
	public void InitRailPos(RailPos pos)
	{
		InitRailPos(pos, false);
	}

	public void InitRailPos(RailPos pos, bool rev)
	{
		CreateTree();
		FrontWheel.SetRailPos(pos, rev);
		FrontWheel.PrevWheel.SetRailPos(FrontWheel.GetRailPos(-FrontWheel.WheelLength * Dir), rev);
		UpdatePose(0f, 0f);
	}

	/// <summary>
	/// Moves both axles by len (formation p units, sign included).
	/// </summary>
	public bool Move(float len)
	{
		bool ret = FrontWheel.Move(len);
		if (FrontWheel.PrevWheel != null)
		{
			ret &= FrontWheel.PrevWheel.Move(len);
		}
		return ret;
	}

	/// <summary>
	/// Centre of the bogie on the rails.
	/// </summary>
	public Vector3 GetCenter()
	{
		if (FrontWheel.PrevWheel == null)
		{
			return FrontWheel.GetWheelPos();
		}
		return (FrontWheel.GetWheelPos() + FrontWheel.PrevWheel.GetWheelPos()) * 0.5f;
	}

	/// <summary>
	/// Travel direction of the bogie (front axle minus back axle).
	/// </summary>
	public Vector3 GetForward()
	{
		if (FrontWheel.PrevWheel != null)
		{
			Vector3 v = FrontWheel.GetWheelPos() - FrontWheel.PrevWheel.GetWheelPos();
			if (v.sqrMagnitude > 0.0001f)
			{
				return v.normalized;
			}
		}
		return FrontWheel.GetDir() * Dir;
	}

	/// <summary>
	/// Places the bogie object on its axles, shifted sideways by x and lifted by y.
	/// </summary>
	public void UpdatePose(float x, float y)
	{
		Vector3 fw = GetForward();
		Vector3 up = FrontWheel.GetUp();
		Vector3 right = Vector3.Cross(up, fw).normalized;
		transform.position = GetCenter() + right * x + up * (y + TrackHight);
		if (fw.sqrMagnitude > 0f)
		{
			transform.rotation = Quaternion.LookRotation(fw, up);
		}
		FrontWheel.UpdateWheelPos();
		if (FrontWheel.PrevWheel != null)
		{
			FrontWheel.PrevWheel.UpdateWheelPos();
		}
	}
}
