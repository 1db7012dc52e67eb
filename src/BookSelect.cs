/*
 * Builds a ring of book icons, one per story, and lets the player turn the ring to pick a story.
 * CreateIcon is a coroutine that clones two template prefabs, loads textures and per-story
 * sprites, and spreads each icon around the Rot object at equal angles, giving up a frame whenever
 * about 16 ms of real time has passed. Left and right input move ModeSelCur and start a rotation
 * of Rot, which Update then advances every frame. Enter checks the save data and passes the chosen
 * story to mMenuMgr. Remove frees the textures, the sprites and the "book" bundle that CreateIcon
 * set up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs a number with a loaded texture so that the texture can later be released through
/// cGameMgr.DestroyTex.
/// </summary>
public class IndexTex
{
	public int index;
	public Texture2D tex;

	public IndexTex(int i, Texture2D t) 
	{ 
		index = i;
	 	tex = t; 
	}

	public void Remove()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(tex);
	}
}

public class BookSelect : UIInputTree
{
	public MenuSceneMgr	mMenuMgr;
	public List<BookIcon> BookIconList = new List<BookIcon>();
	cInter ModeRotY = new cInter();
	float angle;
	public List<Sprite> MsgOverSprite = new List<Sprite>();
	public Define.eStory SelectStory = Define.eStory.eStoryMax;

	public int CreateModeCnt;
	public GameObject Rot;
	/// <summary>
	/// CreateModeCnt must be above zero, because it divides 360 and wraps ModeSelCur; for example,
	/// 6 gives angle 60, and icon i is turned 60*i degrees. A story whose table lookup returns null
	/// is logged and skipped, so it gets no icon and no sprite.
	/// </summary>
	public IEnumerator CreateIcon(int cnt)
	{
		DeActiveMode();

	    float start_time = Time.realtimeSinceStartup;

		
		CreateModeCnt = cnt;

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0.05f, 0.1f);
		// These two instances are only templates for MgrInstantiate; both are destroyed once the
		// loop ends.
		BookIcon one_icon = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/Book1").GetComponent<BookIcon>();
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0.1f, 0.1f);
		BookIcon two_icon = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/Book2").GetComponent<BookIcon>();

		
		// The bundle is registered before LoadTexComp runs, and Remove takes it off again.
		SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("book");
		
		// If this step took at least 0.016 s of real time, the coroutine yields one frame and
		// restarts the timer, so a long load does not stall a single frame.
		if(Time.realtimeSinceStartup - start_time >= 0.016f)
		{
			yield return null;
			start_time = Time.realtimeSinceStartup;
		}
		LoadTexComp();

		angle = 360.0f / CreateModeCnt;

		for(int i=0; i<CreateModeCnt; ++i)
		{
			BookIcon prefab;

			SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub((float)i / (float)CreateModeCnt, 0.1f);

			StoryTbl _StoryTbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl((Define.eStory)i);
			
			if(_StoryTbl == null) 
			{
				Debug.LogError("NoStory"); 
				continue; 
			}

			// Stories with two or more BookNo entries use the two-book template and pass the first
			// two entries; all others use the one-book template and pass only BookNo[0].
			if(_StoryTbl.BookNo.Count >= 2) 
			{
				prefab = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BookIcon>(two_icon);
				prefab.ChangeImage(_StoryTbl.BookNo[0], _StoryTbl.BookNo[1], TexList);
			}
			else 
			{
				prefab = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BookIcon>(one_icon);
				prefab.ChangeImage(_StoryTbl.BookNo[0], TexList);
			}
			
			
		
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, prefab.transform);
			prefab.transform.localRotation = Quaternion.Euler(0.0f, angle*i, 0.0f);
			
			prefab.Init((Define.eStory)i);
			BookIconList.Add(prefab);
			// Stories 0 to 4 each get their own "story_i" sprite, and every later story shares
			// "story_5". The sprite is added after the null check, so MsgOverSprite stays
			// index-aligned with BookIconList.
			if(i < 5)
			{
				MsgOverSprite.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite("story_" + i.ToString()));
			}
			else
			{
				MsgOverSprite.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite("story_" + 5.ToString()));
			}
			
			if(Time.realtimeSinceStartup - start_time >= 0.016f)
			{
				yield return null;
				start_time = Time.realtimeSinceStartup;
			}
		}
		DestroyImmediate(one_icon.gameObject);
		DestroyImmediate(two_icon.gameObject);
	}

	public List<IndexTex> TexList = new List<IndexTex>();

	/// <summary>
	/// Loads 13 textures, book_d31 to book_d43, each tagged with its number. CreateIcon passes the
	/// list to BookIcon.ChangeImage.
	/// </summary>
	void LoadTexComp()
	{
		TexList.Add(new IndexTex(31, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d31")));
		TexList.Add(new IndexTex(32, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d32")));
		TexList.Add(new IndexTex(33, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d33")));
		TexList.Add(new IndexTex(34, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d34")));
	
		TexList.Add(new IndexTex(35, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d35")));
		TexList.Add(new IndexTex(36, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d36")));
		TexList.Add(new IndexTex(37, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d37")));
		TexList.Add(new IndexTex(38, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d38")));
		TexList.Add(new IndexTex(39, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d39")));

		TexList.Add(new IndexTex(40, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d40")));
		TexList.Add(new IndexTex(41, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d41")));
		TexList.Add(new IndexTex(42, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d42")));
		TexList.Add(new IndexTex(43, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d43")));
	}
	
	void Awake()
	{
		ModeRotY.Set(0);
		ModeSelCur = 0;
	}

	/// <summary>
	/// Releases what CreateIcon acquired: the sprites, the textures and the "book" bundle.
	/// </summary>
	public override void Remove()
	{
		base.Remove();

		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(MsgOverSprite);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(TexList);
		
		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("book");
	}

	public int ModeSelCur;
	float Wait;
	/// <summary>
	/// While Wait is positive, the rotation is frozen and Wait counts down by MgrUpdate; ShowBook
	/// sets it to 0.1. After that, the ring is stepped only until ModeRotY reports that it has
	/// stopped.
	/// </summary>
	void Update()
	{
		if(Wait > 0.0f)
		{
			Wait -= SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
			return;
		}

		if(!ModeRotY.IsStop())
		{
			ModeRotY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			Rot.transform.localRotation = Quaternion.Euler(0.0f, ModeRotY.Get(), 0.0f);
		}
	}

	/// <summary>
	/// Wraps the selection at both ends; with 6 icons, 0 - 1 gives 5 and 5 + 1 gives 0.
	/// </summary>
	void AddModeSelCur(int add_cur)
	{
		ModeSelCur += add_cur;
		if(ModeSelCur < 0)
		{
			ModeSelCur = CreateModeCnt-1;
		}
		else if(ModeSelCur >= CreateModeCnt)
		{
			ModeSelCur = 0;
		}
		SetMsg();	
	}


	public void ShowBook()
	{
		StartMode();
		int i;
		for(i=0; i<BookIconList.Count; ++i)
		{
			BookIconList[i].Show();
		}
		Wait = 0.1f;
		SetMsg();
	}
	
	public void HideBook()
	{
		DeActiveMode();
		int i;
		for(i=0; i<BookIconList.Count; ++i)
		{
			BookIconList[i].Hide();
		}
	}
	
	/// <summary>
	/// A story that is not open shows the message window, plays the assert sound and cancels the
	/// icon's scale. Nothing happens while mMenuMgr.IstoBtl is set. Otherwise the story is recorded
	/// and this mode ends. In mode 0, an uncleared story goes to NoTrainSelect; every other case
	/// pushes the book to z 54.5 and goes to toTrainSelect.
	/// </summary>
	void SelectBook()
	{
		if( !SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenStory(BookIconList[ModeSelCur].StoryIndex) )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Show();
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayAssertSE();
			BookIconList[ModeSelCur].CanselScale();
			return;
		}
		
		if(mMenuMgr.IstoBtl)
		{
			return;
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
		SelectStory = BookIconList[ModeSelCur].StoryIndex;
		EndMode();

		if(mMenuMgr.SelectedMode == 0 && !SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsClearStory(BookIconList[ModeSelCur].StoryIndex))
		{
			BookIconList[ModeSelCur].EnterScale();
			mMenuMgr.NoTrainSelect(SelectStory);
			return;
		}
		BookIconList[ModeSelCur].GoPosZ(54.5f);
		mMenuMgr.mLED.ChangeText(mMenuMgr.mMenuMode.ModeSelCur, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(3, 10));
		mMenuMgr.toTrainSelect(SelectStory);
	}
	
	/// <summary>
	/// The message id is the story index in mode 0 and the index plus 30 in other modes; story 2
	/// gives 2 or 32.
	/// </summary>
	void SetMsg()
	{
		if(mMenuMgr.SelectedMode == 0)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetMsg(SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(5, (int)BookIconList[ModeSelCur].StoryIndex));
		}
		else
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetMsg(SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(5, (int)BookIconList[ModeSelCur].StoryIndex+30));
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetEnd();
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver.OverSprite.sprite2D = MsgOverSprite[ModeSelCur];
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver.OverSprite.MakePixelPerfect();
		}
	}

	/// <summary>
	/// While a child tree is attached, input goes to it. Left steps the selection forward and turns
	/// the target back by one angle. When the target passes -360, both ends gain 360 so that the
	/// same rotation is shown with bounded values: with 6 icons, a target of -330 becomes -390,
	/// which is shifted to -30, and the current -330 becomes 30.
	/// </summary>
	public override bool OnLeft(int pad_index=0)
	{
		if(ChildTree != null)
		{
			return ChildTree.OnLeft(pad_index);
		}
		if(!IsActiveMode()) { return false; }
		AddModeSelCur(+1);
		to -= angle;
		float from = ModeRotY.Get();
		if(to < -360.0f)
		{
			to += 360.0f;
			from += 360.0f;
		}
		ModeRotY.Set(cInter.eInter.eSub, from, to, 0.5f);
		Rot.transform.localRotation = Quaternion.Euler(0.0f, ModeRotY.Get(), 0.0f);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}
	float to;
	/// <summary>
	/// Mirrors OnLeft: the selection steps back and the target grows by one angle, and both ends
	/// lose 360 once the target passes 360.
	/// </summary>
	public override bool OnRight(int pad_index=0)
	{
		if(ChildTree != null)
		{
			return ChildTree.OnRight(pad_index);
		}
		if(!IsActiveMode()) { return false; }
		AddModeSelCur(-1);
		to += angle;
		float from = ModeRotY.Get();
		if(to > 360.0f)
		{
			to -= 360.0f;
			from -= 360.0f;
		}
		ModeRotY.Set(cInter.eInter.eSub, from, to, 0.5f);
		Rot.transform.localRotation = Quaternion.Euler(0.0f, ModeRotY.Get(), 0.0f);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}
	
	public override bool OnEnter(int pad_index=0)
	{
		if(ChildTree != null)
		{
			return ChildTree.OnEnter(pad_index);
		}
		if(!IsActiveMode()) { return false; }
		SelectBook();
		return true;
	}
	
	/// <summary>
	/// Plays the cancel sound, hides every icon and hands control back to the menu through
	/// PrevMode(0).
	/// </summary>
	public override bool OnReturn(int pad_index=0)
	{
		if(ChildTree != null)
		{
			return ChildTree.OnReturn(pad_index);
		}
		if(!IsActiveMode()) { return false; }
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayCanselSE();
		HideBook();
		mMenuMgr.PrevMode(0);
		return true;
	}

	/// <summary>
	/// Returns from a child selection: the current book moves back, the child tree is cleared, and
	/// input and the message are restored.
	/// </summary>
	public void PrevMode()
	{
		BookIconList[ModeSelCur].BackPosZ();
		ChildTree = null;
		StartMode();
		SetMsg();
	}
}
