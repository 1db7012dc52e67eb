using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blasts under the bogies: mode above 0 puts one on each bogie, 0 puts them all out.
/// </summary>
public class TrackBom : MonoBehaviour
{
	public ParticleSystem[] mParticle = new ParticleSystem[0];

	/// <summary>
	/// Pool of copies owned by this instance. Inactive copies are reused before a new one is made.
	/// </summary>
	List<TrackBom> m_List = new List<TrackBom>();

	public void Bom(Transform track, int mode)
	{
		// Mode 0 or below hides every copy without destroying them, so they can be reused.
		if (mode <= 0)
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				if (m_List[i] != null)
				{
					m_List[i].gameObject.SetActive(false);
				}
			}
			return;
		}
		TrackBom bom = null;
		for (int i = 0; i < m_List.Count; i++)
		{
			if (m_List[i] != null && !m_List[i].gameObject.activeSelf)
			{
				bom = m_List[i];
				break;
			}
		}
		if (bom == null)
		{
			// Clones this object. Its private list is not serialized, so the clone starts with an
			// empty pool.
			bom = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<TrackBom>(this);
			m_List.Add(bom);
		}
		// Placed on the bogie transform before the particles restart.
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(track, bom.transform);
		bom.gameObject.SetActive(true);
		for (int i = 0; i < bom.mParticle.Length; i++)
		{
			if (bom.mParticle[i] != null)
			{
				bom.mParticle[i].Play();
			}
		}
	}
}
