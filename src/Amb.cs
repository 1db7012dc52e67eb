using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One group of scenery models by the track, with its light flares and particles (rain, leaves).
/// </summary>
public class Amb : MonoBehaviour
{
	public int BlockNo;
	public List<GameObject> MdlList = new List<GameObject>();
	public FlashObject[] mFlashObject;
	public ParticleSystem[] ParticleList;

	/// <summary>
	/// Each amb_data model sits under the model parentindex (or this object when negative),
	/// moved by offsetpos, turned by dir and scaled by size_per.
	/// </summary>
	public void Create(amb_list d, MdlMgr mdl, int block)
	{
		BlockNo = block;
		for (int i = 0; i < d.datalist.Count; i++)
		{
			amb_data a = d.datalist[i];
			Transform parent = (a.parentindex >= 0 && a.parentindex < MdlList.Count && MdlList[a.parentindex] != null)
				? MdlList[a.parentindex].transform : transform;
			GameObject obj = mdl.CreateMdl(a.mdl_no, parent);
			if (obj != null)
			{
				obj.transform.localPosition = a.offsetpos;
				obj.transform.localRotation = Quaternion.Euler(a.dir);
				if (a.size_per > 0.0f) obj.transform.localScale = Vector3.one * a.size_per;
			}
			MdlList.Add(obj);
		}
		mFlashObject = GetComponentsInChildren<FlashObject>(true);
		ParticleList = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void StartParticle()
	{
		for (int i = 0; i < ParticleList.Length; i++)
		{
			var em = ParticleList[i].emission;
			em.enabled = true;
			ParticleList[i].Play();
		}
	}

	public void StopParticle()
	{
		for (int i = 0; i < ParticleList.Length; i++)
		{
			var em = ParticleList[i].emission;
			em.enabled = false;
			ParticleList[i].Stop();
		}
	}
}
