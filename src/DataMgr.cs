using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps loaded templates (inactive, looked up by name), the clones it makes (destroyed together)
/// and the trains of the current race.
/// </summary>
public class DataMgr : MonoBehaviour
{
	List<GameObject> mDataList = new List<GameObject>();
	List<GameObject> mInstList = new List<GameObject>();
	List<TrainOrg> mBtlTrainOrg = new List<TrainOrg>();

	//テンプレートを登録 (同じ名前は後の物で置き換え)
	public void AddData(GameObject obj)
	{
		if (obj == null) { return; }
		// Walk backwards so RemoveAt doesn't skip entries. Destroyed entries and a repeat of obj
		// are dropped. An older template with the same name is destroyed.
		for (int i = mDataList.Count - 1; i >= 0; i--)
		{
			if (mDataList[i] == null || mDataList[i] == obj)
			{
				mDataList.RemoveAt(i);
			}
			else if (mDataList[i].name == obj.name)
			{
				Destroy(mDataList[i]);
				mDataList.RemoveAt(i);
			}
		}
		// false keeps the template's local transform as it was.
		obj.transform.SetParent(transform, false);
		mDataList.Add(obj);
	}

	public GameObject GetLoadData(string name)
	{
		for (int i = 0; i < mDataList.Count; i++)
		{
			if (mDataList[i] != null && mDataList[i].name == name) { return mDataList[i]; }
		}
		return null;
	}

	public bool IsLoad(string name)
	{
		return GetLoadData(name) != null;
	}

	public GameObject MgrInstantiate(GameObject p)
	{
		if (p == null) { return null; }
		GameObject obj = Instantiate(p);
		mInstList.Add(obj);
		return obj;
	}

	public T MgrInstantiate<T>(Object p) where T : class
	{
		if (p == null) { return null; }
		Object obj = Instantiate(p);
		if (obj is GameObject)
		{
			// Component clones are tracked by their GameObject, so RemoveInstantiateGameObject
			// destroys the whole object.
			mInstList.Add(obj as GameObject);
		}
		else if (obj is Component)
		{
			mInstList.Add((obj as Component).gameObject);
		}
		return obj as T;
	}

	public T MgrInstantiate<T>(T p) where T : Component
	{
		// The cast picks the Object overload instead of calling this one again.
		return MgrInstantiate<T>((Object)p);
	}

	public void RemoveInstantiateGameObject()
	{
		for (int i = 0; i < mInstList.Count; i++)
		{
			if (mInstList[i] != null) { Destroy(mInstList[i]); }
		}
		mInstList.Clear();
	}

	public RenderTexture CreateRenderTex(int w, int h, int depth, RenderTextureFormat format)
	{
		RenderTexture tex = new RenderTexture(w, h, depth, format);
		tex.name = "RenderTex" + w + "x" + h;
		return tex;
	}

	public void AddBtlTrainOrg(TrainOrg org)
	{
		mBtlTrainOrg.Add(org);
	}

	public TrainOrg[] GetBtlTrainOrg()
	{
		// A copy, so callers can't change the race list.
		return mBtlTrainOrg.ToArray();
	}

	public TrainOrg GetBtlTrainOrg(int index)
	{
		if (index < 0 || index >= mBtlTrainOrg.Count) { return null; }
		return mBtlTrainOrg[index];
	}

	public void ClearBtlTrainOrg()
	{
		mBtlTrainOrg.Clear();
	}

	//テンプレートを全部捨てる
	public void Remove()
	{
		for (int i = 0; i < mDataList.Count; i++)
		{
			if (mDataList[i] != null) { Destroy(mDataList[i]); }
		}
		mDataList.Clear();
	}
}
