/*
 * Retextures a sign body and shows only the ObjList renderer at the given index, retexturing it as
 * well. The material arrays returned by the manager are kept so that OnDestroy can pass them to
 * RemoveMat.
 */
using UnityEngine;

public class Ekihyo : MonoBehaviour
{
	public Renderer BodyObj;

	public int BodyMatIndex;

	public Material[] body_mat;

	public Renderer[] ObjList;

	private Material[] p_mat;

	public Vector3 local_rot;

	public bool is_rot;

	public void ChangeBord(int index, Texture2D tex, int mat_index)
	{
		if (BodyObj != null)
		{
			body_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(BodyObj, tex, BodyMatIndex);
			// Index 2 turns the object 180 degrees about y only once, because is_rot stops later
			// calls from turning it back.
			if (index == 2 && !is_rot)
			{
				local_rot = base.transform.localRotation.eulerAngles;
				local_rot.y += 180f;
				base.transform.localRotation = Quaternion.Euler(local_rot);
				is_rot = true;
			}
		}
		if (ObjList == null)
		{
			return;
		}
		// An index outside ObjList hides every entry, and p_mat keeps only the most recently
		// retextured array.
		for (int i = 0; i < ObjList.Length; i++)
		{
			if (i == index)
			{
				ObjList[i].gameObject.SetActive(value: true);
				p_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(ObjList[i], tex, mat_index);
			}
			else
			{
				ObjList[i].gameObject.SetActive(value: false);
			}
		}
	}

	private void OnDestroy()
	{
		if (body_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(body_mat);
		}
		if (p_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(p_mat);
		}
	}
}
