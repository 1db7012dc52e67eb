using System.Collections.Generic;
using UnityEngine;

//コース選択の本
public class BookIcon : MonoBehaviour
{
	//本の表紙(2冊本は2つ)
	public Renderer[] BookMesh;
	public Transform ScaleTree;
	public Transform PosTree;
	public GameObject LockTree;

	public Define.eStory StoryIndex = Define.eStory.eStoryMax;

	cInter Scale = new cInter();
	cInter PosZ = new cInter();
	bool IsHide = false;

	void Awake()
	{
		if(ScaleTree == null) { ScaleTree = transform; }
		// PosTree falls back to ScaleTree, which falls back to this transform, so all three can be
		// one object.
		if(PosTree == null) { PosTree = ScaleTree; }
		PosZ.Set(0.0f);
	}

	public void ChangeImage(int no0, int no1, List<IndexTex> tex_list)
	{
		SetTex(0, no0, tex_list);
		SetTex(1, no1, tex_list);
	}

	public void ChangeImage(int no, List<IndexTex> tex_list)
	{
		SetTex(0, no, tex_list);
	}

	void SetTex(int mesh_index, int no, List<IndexTex> tex_list)
	{
		if(mesh_index >= BookMesh.Length) { return; }
		for(int i = 0; i < tex_list.Count; i++)
		{
			if(tex_list[i].index == no)
			{
				BookMesh[mesh_index].material.SetTexture(Define.Shader_MainTex, tex_list[i].tex);
				return;
			}
		}
		Debug.LogError("No BookTex " + no);
	}

	public void Init(Define.eStory story)
	{
		StoryIndex = story;
		if(LockTree != null)
		{
			// The lock shows while the story is not open in the save data. Show checks again,
			// since it may have opened since then.
			LockTree.SetActive(!SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenStory(story));
		}
		// Init leaves the book at scale 0 and inactive; Show must be called to display it.
		HideNow();
	}

	public void Show()
	{
		IsHide = false;
		gameObject.SetActive(true);
		if(LockTree != null)
		{
			LockTree.SetActive(!SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenStory(StoryIndex));
		}
		// Pops in from 0 to 1 over 0.3 s, always from the home Z.
		Scale.Set(cInter.eInter.eSub, 0.0f, 1.0f, 0.3f);
		PosZ.Set(0.0f);
		UpdateTrans();
	}

	public void Hide()
	{
		IsHide = true;
		// Shrinks to 0 in 0.2 s; Update deactivates the object once it stops.
		Scale.Set(cInter.eInter.eSub, 0.0f, 0.2f);
	}

	void HideNow()
	{
		IsHide = true;
		Scale.Set(0.0f);
		UpdateTrans();
		gameObject.SetActive(false);
	}

	//選択不可
	public void CanselScale()
	{
		// Starts at 0.9 and settles back to 1: a short shrink pulse.
		Scale.Set(cInter.eInter.eSub, 0.9f, 1.0f, 0.3f);
	}

	//決定
	public void EnterScale()
	{
		// Starts at 1.2 and settles back to 1.
		Scale.Set(cInter.eInter.eSub, 1.2f, 1.0f, 0.3f);
	}

	public void GoPosZ(float z)
	{
		PosZ.Set(cInter.eInter.eSub, z, 0.5f);
	}

	public void BackPosZ()
	{
		PosZ.Set(cInter.eInter.eSub, 0.0f, 0.5f);
	}

	void UpdateTrans()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScale(ScaleTree, Scale);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPosZ(PosTree, PosZ.Get());
	}

	void Update()
	{
		// Idle books skip the update. Update runs only on active objects, so HideNow's
		// deactivation ends it.
		if(Scale.IsStop() && PosZ.IsStop()) { return; }
		float t = SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		Scale.UpDate(t);
		PosZ.UpDate(t);
		UpdateTrans();
		if(IsHide && Scale.IsStop()) { gameObject.SetActive(false); }
	}
}
