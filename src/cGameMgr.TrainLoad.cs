/*
 * Loads trains and stages, turns them into scene objects, and starts play once every train is in
 * place. Stage loading clears the old rail, ambient and model lists, then builds the new stage;
 * its completion callback runs the mode handler stored in StageLoadCompCB. Trains are loaded one
 * after another: each completion callback places the train on its rail from mStageTblMgr.RailPos
 * and then starts loading the next index in SelTrain. After the last one, it either finishes the
 * museum setup or builds the battle UI and runs StartBtl. Asset bundles are loaded only when
 * mDataMgr reports a name as not yet loaded, and are kept as inactive templates that later get
 * cloned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public partial class cGameMgr : SingletonMonoBehaviour<cGameMgr>
{
	/// <summary>
	/// Registers the flash objects of every car of one train with both the object list and the
	/// canvas list, then runs FlashSetup on each car after its objects are added.
	/// </summary>
	public void SearchTrainFlash( int train_org )
	{
		for (int train_body_no = 0 ; train_body_no < mTrainOrg[train_org].BodyList.Length ; train_body_no++) {
			for (int i = 0; i < mTrainOrg[train_org].BodyList[train_body_no].mTrainBodyData.mFlashObject.Length; i++) {
				AddFlashObject (mTrainOrg[train_org].BodyList[train_body_no].mTrainBodyData.mFlashObject [i]);
				AddFlashCanvas (mTrainOrg[train_org].BodyList[train_body_no].mTrainBodyData.mFlashObject [i]);
			}
			mTrainOrg[train_org].BodyList[train_body_no].mTrainBodyData.FlashSetup();
		}
	}

	/// <summary>
	/// Same registration as the overload above, but across every train in mTrainOrg. This overload
	/// does not call FlashSetup.
	/// </summary>
	public void SearchTrainFlash()
	{
		for (int train_org = 0; train_org < mTrainOrg.Length; train_org++) {
			for (int train_body_no = 0 ; train_body_no < mTrainOrg[train_org].BodyList.Length ; train_body_no++) {
				for (int i = 0; i < mTrainOrg[train_org].BodyList[train_body_no].mTrainBodyData.mFlashObject.Length; i++) {
					AddFlashObject (mTrainOrg[train_org].BodyList[train_body_no].mTrainBodyData.mFlashObject [i]);
					AddFlashCanvas (mTrainOrg[train_org].BodyList[train_body_no].mTrainBodyData.mFlashObject [i]);
				}
			}
		}
	}

	/// <summary>
	/// Index 0 selects the player-one offset. Any other index, including negative ones, selects the
	/// player-two offset.
	/// </summary>
	Vector3 GetClashCamOffset( int index )
	{
		if(index == 0) {
			return ClashCamOffset;
		} else {
			return ClashCamOffset2P;
		}
	}

	/// <summary>
	/// Writes the components one by one into the field picked by index, using the same
	/// 0-versus-other rule as GetClashCamOffset.
	/// </summary>
	public void SetClashCamOffset( int index, float x, float y, float z )
	{
		if(index == 0) {
			ClashCamOffset.x = x;
			ClashCamOffset.y = y;
			ClashCamOffset.z = z;
		} else {
			ClashCamOffset2P.x = x;
			ClashCamOffset2P.y = y;
			ClashCamOffset2P.z = z;
		}
	}
    
	/// <summary>
	/// Places the main camera of screen index at the clash train's model position plus that
	/// screen's offset, then aims it at the model. If there is no clash train, the camera is left
	/// where it is.
	/// </summary>
	void UpdateFlyCam( int index )
	{
		if(pClashTrain(index) != null) {
			mSceneMgr.GetSceneCamList( index ).mMainCamera.transform.position =
				pClashTrain(index).MdlTree.transform.position + GetClashCamOffset( index );
			mSceneMgr.GetSceneCamList( index ).mMainCamera.transform.LookAt(pClashTrain(index).MdlTree.transform.position);
		}
	}

	/// <summary>
	/// Hands the screen's camera to the comic manager. Without a comic manager this does nothing.
	/// </summary>
	void UpdateScriptCam(int train_no)
	{
		if(mComicMgr == null){
			return;
		}
		mComicMgr.UpdateCam( train_no, mSceneMgr.GetSceneCamList(train_no).mMainCamera.ThisCam );
	}

	/// <summary>
	/// The guard only checks that at least one train exists. It does not check train_no against the
	/// array length.
	/// </summary>
	void UpdateTrainCam(int train_no)
	{
		if (mTrainOrg == null || mTrainOrg.Length < 1) {
			return;
		}
		mTrainOrg[train_no].UpdateTrainCam(mSceneMgr.GetSceneCamList(train_no).mMainCamera.ThisCam);
	}

	//==================--	
    //オブジェクト生成
	//==================--
	public GameObject CreateObject(string path)
	{
		// Stays null if loading or instantiating throws, so callers get null instead of an
		// exception.
		GameObject obj = null;
		
		try
		{
			// Resources.Load returns null for a missing path, and Instantiate then throws. Control
			// goes to the catch, which logs the path.
			obj = Instantiate(Resources.Load(path)) as GameObject;

			// Removes the "(Clone)" suffix Unity adds, so the instance name matches the resource
			// name, e.g. "mdl/TrainOrgBase" gives "TrainOrgBase".
			obj.name = obj.name.Replace("(Clone)", "");
		}
		catch
		{
			Debug.LogError(
				"CreateObject Err!! "+
				path);
		}

		return obj;
	}

	public GameObject CreateObject(string path, Transform parent)
	{
		GameObject obj = CreateObject(path);

		// Resets the new object's transform under parent through InitTransform. obj comes straight
		// from the overload above.
		InitTransform(parent, obj.transform);

        return obj;
	}

	public IEnumerator CreateObjectAsync(string path, Action<GameObject> callback)
	{
		// Waits one frame before starting the request.
		yield return null;

		ResourceRequest req = null;

		try
		{
			req = Resources.LoadAsync(path);
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
		}


		if (req == null)
		{
			Debug.LogError("CreateObjectAsync Null!!");
			if(callback!=null) callback(null);
			yield break;
		}

		// Shows the loading sub-bar with the progress read at this moment. The path is shown as
		// its label while the request runs.
		mLoadingBar.SetSub(req.progress, 0.1f);
		mLoadingBar.SetSubLabel(path);
		
		// Polls once per frame until Unity reports the asset as loaded.
		while (!req.isDone)
		{
			yield return null;
		}

		mLoadingBar.HideSub();

		if (callback != null)
		{
			// Unlike CreateObject, the instance keeps Unity's "(Clone)" suffix. The callback also
			// gets null if the loaded asset is not a GameObject.
			callback(Instantiate(req.asset) as GameObject);
		}
		else
		{
			Debug.LogError("CB Null!!");
		}
	}


	//--子供部品取得(返り値有り)--
	public List<T> SearchChild<T>(Transform t) where T : UnityEngine.Object
	{
        List<T> list = new List<T>();
		// Passing true includes inactive children. GetComponentsInChildren also searches t itself,
		// so t's own components come first.
		T[] comp = (T[]) t.GetComponentsInChildren<T>(true);
		
        list.AddRange(comp);

		return list;
	}
	//--子供部品取得(返り値有り)--
	public List<T> SearchChild<T>(GameObject t) where T : UnityEngine.Object
	{
		List<T> list = new List<T>();
		T[] comp = (T[]) t.GetComponentsInChildren<T>(true);

        if (comp != null) list.AddRange(comp);

		return list;
	}

	/// <summary>
	/// Collects matching components from every non-null root, in array order. Null entries are
	/// skipped, so an array of only nulls gives an empty list.
	/// </summary>
	public List<T> SearchChild<T>(GameObject[] t) where T : UnityEngine.Object
	{
		List<T> list = new List<T>();
		for (int i = 0; i < t.Length; i++)
        {
            if (t[i] == null) continue;
			T[] comp = t[i].GetComponentsInChildren<T>(true);

			if (comp != null) list.AddRange(comp);
		}

		return list;
	}

	//--自分と子孫すべて--
	public IEnumerable<Transform> GetChild(Transform t)
	{
		// Includes t's own Transform and inactive descendants.
		return t.GetComponentsInChildren<Transform>(true);
	}

	


	public float GetBGMVol()   { return BGMVol.Get(); }
	public float GetSEVol()    { return SEVol.Get(); }
	public float GetClashVol()    { return MasterClashVol; }
	public float SoundVol() { return sound_vol; }
	public float HumikiriVol() { return humikiri_vol;}
	public float GetRainVol()  { return RainVol.Get(); }
    
	/// <summary>
	/// Completion handler for stage data loading. The stored callback is cleared first, so it fires
	/// only once even when loading failed.
	/// </summary>
	void _LoadStageComp(bool flg)
	{
		LoadStageComp = null;
        if (!flg)
        {
            Debug.LogError("_LoadStageComp Err!!");
            return;
        }


        // Old stage lists are removed and a collection is forced before the new stage is built, so
        // both stages are never held at the same time. The callback set on the next lines makes
        // the train loading for the story start once the stage is complete.
        mRailMgr.DeleteRailList();
		mAmbMgr.DeleteAmbList();
		mMdlMgr.DeleteMdlList();
		System.GC.Collect();
		AddLoadProgress();
        StageLoadCompCB = CreateStoryTrain;

		StartCoroutine(_CreateStage());
	}

    IEnumerator _CreateStage()
	{
        // The completion handler has to be set before CreateStage runs, because CreateStage
        // reports its result through CreateComp.
        mRailMgr.CreateComp = (f) => {_StageCreateComp(f); };
        // Models are created first because CreateStage receives mMdlMgr and builds the rails from
        // it.
        yield return StartCoroutine(mMdlMgr.CreateMdlList(mStageTblMgr));
        yield return StartCoroutine(mRailMgr.CreateStage(mMdlMgr, mAmbMgr));

    }

    public void LoadBtlTrain(Define.eOrg org, int train_index, System.Action<int> CompCallBack)
    {
        StartCoroutine(_LoadBtlTrain(org, train_index, CompCallBack));
    }

    /// <summary>
    /// Runs the two steps in order: first the org and its part bundles are loaded, then the train
    /// is created from the org stored at train_index. CompCallBack gets the index so it can chain
    /// to the next train.
    /// </summary>
    IEnumerator _LoadBtlTrain(Define.eOrg org, int train_index, System.Action<int> CompCallBack)
    {
        yield return StartCoroutine(CreateBtlTrain(org.ToString()));
        yield return StartCoroutine(_CreateTrain(org, train_index));
        
        CompCallBack(train_index);
    }
    
    /// <summary>
    /// Runs when the rails are built. A rail reported by ChkNullRail is passed to NullRailRec
    /// before any mode handler runs.
    /// </summary>
    void _StageCreateComp(bool flg)
	{
        if (!flg)
        {
            Debug.LogError("_StageCreateComp Err!!");
            return;
        }
        
		var null_rail = mRailMgr.ChkNullRail(false, true); //<= 線路が継ぎ足されてるか確認
		if (null_rail != null)
		{
			mRailMgr.NullRailRec(null_rail);			
		}

		//--3D生成完了--
		mLoadingBar.Hide();
		mVirtualSound.Create();

        //--各モードによる処理--//
        if(StageLoadCompCB!=null)
            StageLoadCompCB.Invoke();

        // Cleared after the call, so a later stage build does not run the same mode handler again.
        StageLoadCompCB = null;
    }

	/// <summary>
	/// Title-screen setup. It only runs in play mode. Message windows are switched off, night-view
	/// objects are created at 0.4 scale, and flash objects are searched before the title trains
	/// load.
	/// </summary>
	void CreateOPTrain()
	{
		//=== その他初期化 =>
		if( Application.isPlaying ) {
			if(mMsgWnd != null) {
				mMsgWnd.SetBtlMode();
				mMsgWnd.Hide();
			}
			if(mMsgWnd2P != null) {
				mMsgWnd2P.gameObject.SetActive(false);
			}
			
			yakei_scale = new Vector3(0.4f,0.4f,0.4f);
			
			
			//--その他のインスタンス生成--
			CreateYakei();
			
			//--テクスチャ読み込み系--
			SearchFlashObject();

            _CreateOPTrain();
		}
	}

	/// <summary>
	/// Builds a new title-train set from scratch. WaitOP stays true until LoadOPTrainComp has
	/// placed the last train.
	/// </summary>
	public void ReCreateOPTrain()
	{
		WaitOP = true;
        // The running script is ended before the trains are destroyed.
        mComicMgr.mScriptEngine.End();//スクリプトをリセット
		DestroyTrainOrg();
        _CreateOPTrain();
	}

	/// <summary>
	/// Loading starts with index 0. Each completion loads the next index, so CreatedOPTrainCnt
	/// counts the trains placed so far.
	/// </summary>
	void _CreateOPTrain()
	{
		SelTrain = CreateOPTrainList();
		CreatedOPTrainCnt = 1;
		LoadBtlTrain(SelTrain[0], 0, LoadOPTrainComp);
	}
	/// <summary>
	/// Without the random option, returns the ten base formations in fixed order. With it, the pool
	/// grows to 35 entries (36 when IsKB is true), and ten distinct entries are drawn at random.
	/// </summary>
	Define.eOrg[] CreateOPTrainList( )
	{
		var org_list = new List<Define.eOrg>();

		org_list.Add(Define.eOrg.H2000);
		org_list.Add(Define.eOrg.X200);
		org_list.Add(Define.eOrg.H7011);
		org_list.Add(Define.eOrg.H4050);
		org_list.Add(Define.eOrg.E233);
        org_list.Add(Define.eOrg.H8200);
		org_list.Add(Define.eOrg.TQ5050);
        org_list.Add(Define.eOrg.TQ5000);
        org_list.Add(Define.eOrg.TQ300);
        org_list.Add(Define.eOrg.TQ8500);
		
		if (mSaveData.IsOpTrainRand()) {

			org_list.Add(Define.eOrg.TQ9001);
			org_list.Add(Define.eOrg.MIZ1000);
			org_list.Add(Define.eOrg.T200);
			org_list.Add(Define.eOrg.DRC);
			org_list.Add(Define.eOrg.T50000);
			org_list.Add(Define.eOrg.JR2000);
			org_list.Add(Define.eOrg.KQ21XX);
			org_list.Add(Define.eOrg.KQ2199);
			org_list.Add(Define.eOrg.JR223);
			org_list.Add(Define.eOrg.Yuri);
			org_list.Add(Define.eOrg.Mu2000);
			org_list.Add(Define.eOrg.H7001);
			org_list.Add(Define.eOrg.Rapit);
			org_list.Add(Define.eOrg.K8000);
			org_list.Add(Define.eOrg.Arban21000R);
			org_list.Add(Define.eOrg.K800);
			org_list.Add(Define.eOrg.K80);
			org_list.Add(Define.eOrg.AE86);
			org_list.Add(Define.eOrg.Deki);
			org_list.Add(Define.eOrg.H2300);
			org_list.Add(Define.eOrg.H2800);
			org_list.Add(Define.eOrg.H8008);
			if(IsKB){
				org_list.Add(Define.eOrg.KB1300);
			}
			org_list.Add(Define.eOrg.H9000);
			org_list.Add(Define.eOrg.Pano);
			var set_list = new List<Define.eOrg>();
			// Removing each pick from the pool prevents duplicates. Each Range call uses the
			// shrinking Count as its exclusive upper bound, e.g. 35 on the first draw and 34 on
			// the second.
			for (int i = 0; i < 10; i++) {
				int no = UnityEngine.Random.Range(0, org_list.Count);
				set_list.Add(org_list[no]);
				org_list.RemoveAt(no);
			}
			return set_list.ToArray();
		} else {
			return org_list.ToArray();
		}

		
	}

	/// <summary>
	/// Mode handler run after the stage is built. Without a selection it logs an error and returns
	/// to the menu.
	/// </summary>
	void CreateStoryTrain()
	{
		//--情報がなければ--
		if(SelTrain==null || SelTrain.Length==0)
		{
			Debug.LogError("読み込み車両無し");
			toMenu();
			return;
		}

		//=== その他初期化 =>
		if( Application.isPlaying ) {
			// Battle mode needs the player-two message window, created before both windows are set
			// to their side, 0 and 1.
			if(IsBtlMode()) {
				CreateMsgWnd2P();
				if(mMsgWnd != null) {
					mMsgWnd.SetBtlMode(0);
				}
				if(mMsgWnd2P != null) {
					mMsgWnd2P.SetBtlMode(1);
				}
			} else {
				if(mMsgWnd != null) {
					mMsgWnd.SetBtlMode();
				}
			}
			
			//--その他のインスタンス生成--
			CreateYakei();
			
			//--テクスチャ読み込み系--
			SearchFlashObject();

            LoadBtlTrain(SelTrain[0], 0, LoadTrainComp);
		}
	}

    /// <summary>
    /// Places each title train and then starts the next one. All trains are CPU-controlled, and
    /// Sleep gets true for every train except index 0.
    /// </summary>
    void LoadOPTrainComp(int train_index)
    {
        ResetTrainOrg();


        var train_org = mDataMgr.GetBtlTrainOrg(train_index);
        train_org.Sleep(train_index != 0);
        train_org.mBtlTrain.m_Controll = BtlTrain.eControll.eCONT_CPU;
        // The rail and position come from the stage table entry with the same index, so RailPos
        // needs at least as many entries as SelTrain.
        var rail = mRailMgr.GetRailLine(
            mStageTblMgr.RailPos[train_index].r.rail,
            mStageTblMgr.RailPos[train_index].r.no
        );
        train_org.SetTopRail = rail;
        train_org.SetRailPos = mStageTblMgr.RailPos[train_index].p;
		train_org.SetDir(mStageTblMgr.Dir);
        train_org.InitPos();
        SearchTrainFlash(train_index);
        CreatedOPTrainCnt = train_index + 1;




        // Only after the last index is placed does setup finish: the orgs are created, the line
        // artwork is passed to the UI, the camera is switched on, the loading displays are hidden
        // and WaitOP is cleared.
        if (train_index < SelTrain.Length - 1)
        {
            LoadBtlTrain(SelTrain[train_index + 1], train_index + 1, LoadOPTrainComp);
            return;
        }

        CreateTrainOrg();
        if(pTrainUI(0)!= null) pTrainUI(0).mLineWork = mLineWork;
        InCam(0);
        mFade.HideLoading();
        mLoadingBar.Hide();
        WaitOP = false;
    }

    /// <summary>
    /// Completion handler for story, battle, free-run and museum trains. It places the train at its
    /// table position, registers its flash objects, then chains to the next index.
    /// </summary>
    void LoadTrainComp(int train_index)
	{
        ResetTrainOrg();


        var train_org = mDataMgr.GetBtlTrainOrg(train_index);
        var rail = mRailMgr.GetRailLine(
            mStageTblMgr.RailPos[train_index].r.rail, 
            mStageTblMgr.RailPos[train_index].r.no
        );
        // If the table gives no rail, the chain stops here. No later train loads, and neither the
        // museum setup nor the battle UI runs.
        if (rail == null)
        {
            Debug.LogError("RailPos Err!!");
            return;
        }

        train_org.SetTopRail = rail;
        train_org.SetRailPos = mStageTblMgr.RailPos[train_index].p;
		train_org.SetDir(mStageTblMgr.Dir);
		train_org.InitPos();
		SearchTrainFlash (train_index);

        int index = train_index + 1;
        if (index < SelTrain.Length)
        {
            LoadBtlTrain(SelTrain[index], index, LoadTrainComp);
            return;
        }

        // Museum mode skips the battle UI. It tells the menu scene that creation is complete and
        // fades in itself.
        if (IsMusiumMode())
        {
            if (mMenuSceneMgr != null) mMenuSceneMgr.MusiumCreateComp();
            FadeIn(1);
            mFade.HideLoading();
            mLoadingBar.Hide();
        }
        else
        {
            SetUpBtlUI();
        }
    }

    void SetUpBtlUI()
    {
        CreateTrainOrg();
        TrainUI.mLineWork = mLineWork;

        
        StartCoroutine(StartBtl());
    }


	/// <summary>
	/// Fades out BGM over 0.5 s, sets up one camera (or two screens in battle), and waits until the
	/// BGM has stopped. Only then does it remove the menu BGM and its asset bundle, and start the
	/// mode's first script.
	/// </summary>
	IEnumerator StartBtl( )
	{
		StopAllBGM(0.5f);
		
		BtlSEVol = 1;
		InCam(0);
        if (IsBtlMode())
        {
            // The two-screen battle lowers battle sound effects to 0.8, compared with 1 for a
            // single player.
            BtlSEVol = 0.8f;
            InCam(1);
            mSceneMgr.To2Screen();
        }

        mSceneMgr.InitSceneCam();


        yield return null;


        while (IsBGMPlay()) yield return null;



        RemoveAB(SoundMgr.MenuBGMAB, true);
		RemoveBGM(SoundMgr.MenuBGM);


        if (mStageTblMgr != null)
        {
            // A positive stage direction keeps the audio listener at 0 degrees of Y rotation. Zero
            // or negative turns it to 180, so left and right audio follow the direction of travel.
            if (mStageTblMgr.Dir > 0)
                SetLocalRotY(mListener.transform, 0);
            else
                SetLocalRotY(mListener.transform, 180);
        }

        if(mLiveSplit != null) mLiveSplit.StartStory();

		if( IsStoryMode() ) {
            mComicMgr.ComicList[0].StartScript();
        }
        else if(IsBtlMode()) {
            mTrainOrg[0].InitPos();
            mTrainOrg[1].InitPos();

            // Battle and free run look up the script for their start event. 2900 is used when the
            // search returns a negative number.
            int script_no = mComicMgr.mScriptEngine.SearchScriptType(Define.eEventType.BtlFastEvent);
			if(script_no < 0) {
				script_no = 2900;
			}
            mComicMgr.mScriptEngine.StartScript(script_no);
			FadeIn (1.0f);
        }
        else if (IsFreeRunMode())
        {
            int script_no = mComicMgr.mScriptEngine.SearchScriptType(Define.eEventType.FreeRunFastEvent); 
			if(script_no < 0) {
				script_no = 2900;
			}
            mComicMgr.mScriptEngine.StartScript(script_no);
            FadeIn(1.0f);
        }
        else
        {
            mComicMgr.ComicList[0].StartScript();
        }

        mFade.HideLoading();
        mLoadingBar.Hide();

        // Pausing is enabled again only after the start script and fade have begun.
        no_pause = false;
	}
	/// <summary>
	/// Manager flag 16 makes this run only once per race. WinTrain is set only if it is still
	/// negative: when the stopping train has TrainNo above 0, train 0 wins, otherwise train 1 wins.
	/// </summary>
	public void NoRun(TrainOrg org)
	{
		if( FlgChk(16) ) {
			return;//二重
		}
		if(WinTrain < 0) {
			if(org.TrainNo > 0) {
				WinTrain = 0;
			} else {
				WinTrain = 1;
			}
		}

        SetMgrFlg(16, true);
        mComicMgr.mScriptEngine.StartScript(2992);
	}

    
	/// <summary>
	/// Each asset in the bundle is cloned, named after the asset without "(Clone)", registered with
	/// mDataMgr and deactivated. These inactive copies are the templates that later get cloned and
	/// activated.
	/// </summary>
	void LoadData(AssetBundleRequest req)
	{
		if ( req == null || req.allAssets == null )  { return; }

		for (int i = 0; i < req.allAssets.Length; i++)
		{
            var obj = Instantiate(req.allAssets[i]) as GameObject;
			obj.name = req.allAssets[i].name;
            mDataMgr.AddData(obj);
            obj.SetActive(false);
		}						
	}
	
	TrainOrg CreateTrainOrgBase(string train_name)
	{
		GameObject obj = CreateObject( "mdl/TrainOrgBase" );
		return obj.GetComponent<TrainOrg>();
	}
	
	/// <summary>
	/// Clones the formation template for train_name and runs CreateInit. A missing template is
	/// logged and replaced with a copy of the "H2000" data.
	/// </summary>
	TrainOrg TrainOrgInit(string train_name)
	{
		GameObject data = mDataMgr.GetLoadData(train_name);

		if (data == null)
        {
			Debug.LogError(train_name + " Prefab Null");
            data = MgrInstantiate(mDataMgr.GetLoadData("H2000"));
        }
		
        TrainOrg train_org = MgrInstantiate(data).GetComponent<TrainOrg>();
		if (train_org == null)
        {
			Debug.LogError( train_name + " Org Null");
            var org = CreateTrainOrgBase(train_name);
			mDataMgr.AddData(org.gameObject );
			train_org = mDataMgr.GetLoadData( train_name ).GetComponent<TrainOrg>();			
        }
		
        train_org.CreateInit(train_name);
		
        return train_org;
	}
    
	/// <summary>
	/// Loads the formation bundle only if needed. The train is then built under the menu slot's
	/// transform, its first-car parts are loaded, and the car is built.
	/// </summary>
	public IEnumerator CreateMenuTrain(string train_name, SelectTrain parent)
    {
		if (!mDataMgr.IsLoad(train_name))
        {
			//読み込み
			yield return StartCoroutine(Loader.LoadAsync( 
				"mdl/"+train_name,
				LoadData
			));
		}
        var train_org = TrainOrgInit(train_name);
		train_org.name = train_name;
        train_org.gameObject.SetActive(true);

		InitTransform(parent.transform, train_org.transform);

        yield return StartCoroutine(LoadMenuTrainMdl(train_org));
        yield return StartCoroutine(_CreateMenuTrain(train_org, parent));
    }

	IEnumerator LoadMenuTrainMdl(TrainOrg t)
    {
        // Without notch info the track lists can't be resolved, so nothing is loaded.
        if (t.mBtlTrain.OrgInfo.pNotch_Info == null)
        {
            Debug.LogError(t.name + " Notch Null!!");
            yield break;
        }
        // The menu shows only the first car, so only the parts listed at index 0 are loaded,
        // plus the track model of each of its bogies.
        var body_index = t.mBtlTrain.OrgInfo.BodyIndexList[0];
        if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyList[body_index]))
            yield return StartCoroutine(Loader.LoadAsync(
                "mdl/" + t.mBtlTrain.OrgInfo.BodyList[body_index],
                LoadData
            ));
        var body_mdl_index = t.mBtlTrain.OrgInfo.BodyMdlIndexList[0];
        if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_index]))
            yield return StartCoroutine(Loader.LoadAsync(
                "mdl/" + t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_index],
                LoadData
            ));
        var track_index = t.mBtlTrain.OrgInfo.TrackIndexList[0];
        if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[track_index]))
            yield return StartCoroutine(Loader.LoadAsync(
                "mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[track_index],
                LoadData
            ));
        for (int i = 0; i < t.mBtlTrain.OrgInfo.pNotch_Info.TrackCnt; i++)
        {
            var track_mdl_index = t.mBtlTrain.OrgInfo.TrackMdlIndexList[i];
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index]))
                yield return StartCoroutine(Loader.LoadAsync(
                    "mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index],
                    LoadData
                ));
        }
        if (t.mBtlTrain.OrgInfo.PantaIndexList.Length > 0)
        {
            var panta_index = t.mBtlTrain.OrgInfo.PantaIndexList[0];            
            // A negative entry means the first car has no pantograph, so nothing is loaded for it.
            if (panta_index >= 0 && !mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.PantaList[panta_index]))
                yield return StartCoroutine(Loader.LoadAsync(
                    "mdl/" + t.mBtlTrain.OrgInfo.PantaList[panta_index],
                    LoadData
                ));
        }
    }

    /// <summary>
    /// Loads the formation bundle once, then builds the org and loads all of its parts.
    /// </summary>
    IEnumerator CreateBtlTrain(string train_name)
    {
        if (!mDataMgr.IsLoad(train_name))
        {
            //読み込みを始める
            yield return StartCoroutine(Loader.LoadAsync(
                "mdl/" + train_name,
                LoadData
            ));

        }
        yield return StartCoroutine(CreateTrainOrg_(train_name));
    }
    

	/// <summary>
	/// The org is registered before its parts load. Since trains load one after another,
	/// registrations happen in index order.
	/// </summary>
	IEnumerator CreateTrainOrg_(string train_name)
    {
        var train_org = TrainOrgInit(train_name);
        train_org.name = train_name;
        train_org.gameObject.SetActive(true);
        mDataMgr.AddBtlTrainOrg(train_org);
        yield return StartCoroutine(LoadBtlTrainMdl(train_org));
    }

    /// <summary>
    /// Unlike the menu path, this loads every entry in each part list, not only the indexed ones,
    /// so any car can be built later.
    /// </summary>
    IEnumerator LoadBtlTrainMdl(TrainOrg t)
    {
        for (var body_index = 0; body_index < t.mBtlTrain.OrgInfo.BodyList.Length; body_index++)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyList[body_index]))
                yield return StartCoroutine(Loader.LoadAsync(
                    "mdl/" + t.mBtlTrain.OrgInfo.BodyList[body_index],
                    LoadData
                ));
        }
        for (var body_mdl_index = 0; body_mdl_index < t.mBtlTrain.OrgInfo.BodyMdlList.Length; body_mdl_index++)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_index]))
                yield return StartCoroutine(Loader.LoadAsync(
                    "mdl/" + t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_index],
                    LoadData
                ));
        }
        for (var track_index = 0; track_index < t.mBtlTrain.OrgInfo.pNotch_Info.TrackName.Length; track_index++)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[track_index]))
                yield return StartCoroutine(Loader.LoadAsync(
                    "mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[track_index],
                    LoadData
                ));
        }
        // Narrow track uses the LowTrackMdlName list instead of TrackMdlName. Only one of the two
        // lists is loaded.
        if (IsNarrowTrack())
        {
            for (var track_mdl_index = 0; track_mdl_index < t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName.Length; track_mdl_index++)
            {
                if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName[track_mdl_index]))
                    yield return StartCoroutine(Loader.LoadAsync(
                        "mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName[track_mdl_index],
                        LoadData
                    ));
            }
        }
        else
        {
            for (var track_mdl_index = 0; track_mdl_index < t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName.Length; track_mdl_index++)
            {
                if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index]))
                    yield return StartCoroutine(Loader.LoadAsync(
                        "mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index],
                        LoadData
                    ));
            }
        }
        for (var panta_index = 0; panta_index < t.mBtlTrain.OrgInfo.PantaList.Length; panta_index++)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.PantaList[panta_index]))
                yield return StartCoroutine(Loader.LoadAsync(
                    "mdl/" + t.mBtlTrain.OrgInfo.PantaList[panta_index],
                    LoadData
                ));
        }
    }

    
	
	/// <summary>
	/// BodyIndexList maps the car number to an entry in BodyList. Each car is linked to the car
	/// before it, so cars must be created in order: car 2 reads BodyList[1], which must already be
	/// set. Car 0 gets null.
	/// </summary>
	TrainBody CreateTrainBody(TrainOrg t, int body_index)
	{
		int body_mdl_no = t.mBtlTrain.OrgInfo.BodyIndexList[body_index];
		GameObject obj = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.BodyList[body_mdl_no]);
		TrainBody train_body = MgrInstantiate( obj ).GetComponent<TrainBody>();
		train_body.gameObject.SetActive(true);
		train_body.name = t.name + "_Body" + body_index;
		
		//--前後車両取得--
		if( body_index > 0 )
		{
			train_body.InitTrainBody(t, body_index, t.BodyList[body_index-1]);
		}else{
			train_body.InitTrainBody(t, body_index, null);
		}
		
		return train_body;
	}
	
	/// <summary>
	/// Clones the body model chosen through BodyMdlIndexList into the car's MdlTree. Car and model
	/// get references to each other, and later steps rely on body.mTrainBodyData.
	/// </summary>
	TrainBodyData CreateBodyData(TrainOrg t, int index, TrainBody body)
	{
		var body_mdl_no = t.mBtlTrain.OrgInfo.BodyMdlIndexList[index];
		GameObject data = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_no]);
		TrainBodyData mdl = MgrInstantiate( data).GetComponent<TrainBodyData>();
		mdl.gameObject.SetActive(true);
		InitTransform(body.MdlTree.transform, mdl.transform);
		
		body.mTrainBodyData = mdl;
		mdl.mBody = body;


		return mdl;
	}

	/// <summary>
	/// An empty PantaIndexList, or a negative entry for this car, leaves m_Panta null. With {0,
	/// -1}, car 0 gets PantaList[0] and car 1 gets none.
	/// </summary>
	void CreatePanta(TrainOrg t, int index, TrainBody body )
	{
        if (t.mBtlTrain.OrgInfo.PantaIndexList.Length == 0)
        {
            body.m_Panta = null;
            return;
        }

        int os_pt_no = t.mBtlTrain.OrgInfo.PantaIndexList[index];
		GameObject panta_data;
        if (os_pt_no < 0)
        {
            body.m_Panta = null;
            return;
        }

        panta_data = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.PantaList[os_pt_no]);

		PantaData panta = MgrInstantiate( panta_data ).GetComponent<PantaData>();
		panta.gameObject.SetActive(true);

		InitTransform( body.PantaTree.transform, panta.transform );

		body.m_Panta = panta;
	}



    /// <summary>
    /// Builds the single car shown in a menu slot. BodyList and LideOnPlayTime hold one element
    /// each.
    /// </summary>
    public IEnumerator _CreateMenuTrain(TrainOrg t, SelectTrain parent)
    {
        if (t.mBtlTrain.OrgInfo.pNotch_Info == null)
        {
            Debug.LogError(t.name + " Notch Null!!");
            yield break;
        }

        float start_time = Time.realtimeSinceStartup;

        var body = CreateTrainBody(t, 0);
        InitTransform(parent.transform, body.transform);
        t.BodyList = new TrainBody[1];
        t.BodyList[0] = body;
        parent.Body = body;
        t.LideOnPlayTime = new float[1];
        var bodydata = CreateBodyData(t, 0, body);
        bodydata.SetMenuMode(t);


        // Yields a frame when more than 16 ms have passed since the last yield, spreading the
        // build over several frames.
        if (Time.realtimeSinceStartup - start_time >= 0.016f)
        {
            yield return null;
            start_time = Time.realtimeSinceStartup;
        }

        CreatePanta(t, 0, body);
		int track_count = t.mBtlTrain.OrgInfo.pNotch_Info.TrackCnt;
        var track_index = t.mBtlTrain.OrgInfo.TrackIndexList[0];
		var track_org = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[track_index]).GetComponent<TrainTrack>();
		
		// Every track slot of the car is filled with the same TrainTrack template. The modulo
		// keeps the index below track_count.
		for (int i = 0; i < track_count; i++)
		{
            t.BodyList[0].m_Track[i % track_count] = track_org;
            track_org.ParentBody = t.BodyList[0];
		}

        for (int i = 0; i < track_count; i++)
        {
            var track_mdl_index = t.mBtlTrain.OrgInfo.TrackMdlIndexList[i];
            var data = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index]);
            if (data == null) Debug.LogError(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index] + " Null!!");
            var model = MgrInstantiate(data).GetComponent<TrackMdlData>();
            model.gameObject.SetActive(true);
			model.Create();
            
			// The first track model is attached to FT and all others to BT. With TrackCnt 2, i=0
			// goes to FT and i=1 to BT. Each model is lowered by TrackHight with zero rotation.
			if (i == 0)
            {
                model.transform.parent = body.FT.transform;
            }
            else
            {
                model.transform.parent = body.BT.transform;
            }
            model.transform.localPosition = new UnityEngine.Vector3(0, -track_org.TrackHight, 0);
            model.transform.localRotation = UnityEngine.Quaternion.Euler(UnityEngine.Vector3.zero);
        }
        if (Time.realtimeSinceStartup - start_time >= 0.016f)
        {
            yield return null;
            start_time = Time.realtimeSinceStartup;
        }

        // Layer lists are built after t.Init and LoadAssetBundle, and the car's state is reset
        // after both lists exist.
        t.Init(-1, true);
        t.LoadAssetBundle();

        //--あるレイヤーのモデル取得・リスト化--
        body.CreateChangeLayerList(LayerMask.NameToLayer("TrainMdl"));

        //--あるレイヤーの親モデル取得・リスト化--
        body.CreateLongChangeLayerList(LayerMask.NameToLayer("LongScene"));

        //--状態の初期化--
        body.TrainOrgCreateComp();

		bodydata.StopRainParticle();
		t.SetBodyColor(0);

        // Set only at the very end. An early exit for missing notch info leaves it unset.
        t.IsCreateComp = true;
    }

    
    
	
    /// <summary>
    /// Looks up the org that CreateTrainOrg_ registered for this index. If it is missing, the error
    /// names the formation and the train is not created.
    /// </summary>
    public IEnumerator _CreateTrain(Define.eOrg org, int train_index)
    {
        var t = mDataMgr.GetBtlTrainOrg(train_index);
		if (t == null) {
			Debug.LogError (org.ToString() + " Null!!");
			yield break;
		}
		yield return StartCoroutine(__CreateTrain(t, train_index));
    }

}
