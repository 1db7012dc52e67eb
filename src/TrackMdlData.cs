using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The model of one bogie: its wheels, the sign it carries and its GN meshes.
/// </summary>
public class TrackMdlData : MonoBehaviour
{
	public Transform TrackRotT;
	public Transform CenterWheel;
	public Transform[] WheelList = new Transform[0];
	public List<GNMesh> GNMeshList = new List<GNMesh>();

	public void Create()
	{
		GNMeshList.Clear();
		// Includes inactive children, so hidden meshes are collected too.
		GNMeshList.AddRange(GetComponentsInChildren<GNMesh>(true));
		for (int i = 0; i < GNMeshList.Count; i++)
		{
			if (GNMeshList[i].Fil == null)
			{
				// A missing filter reference is filled from the same object.
				GNMeshList[i].Fil = GNMeshList[i].GetComponent<MeshFilter>();
			}
		}
		if (TrackRotT == null)
		{
			// Without a rotation node the whole bogie model turns.
			TrackRotT = transform;
		}
	}

	public void SetTrackRot(cInter angle)
	{
		if (TrackRotT != null)
		{
			// The bogie turns about y, the centre wheel about x, and the other wheels about z.
			TrackRotT.localRotation = Quaternion.Euler(0f, angle.Get(), 0f);
		}
	}

	public void SetWheelCenterAngle(float angle)
	{
		if (CenterWheel != null)
		{
			CenterWheel.localRotation = Quaternion.Euler(angle, 0f, 0f);
		}
	}

	public void SetWheelAngle(float angle)
	{
		for (int i = 0; i < WheelList.Length; i++)
		{
			if (WheelList[i] != null)
			{
				WheelList[i].localRotation = Quaternion.Euler(0f, 0f, angle);
			}
		}
	}
}
