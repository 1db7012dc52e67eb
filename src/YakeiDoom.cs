using UnityEngine;

/// <summary>
/// The night-city dome around the camera: a city and a mountain ring that stage events move and
/// scale (param 0-2 = x, y, z; param 3 = frames to get there).
/// </summary>
public class YakeiDoom : MonoBehaviour
{
	public Transform City;
	public Transform Mount;

	cInter3D CityPos = new cInter3D();
	cInter3D CityScale = new cInter3D();
	cInter3D MountPos = new cInter3D();

	void Awake()
	{
		City = GetTree(City, "City");
		Mount = GetTree(Mount, "Mount");
		CityPos.Set(City.localPosition);
		CityScale.Set(City.localScale);
		MountPos.Set(Mount.localPosition);
	}

	Transform GetTree(Transform t, string name)
	{
		if (t != null) return t;
		t = transform.Find(name);
		if (t != null) return t;
		t = new GameObject(name).transform;
		t.SetParent(transform, false);
		return t;
	}

	/// <summary>
	/// The second screen's dome is drawn on the 2P layer.
	/// </summary>
	public void Set2P()
	{
		int layer = LayerMask.NameToLayer("LongScene2P");
		Transform[] list = GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < list.Length; i++)
		{
			list[i].gameObject.layer = layer;
		}
	}

	public void SetCityPos(event_data e)
	{
		Set(CityPos, e);
	}

	public void SetCityScale(event_data e)
	{
		Set(CityScale, e);
	}

	public void SetMountPos(event_data e)
	{
		Set(MountPos, e);
	}

	void Set(cInter3D p, event_data e)
	{
		Vector3 to = new Vector3(e.param[0], e.param[1], e.param[2]);
		if (e.param[3] > 0.0f)
		{
			p.Set(cInter.eInter.eAddSub, to, e.param[3] / 60.0f);
		}
		else
		{
			p.Set(to);
		}
		Apply();
	}

	public void UpdateYakei(float t)
	{
		if (CityPos.IsStop() && CityScale.IsStop() && MountPos.IsStop()) return;

		CityPos.UpDate(t);
		CityScale.UpDate(t);
		MountPos.UpDate(t);
		Apply();
	}

	void Apply()
	{
		City.localPosition = CityPos.Get();
		City.localScale = CityScale.Get();
		Mount.localPosition = MountPos.Get();
	}
}
