using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One AudioListener serves both screens: in battle mode each registered 3D source gets a copy
/// placed where the listener would hear it if it stood at the 2P camera.
/// </summary>
public class VirtualSound : MonoBehaviour
{
	class VSound
	{
		public AudioSource Src;
		public AudioSource Sub;
	}

	List<VSound> mList = new List<VSound>();
	bool mIsBtl = false;
	bool mStop3D = false;

	//写しを作って返す
	public AudioSource AddST(AudioSource src)
	{
		if (src == null) { return null; }
		// The copy starts muted and only plays once VirtualSoundUpdate finds a 2P camera and a
		// playing source.
		GameObject obj = new GameObject(src.name + "_2P");
		obj.transform.SetParent(transform, false);
		AudioSource sub = obj.AddComponent<AudioSource>();
		sub.playOnAwake = false;
		sub.clip = src.clip;
		sub.loop = src.loop;
		sub.spatialBlend = src.spatialBlend;
		sub.minDistance = src.minDistance;
		sub.maxDistance = src.maxDistance;
		sub.mute = true;
		VSound v = new VSound();
		v.Src = src;
		v.Sub = sub;
		mList.Add(v);
		return sub;
	}

	//ステージ生成後
	public void Create()
	{
		mIsBtl = false;
		Stop3D(false);
	}

	public void BtlModeSetup()
	{
		mIsBtl = true;
	}

	public void Remove()
	{
		for (int i = 0; i < mList.Count; i++)
		{
			if (mList[i].Sub != null) { Destroy(mList[i].Sub.gameObject); }
		}
		mList.Clear();
		mIsBtl = false;
	}

	//3D音をまとめて消す (メニュー等で3D画面を止める時)
	public void Stop3D(bool flg)
	{
		// Copies get their mute reset each VirtualSoundUpdate, so mStop3D is also checked there to
		// keep them silent.
		mStop3D = flg;
		Object[] list = FindObjectsOfType(typeof(AudioSource));
		for (int i = 0; i < list.Length; i++)
		{
			AudioSource s = list[i] as AudioSource;
			if (s != null && s.spatialBlend > 0f) { s.mute = flg; }
		}
	}

	Transform Cam2P()
	{
		cGameMgr mgr = SingletonMonoBehaviour<cGameMgr>.Instance;
		// Null outside battle mode, which turns off both the copies and the remap in MathPos.
		if (!mIsBtl || mgr.mSceneMgr == null || mgr.mSceneMgr.SceneCam2P == null) { return null; }
		return mgr.mSceneMgr.SceneCam2P.transform;
	}

	//2Pカメラから見た位置をリスナーから見た位置に直す
	Vector3 To1P(Transform cam, Vector3 pos)
	{
		Transform listener = SingletonMonoBehaviour<cGameMgr>.Instance.mListener.transform;
		// Keeps the offset from the 2P camera and applies it around the listener. A sound 5 units
		// ahead of the 2P camera ends up 5 units ahead of the listener.
		Vector3 local = cam.InverseTransformPoint(pos);
		return listener.TransformPoint(local);
	}

	//pos の音を近い方の画面で聞こえる位置に置く
	public void MathPos(AudioSource s, Vector3 pos)
	{
		if (s == null) { return; }
		Transform cam = Cam2P();
		Transform listener = SingletonMonoBehaviour<cGameMgr>.Instance.mListener.transform;
		// Compares squared distances. On a tie the position stays as given.
		if (cam != null && (pos - cam.position).sqrMagnitude < (pos - listener.position).sqrMagnitude)
		{
			pos = To1P(cam, pos);
		}
		s.transform.position = pos;
	}

	public void VirtualSoundUpdate()
	{
		Transform cam = Cam2P();
		// Walks backward so RemoveAt does not skip the next entry.
		for (int i = mList.Count - 1; i >= 0; i--)
		{
			VSound v = mList[i];
			if (v.Src == null || v.Sub == null)
			{
				if (v.Sub != null) { Destroy(v.Sub.gameObject); }
				mList.RemoveAt(i);
				continue;
			}
			bool play = cam != null && !mStop3D && v.Src.isPlaying && v.Src.gameObject.activeInHierarchy;
			v.Sub.mute = !play;
			if (!play)
			{
				if (v.Sub.isPlaying) { v.Sub.Stop(); }
				continue;
			}
			v.Sub.volume = v.Src.volume;
			v.Sub.loop = v.Src.loop;
			// Seeks to the source's time only when restarting, so a playing copy is not moved
			// every frame.
			if (v.Sub.clip != v.Src.clip || !v.Sub.isPlaying)
			{
				v.Sub.clip = v.Src.clip;
				v.Sub.time = v.Src.time;
				v.Sub.Play();
			}
			v.Sub.transform.position = To1P(cam, v.Src.transform.position);
		}
	}
}
