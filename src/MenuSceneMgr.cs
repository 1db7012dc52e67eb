/*
 * Drives the main menu scene. Create is a coroutine that waits for the global cGameMgr, then
 * builds the LED render texture, mode icons, course book, option window, train select and museum,
 * fades in, and sets IsInit. After that, Update reads pad and keyboard input each frame and routes
 * it through OnLeft, OnRight, OnEnter, OnReturn and OnBtn to whichever child menu is active;
 * ChkPad latches each pad until its inputs go back to neutral. SelectMode, PrevMode, toTrainSelect
 * and SelectTrain step through the mode, course and train choices, ending in ToBtl or ToMusium,
 * which the IstoBtl and IstoMusium flags let run only once. Menu BGM can be reloaded
 * asynchronously: the previous request is kept in old_load_bgm, and LoadFiald puts it back if the
 * load fails. Remove releases what Create acquired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Overrides LoadEndBGM from ClassBase to receive the completion of the menu BGM load that Create
/// starts with LoadStartBGM.
/// </summary>
public class MenuSceneMgr : ClassBase
{
	/// <summary>
	/// The int fields under Button attributes exist only to carry the attribute, which names a
	/// method of this class to call; this class never reads their values.
	/// </summary>
	[Button("SearchRecord", "レコード検索")]
	public int _search_rec;

	[Button("read_record", "レコード読み込み")]
	public int _read_rec;
	/// <summary>
	/// Path passed to read_record. SearchRecord fills RecordList with full paths, so any entry from
	/// that list can be used here as is.
	/// </summary>
	public string RecName;

	[Button("MoveStartCam", "移動開始")]
	public int _move_start_cam;

	public List<string> RecordList = new List<string>();
	/// <summary>
	/// Multiplied by cGameMgr.MgrUpdate in LateUpdate to give the per-frame Y rotation of StageRot
	/// while the menu is not in museum mode.
	/// </summary>
	public float StageRotSpeed = 10.0f;
	public GameObject CamTree;
	public GameObject MusiumCamTree;

	public MsgWnd_Over		mMsgWndOver;
	public Transform		StageRot;
	public GameObject[] MdlTree;

	public UIPanel		mUIPanel;
	public TrainSelect	mTrainSelect;

	public RenderTexture LEDTex;

	public MenuModeSelect	mMenuMode;
	public BookSelect		mBookSelect;
	public MenuLED			mLED;
	public Camera			LEDCam;

	public GameObject ErrMsgTree;
	public YNWnd ErrMsgWnd;

	public FlashObject[] FlashList;

	public bool IsInit = false;
	public bool IsEnd = false;
	public PlayMsg	mPlayMsg;
	public YNWnd IsEndWnd;

	public OptionWnd	mOptionWnd;

	public UI_OverBtn LeftBtn;
	public UI_OverBtn RightBtn;
	public UI_Button DragBtn;

	public UI_OverBtn ChangeBGMBtn;

	public ModeSel2DIcon ModeSelIconPrefab;
	public UIGrid ModeSelGrid;
	public List<ModeSel2DIcon> mModeSelList = new List<ModeSel2DIcon>();
	/// <summary>
	/// One flag per pad. True means the pad may trigger a new action. Every input handler clears
	/// its flag, and Update sets it again only once every axis and keyboard value reads zero, so a
	/// held direction moves the selection once, not once per frame.
	/// </summary>
	private bool[] ChkPad = new bool[2];
	public List<Sprite> MenuMode2DSprite = new List<Sprite>();
	
	//コース選択
	public int SelectedMode = -1;
	/// <summary>
	/// eStoryMax serves as the "no course chosen" value until toTrainSelect or NoTrainSelect stores
	/// a real one.
	/// </summary>
	public Define.eStory SelectedStory = Define.eStory.eStoryMax;
	public bool IsStoryComp = false;

	/// <summary>
	/// Flips between 0 and 1 on each ChangeShowUI call.
	/// </summary>
	private int MuseumShow = 0;
	public bool MusiumMode = false;
	public MusiumCamera mMusiumCamera;
	public MuseamBase mMuseamBase;

	public SimpleSpectrum mSimpleSpectrum;

	public string menu_bgm_name = "midnight_shuffle";
	public BGMPlayer MenuBGMPlayer = null;

	//メニューBGMの非同期読み込み
	//途中で切り替わると情報が古くなるので一時キープ
	public AsyncBGM load_wait_bgm = null;
	/// <summary>
	/// Set from load_wait_bgm at the start of every LoadBGMAsync call; LoadFiald assigns it back to
	/// load_wait_bgm.
	/// </summary>
	public AsyncBGM old_load_bgm = null;

	public List<BunnerTbl>	BunnerTblList = new List<BunnerTbl>();
	public List<MusicTbl> MenuTbl = new List<MusicTbl>();

	public BGMPlayer AsyncPlayer = null;

	/// <summary>
	/// Callback stored by LoadBGMAsync. AsyncLoadEndBGM invokes it only after a loaded BGM passes
	/// all of its checks.
	/// </summary>
	private Action<BGM> SyncLoadBGM = null;

	/// <summary>
	/// Clears the list before scanning, so repeated calls do not pile up duplicates. Only *.rec
	/// files directly inside the Record folder under the app path are listed. Directory.GetFiles
	/// throws if that folder does not exist.
	/// </summary>
	public void SearchRecord()
	{
		RecordList.Clear();

		string[] file_list = Directory.GetFiles(SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/Record/", "*.rec", SearchOption.TopDirectoryOnly);
		if(file_list != null) {
			RecordList.AddRange(file_list);
		}
	}

	/// <summary>
	/// The -1 values are placeholders that LoadRecord overwrites by ref. Its bool result decides
	/// whether the values are logged or an error naming RecName is logged.
	/// </summary>
	void read_record()
	{
		float min = -1.0f;
		int sec = -1;

		float speed = -1.0f;
		int train = -1;
		//複数プレイヤー存在したらここも増やす
		if(SingletonMonoBehaviour<cGameMgr>.Instance.LoadRecord(RecName, ref min, ref sec, ref speed, ref train)) {
			Debug.Log("train:" + train + " min:" + sec + " sec:" + speed);
		} else {
			Debug.LogError(RecName + " Err!!");
		}
	}

	/// <summary>
	/// Both callbacks are ErrWndClose, so either button of the error window hides the whole error
	/// tree again.
	/// </summary>
	public void ShowErrMsg(string msg)
	{
		ErrMsgTree.SetActive(true);
		ErrMsgWnd.Show(msg, ErrWndClose, ErrWndClose);
	}

	public void SetErrMsgFormat(int mode)
	{
		ErrMsgWnd.SetWndFormat(mode);
	}

	void ErrWndClose()
	{
		ErrMsgTree.SetActive(false);
	}

	/// <summary>
	/// Hooks up the on-screen button events before any input can arrive. The error tree starts
	/// hidden until ShowErrMsg activates it.
	/// </summary>
	void Awake()
	{
		//パッド操作
		LeftBtn.PressEvent = OnLeftBtn;
		RightBtn.PressEvent = OnRightBtn;
		DragBtn.DragEvent = OnCenterDrag;
		DragBtn.ClickEvent = OnCenterPress;

		ChangeBGMBtn.HoverChkPressEvent = OnChangeBGM;

		ErrMsgTree.SetActive(false);
	}

	/// <summary>
	/// Releases what Create acquired. The LED camera's target is cleared before the texture it
	/// points at is destroyed. The shared message window's overlay is set to null before the
	/// overlay object is destroyed. The museum asset bundle added in Create is removed here.
	/// </summary>
	public void Remove()
	{
		LEDCam.targetTexture = null;

		load_wait_bgm = null;
		old_load_bgm = null;

		mPlayMsg.Remove();
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(MenuMode2DSprite);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(LEDTex);

		mTrainSelect.Remove();
		mBookSelect.Remove();
		mMenuMode.Remove();
		mOptionWnd.Remove();

		mMuseamBase.Remove();

		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetOver(null);
		if(mMsgWndOver != null) {
			GameObject.DestroyImmediate(mMsgWndOver.gameObject);
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RemoveTarbine();

		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("museum_data");
	}

	/// <summary>
	/// IsInit stays false until the last line, and Update does nothing in the meantime. Each "yield
	/// return StartCoroutine" waits for that child coroutine to finish, so the later steps can rely
	/// on the child menus already being built.
	/// </summary>
	public IEnumerator Create()
	{
		IsInit = false;
		IstoBtl = false;
		IsEnd = false;
		IstoMusium = false;

		if(SingletonMonoBehaviour<cGameMgr>.Instance == null) { yield return null; }

		// Waits one frame at a time until the game manager reports that it is initialized.
		while(!SingletonMonoBehaviour<cGameMgr>.Instance.IsInit) { yield return null; }

		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.HideBG();

		// The overlay message window is created only once and reused when the menu is entered
		// again. It starts hidden and is registered with the shared message window either way.
		if(mMsgWndOver == null) {
			GameObject msg_tree = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/MsgWnd_Over", SingletonMonoBehaviour<cGameMgr>.Instance.SceneUITree.transform);
			mMsgWndOver = msg_tree.GetComponent<MsgWnd_Over>();
			mMsgWndOver.gameObject.SetActive(false);
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetOver(mMsgWndOver);

		SingletonMonoBehaviour<cGameMgr>.Instance.Stop3D(false);

		SingletonMonoBehaviour<cGameMgr>.Instance.mLineWork.Hide();

		SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("museum_data");

		mPlayMsg.AllHide(true);
		IsEndWnd.Hide();

		// Unlocks trains before train select is built, so the selection UI sees the updated save
		// state.
		ChkStoryComp();

		mPlayMsg.VerLabel.text = "Ver1.29.5-" + SingletonMonoBehaviour<cGameMgr>.Instance.DataVer;
		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsUseMod) {
			mPlayMsg.VerLabel.text += SingletonMonoBehaviour<cGameMgr>.Instance.mod_ver;
		}

		float tm = Time.realtimeSinceStartup;

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.1f, 0.1f);

		CreateMenuBGMList();
		// MenuTbl holds only Menu-type tracks, so MenuBGMIndex is a position within that filtered
		// list. An index past its end makes List throw ArgumentOutOfRangeException.
		menu_bgm_name = MenuTbl[SingletonMonoBehaviour<cGameMgr>.Instance.MenuBGMIndex].FileName;
		LoadStartBGM(menu_bgm_name);

		// Yields a frame if the work since tm took 16 ms or more. For example, if 0.020 s have
		// passed, it yields and restarts the timer; if 0.010 s have passed, it keeps going in the
		// same frame.
		if(Time.realtimeSinceStartup - tm >= 0.016f) {
			yield return null;
			tm = Time.realtimeSinceStartup;
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr = this;

		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(CamTree.transform,
						SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam1P.transform);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam1P.InitCamPos();

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.2f, 0.1f);

		//LED作成
		LEDTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(256, 512, 0, RenderTextureFormat.ARGB32);
		LEDTex.Create();

		LEDCam.SetTargetBuffers(LEDTex.colorBuffer, LEDTex.depthBuffer);

		//メインメニュー作成
		yield return StartCoroutine(mMenuMode.CreateIcon());

		//LED文字更新
		InitLEDMsg();

		//初期メニューに移動
		mMenuMode.StartMode();

		ModeSelMsg();

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.3f, 0.1f);

		//コース選択
		yield return StartCoroutine(mBookSelect.CreateIcon(7));

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.4f, 0.1f);

		//オプション
		mOptionWnd.Create();
		mOptionWnd.Hide();

		//車両選択
		yield return StartCoroutine(mTrainSelect.CreateTrainSelect());

		// Every flash object is registered twice, once as an object and once as a canvas. The
		// train flashes exist only after CreateTrainSelect has finished, which is why this step
		// comes after that yield.
		for(int i = 0; i < FlashList.Length; i++) {
			SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashObject(FlashList[i]);
			SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashCanvas(FlashList[i]);
		}

		for(int i = 0; i < mTrainSelect.train_flash.Count; i++) {
			SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashObject(mTrainSelect.train_flash[i]);
			SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashCanvas(mTrainSelect.train_flash[i]);
		}

		yield return StartCoroutine(mMuseamBase.Create());

		mPlayMsg.Create();
		ChangeLanguage();

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(1.0f, 0.1f);
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(1.0f, 0.1f);

		if(SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr != null) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mPanel.gameObject.SetActive(true);
		}

		// Clears any earlier selection and arms both pads, so the first input after fade-in is
		// accepted.
		SelectedMode = -1;
		SelectedStory = Define.eStory.eStoryMax;
		ChkPad[0] = true;
		ChkPad[1] = true;

		yield return null;

		FadeIn(1.0f, false);

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Hide();
		SingletonMonoBehaviour<cGameMgr>.Instance.mFade.HideLoading();

		IsInit = true;
	}

	/// <summary>
	/// Reads the table row by row and stops at the first row that ReadTbl returns as null or that
	/// has at most one field. Column 2 goes through int.Parse, which throws FormatException on
	/// non-numeric text.
	/// </summary>
	private void LoadBunnerTbl()
	{
		string all_str = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("tbl", "bn_tbl");
		List<string> dat_list = SingletonMonoBehaviour<cGameMgr>.Instance.GetTbl(all_str);
		for(int i = 0; i < dat_list.Count; i++) {
			string[] str_buf = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(dat_list[i]);
			if(str_buf == null || str_buf.Length <= 1) { break; }
			BunnerTbl mBunnerTbl = new BunnerTbl();
			mBunnerTbl.pkg = str_buf[0];
			mBunnerTbl.bn = str_buf[1];
			mBunnerTbl.str_index = int.Parse(str_buf[2]);
			BunnerTblList.Add(mBunnerTbl);
		}
	}

	/// <summary>
	/// Filtering keeps the order of mMusicList. For example, if entries 0, 3 and 7 are Menu tracks,
	/// MenuTbl[1] is mMusicList[3].
	/// </summary>
	private void CreateMenuBGMList()
	{
		//既にできてたらなにかしら起こったはずだから作り直さない
		if(MenuTbl.Count > 0) { return; }

		for(int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList.Count; i++) {
			if(SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[i].MusicType != Define.MusicType.Menu) { continue; }
			MenuTbl.Add(SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[i]);
		}
	}

	//メニューBGM読み込み完了
	public override void LoadEndBGM(string bgm_name, BGM bgm)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
		if(load_wait_bgm == null) { load_wait_bgm = new AsyncBGM(); }
		load_wait_bgm.index = 5000 + SingletonMonoBehaviour<cGameMgr>.Instance.MenuBGMIndex;
		load_wait_bgm.file_name = bgm.Title;
		mOptionWnd.AsyncLoadBGMCB(bgm);
	}


	/// <summary>
	/// The current request is saved into old_load_bgm before the fields are overwritten.
	/// AsyncLoadEndBGM is subscribed before the load starts, so the handler is already in place
	/// whenever LoadBGMComp fires.
	/// </summary>
	public void LoadBGMAsync(int index, string file_name, Action<BGM> cb)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.mFade.ShowLoading();
		old_load_bgm = load_wait_bgm;

		SyncLoadBGM = cb;

		if(load_wait_bgm == null) { load_wait_bgm = new AsyncBGM(); }
		load_wait_bgm.index = index;
		load_wait_bgm.file_name = file_name;

		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp += AsyncLoadEndBGM;
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartAsyncBGM(file_name);
	}

	/// <summary>
	/// Hides the loading display and unsubscribes whatever the outcome. A result is rejected with
	/// LoadFiald if no request is pending, if the name differs from the requested file (CompareTo
	/// returns non-zero), or if the BGM or its loop clip is null. Only a result that passes all
	/// three checks reaches SyncLoadBGM.
	/// </summary>
	private void AsyncLoadEndBGM(string bgm_name, BGM bgm)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Hide();
		SingletonMonoBehaviour<cGameMgr>.Instance.mFade.HideLoading();

		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= AsyncLoadEndBGM;

		if(load_wait_bgm == null) {
			Debug.LogError("No Wait!!");
			LoadFiald();
			return;
		}
		//名前違い
		if(load_wait_bgm.file_name.CompareTo(bgm_name) != 0) {
			Debug.LogError("Not BGM " + bgm_name);
			LoadFiald();
			return;
		}
		//読み込めてない？
		if(bgm == null || bgm.loop == null) {
			Debug.LogError("No BGM " + bgm_name);
			LoadFiald();
			return;
		}
		SyncLoadBGM(bgm);
	}

	/// <summary>
	/// Reassigns the pending request from old_load_bgm and shows menu message 204.
	/// </summary>
	void LoadFiald()
	{
		load_wait_bgm = old_load_bgm;
		SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 204);
	}

	/// <summary>
	/// Does nothing if no menu BGM player exists. ResetMenuBGMVol passes 1.0 with the same 0.5f
	/// second argument.
	/// </summary>
	public void MenuBGMVol(float vol)
	{
		if(MenuBGMPlayer != null) {
			MenuBGMPlayer.Vol(vol, 0.5f);
		}
	}

	public void ResetMenuBGMVol()
	{
		if(MenuBGMPlayer != null) {
			MenuBGMPlayer.Vol(1.0f, 0.5f);
		}
	}

	/// <summary>
	/// Input is ignored until both this scene and the manager are initialized, and also while the
	/// game is ending or a battle or museum switch is pending. The re-arm loop runs after the
	/// selection handlers. For example, holding the stick left makes OnLeft clear ChkPad[0] on the
	/// first frame; the flag stays false while Left.x is below zero and is set again on the first
	/// frame all values read zero.
	/// </summary>
	void Update()
	{
		if(!SingletonMonoBehaviour<cGameMgr>.Instance.IsInit) { return; }

		if(!IsInit || IsEnd || IstoBtl || IstoMusium) { return; }

		//パッド入力更新
		SingletonMonoBehaviour<cGameMgr>.Instance.ChkPad();

		if(MusiumMode) {
			MusiumSelProc();
		} else {
			SelProc();
		}

		for(int i = 0; i < 2; i++) {
			if( !ChkPad[i] &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Digital.x == 0.0f &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Left.x == 0.0f &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Right.x == 0.0f &&

				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Digital.y == 0.0f &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Left.y == 0.0f &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Right.y == 0.0f &&

				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX == 0 &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordY == 0 &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Escape == 0 &&
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Enter == 0 ) {
				ChkPad[i] = true;
			}
		}
	}

	/// <summary>
	/// Runs even before IsInit is set. option_sound_wait counts down by DeltaTime and may end
	/// slightly below zero; nothing here resets it.
	/// </summary>
	void LateUpdate()
	{
		if(MusiumMode) {
			mMusiumCamera.MusiumUpdate();
		} else {
			StageRot.Rotate(0.0f, StageRotSpeed * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate, 0.0f);
		}

		if(option_sound_wait > 0.0f) {
			option_sound_wait -= SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;
		}
	}

	/// <summary>
	/// Loops over HumanCnt pads. The direction checks form a single else-if chain, so at most one
	/// direction fires per frame, in the order left, right, down, up. A positive pad Y means down,
	/// while for the keyboard a negative Y means down. Keyboard input counts only for pad 0. The
	/// button chain is separate, so a direction and a button can both fire in the same frame.
	/// </summary>
	private void SelProc()
	{
		for(int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt; i++) {
			if(ChkPad[i]) {
				//キー入力時
				if( SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Digital.x < 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Left.x < 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Right.x < 0.0f ||
					(i == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX < 0 ) ) {
					OnLeft(i);
				} else if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Digital.x > 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Left.x > 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Right.x > 0.0f ||
					(i == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX > 0 ) ) {
					OnRight(i);
				} else if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Digital.y > 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Left.y > 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Right.y > 0.0f ||
					(i == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordY < 0 ) ) {
					OnDown(i);
				} else if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Digital.y < 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Left.y < 0.0f ||
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[i].Right.y < 0.0f ||
					(i == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordY > 0 ) ) {
					OnUp(i);
				}

				if(SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(i, KeyData.eKey.Speed) ||
					(i == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Enter > 0 )) {
					OnEnter(i);
				} else if(SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(i, KeyData.eKey.Breake) ||
					(i == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Escape > 0 )) {
					OnReturn(i);
				} else if(SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(i, KeyData.eKey.EBreake)) {
					OnBtn(i, 2);
				} else if(SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(i, KeyData.eKey.LDri)) {
					OnBtn(i, 3);
				} else if(SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(i, KeyData.eKey.RDri)) {
					OnBtn(i, 4);
				}
			}
		}
	}

	/// <summary>
	/// In museum mode only pad 0's back input is handled; directions are ignored here.
	/// </summary>
	private void MusiumSelProc()
	{
		if(ChkPad[0]) {//パッド入力時
			if(SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(0, KeyData.eKey.Breake) ||
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Escape > 0 ) { 
				OnReturn(0);
			}
		}
	}

	/// <summary>
	/// The first call shows the object and moves MuseumShow to 1; the next call hides it and wraps
	/// the value back to 0.
	/// </summary>
	public void ChangeShowUI()
	{
		if(MuseumShow == 0) {
			mMuseamBase.ShintetsuObj.SetActive(true);
		} else {
			mMuseamBase.ShintetsuObj.SetActive(false);
		}

		MuseumShow++;
		if(MuseumShow > 1) {
			MuseumShow = 0;
		}
	}

	/// <summary>
	/// Hides the menu stage models and the help text, and loads the sound that Remove later
	/// releases with RemoveTarbine.
	/// </summary>
	public void CreateMusium()
	{
		if(mMuseamBase != null) {
			mMuseamBase.ToMuseum();
		}

		mPlayMsg.AllHide(true);

		mMusiumCamera.CreateMusium();
		for(int i = 0; i < MdlTree.Length; i++) {
			MdlTree[i].gameObject.SetActive(false);
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadTarbine();
	}

	/// <summary>
	/// Setting MusiumMode sends Update to MusiumSelProc and LateUpdate to the museum camera.
	/// Clearing IstoMusium is what lets Update process input again after ToMusium set it.
	/// </summary>
	public void MusiumCreateComp()
	{
		MusiumMode = true;

		if(mPlayMsg != null) {
			mPlayMsg.gameObject.SetActive(false);
		}

		IstoMusium = false;
		mOptionWnd.mMusiumWnd.Show();

		mMusiumCamera.MusiumCreateComp(mTrainSelect.BodyColor[0]);

		mMuseamBase.MusiumCreateComp();
	}

	/// <summary>
	/// Undoes the museum setup: the camera is reattached to CamTree as in Create, the stage models
	/// are shown again and the menu message layout is restored.
	/// </summary>
	public void EndMusium()
	{
		TrainSelMsg();

		MusiumMode = false;
		if(mMuseamBase != null) {
			mMuseamBase.RetMenu();
		}

		if(mPlayMsg != null) {
			mPlayMsg.gameObject.SetActive(true);
			mPlayMsg.ShowMuseumMode();
		}

		mOptionWnd.mMusiumWnd.Hide();

		if(SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd != null) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetMenuMode();
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(CamTree.transform, SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam1P.transform);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam1P.InitCamPos();

		for(int i = 0; i < MdlTree.Length; i++) {
			MdlTree[i].gameObject.SetActive(true);
		}

		if(SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the museum window while the camera moves from local z 900; MoveEnd shows it again when
	/// the camera reports it has finished.
	/// </summary>
	public void MoveStartCam()
	{
		mOptionWnd.mMusiumWnd.Hide();

		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPos(mMusiumCamera.transform,
			new Vector3(0.0f, 0.0f, 900.0f));
		mMusiumCamera.MoveStartCam(MoveEnd);
	}

	public void MoveEnd()
	{
		mOptionWnd.mMusiumWnd.Show();
	}

	/// <summary>
	/// Creates six icons, for i from 0 to 5 inclusive, with sprites "menu_0" to "menu_5". Each
	/// sprite is added to MenuMode2DSprite so that Remove destroys it. The prefab stays inactive as
	/// a template and only the clones are activated.
	/// </summary>
	IEnumerator CreateModeSelIcon()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(2.5f, 0.1f);

		AssetBundle menu_ab = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("menu_ui");

		float tm = Time.realtimeSinceStartup;

		//アイテムボタン
		if(ModeSelIconPrefab == null) {
			GameObject mbj = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/ModeSel2DIcon");
			ModeSelIconPrefab = mbj.GetComponent<ModeSel2DIcon>();

			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ModeSelGrid.transform, ModeSelIconPrefab.transform);
		}

		ModeSelIconPrefab.gameObject.SetActive(false);

		if(Time.realtimeSinceStartup - tm > 0.016f) {
			yield return null;
			tm = Time.realtimeSinceStartup;
		}

		for(int i = 0; i <= 5; i++) {
			//アイテムボタンを複製
			ModeSel2DIcon obj = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<ModeSel2DIcon>(ModeSelIconPrefab);
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ModeSelGrid.transform, obj.transform);
			Sprite ico_sprite = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(menu_ab, "menu_" + i,
				FilterMode.Bilinear, Define.PIVOT_CENTER);
			MenuMode2DSprite.Add(ico_sprite);
			obj.IconSprite.sprite2D = ico_sprite;
			obj.IconSprite.MakePixelPerfect();
			obj.gameObject.SetActive(true);

			mModeSelList.Add(obj);
		}

		ChangeLanguage();

		ModeSelGrid.Reposition();

		if(Time.realtimeSinceStartup - tm > 0.016f) {
			yield return null;
			tm = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Icon i takes its label from message group 2, id 700 + i, so the first icon shows 700 and the
	/// sixth shows 705.
	/// </summary>
	public void ChangeLanguage()
	{
		IsEndWnd.ChangeBtnText(
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 6),
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 7),
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 43)
		);

		for(int i = 0; i < mModeSelList.Count; i++) {
			mModeSelList[i].Label.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(
											2,
											700 + i);
		}

		ChangeLanguageLED();
		mPlayMsg.ChangeLanguage();
	}

	public bool IstoBtl = false;
	public bool IstoMusium = false;

	//メニューの音が切れるタイミング
	public float option_sound_wait = 0.0f;

	//メニューのモードを運転台のモードを依存しているうちは持ち歩いたほうが良さそう
	//コース選択
	public void SelectMode(int mode)
	{
		// Modes 0 to 2 open the course book with different help text. Mode 3 opens train select.
		// Mode 4 opens the options after a 0.1 s UI block. Mode 5 sets IsEnd before calling
		// GameEnd, so every later input handler returns early.
		if(IsEnd) { return; }
		SelectedMode = mode;
		if(SelectedMode == 0) {//ストーリーモード
			mMenuMode.SetChild(mBookSelect);
			StorySelMsg();
			mBookSelect.ShowBook();
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
		} else if(SelectedMode == 1) {//バトルモード
			mMenuMode.SetChild(mBookSelect);
			LineSelMsg();
			mBookSelect.ShowBook();
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
		} else if(SelectedMode == 2) {//ランダムモード
			mMenuMode.SetChild(mBookSelect);
			LineSelMsg();
			mBookSelect.ShowBook();
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
		} else if(SelectedMode == 3) {//車両選択
			mMenuMode.SetChild(mTrainSelect);
			TrainSelMsg();
			mTrainSelect.HideTrainMdl();

			mTrainSelect.SetCurPos();

			mTrainSelect.Show();
			mPlayMsg.ShowMuseumMode();

			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
		} else if(SelectedMode == 4) {//オプション
			mPlayMsg.AllHide(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();

			SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, OpenOption);
		} else if(SelectedMode == 5) {//ゲーム終了

			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();

			IsEnd = true;
			SingletonMonoBehaviour<cGameMgr>.Instance.GameEnd();
		}

		ChangeLanguageLED();
	}

	private void OpenOption()
	{
		mOptionWnd.Show(_SaveOption, _CloseOption);
	}

	/// <summary>
	/// Runs for any mode below 5, including -1 before any choice has been made.
	/// </summary>
	private void ChangeLanguageLED()
	{
		if(SelectedMode < 5) {//ゲーム終了選択時以外
			mLED.ChangeText(SelectedMode, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(3/*ステージ*/, SelectedMode));
		}
	}

	/// <summary>
	/// ModeSelMsg, StorySelMsg and LineSelMsg differ only in the slot-0 message id (6,0 / 6,1 /
	/// 6,2); slots 1 and 2 always show ids 4 and 5.
	/// </summary>
	private void ModeSelMsg()
	{
		mPlayMsg.AllHide(true);
		
		mPlayMsg.SetText(0, PlayMsg.eMsgImg.key_le,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 0));

		mPlayMsg.SetText(1, PlayMsg.eMsgImg.btn_a,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 4));

		mPlayMsg.SetText(2, PlayMsg.eMsgImg.btn_b,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 5));

		mPlayMsg.Show(false);
	}

	private void StorySelMsg()
	{
		mPlayMsg.AllHide(true);

		mPlayMsg.SetText(0, PlayMsg.eMsgImg.key_le,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 1));

		mPlayMsg.SetText(1, PlayMsg.eMsgImg.btn_a,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 4));

		mPlayMsg.SetText(2, PlayMsg.eMsgImg.btn_b,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 5));

		mPlayMsg.Show(false);
	}

	private void LineSelMsg()
	{
		mPlayMsg.AllHide(true);

		mPlayMsg.SetText(0, PlayMsg.eMsgImg.key_le,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 2));

		mPlayMsg.SetText(1, PlayMsg.eMsgImg.btn_a,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 4));

		mPlayMsg.SetText(2, PlayMsg.eMsgImg.btn_b,
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 5));

		mPlayMsg.Show(false);
	}

	private void TrainSelMsg(bool is_show_musicbtn = false)
	{
		mPlayMsg.TrainSelMsg(is_show_musicbtn);
	}

	//戻る
	public void PrevMode(int mode)
	{
		if(IsEnd) { return; }

		if(mode == 1) {
			mPlayMsg.HideTrainLabel();

			if(SelectedMode == 0) {//ストーリーモード
				StorySelMsg();
				mBookSelect.PrevMode();
			} else if(SelectedMode == 1) {//バトルモード
				LineSelMsg();
				mBookSelect.PrevMode();
			} else if(SelectedMode == 2) {//ランダムモード
				LineSelMsg();
				mBookSelect.PrevMode();
			} else {//選択に戻る
				InitLEDMsg();
				ModeSelMsg();

				mMenuMode.PrevMode();
			}
		} else {
			InitLEDMsg();
			ModeSelMsg();

			mMenuMode.PrevMode();
		}
	}

	/// <summary>
	/// Fills LED slots 0 to 4 with message group 3, ids 0 to 4.
	/// </summary>
	private void InitLEDMsg()
	{
		for(int i = 0; i < 5; i++) {
			mLED.ChangeText(i, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(
				3, i));
		}
	}

	//車両選択に移動
	public void toTrainSelect(Define.eStory select_story)
	{
		mTrainSelect.HideTrainMdl();
		mBookSelect.SetChild(mTrainSelect);

		SelectedStory = select_story;
		if(SelectedMode == 0) {//コース選択
			StoryTbl tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SelectedStory);
			if(tbl != null) {
				mTrainSelect.SetCurPos(tbl.TrainList, true);
			}
		} else if(SelectedMode == 1) {//バトルモード
			mTrainSelect.SetBattleCurPos();
		} else {
			mTrainSelect.SetCurPos();
		}

		TrainSelMsg(true);

		mTrainSelect.Show();
		mPlayMsg.ShowMusicTree();
	}

	//車両選択無し時
	public void NoTrainSelect(Define.eStory select_story)
	{
		SelectedStory = select_story;
		SingletonMonoBehaviour<cGameMgr>.Instance.SetStory((MenuModeSelect._MenuMode)SelectedMode, SelectedStory);
		StoryTbl tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SelectedStory);
		if(tbl != null) {
			mTrainSelect.SetCurPos(tbl.TrainList, false);
		}

		ToBtl();
	}

	//車両選択
	public void SelectTrain()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetStory((MenuModeSelect._MenuMode)SelectedMode, SelectedStory);

		if(SelectedMode == 0) {
			StoryTbl tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SelectedStory);
			if(tbl != null) {
				//次を選択させてみる
				mTrainSelect.CurNow++;
				if(mTrainSelect.CurNow >= tbl.TrainList.Count) {
					ToBtl();
				}
			}
		} else if(SelectedMode == 1) {//バトルモード
			if(mTrainSelect.BtlSelCur[0] >= 0 && mTrainSelect.BtlSelCur[1] >= 0) {
				ToBtl();
			}
		} else if(SelectedMode == 2) {//ランダム
			ToBtl();
		}else if(SelectedMode == 3) {//車両選択
			ToMusium();
		}
	}

	//選択車両反映
	private void SetSelTrain()
	{
		List<Define.eOrg> add_train = new List<global::Define.eOrg>();
		for(int i = 0; i < mTrainSelect.Cur.Length; i++) {
			if(mTrainSelect.Cur[i] >= 0) {
				add_train.Add((Define.eOrg)mTrainSelect.Cur[i]);
			}
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain = add_train.ToArray();
		SingletonMonoBehaviour<cGameMgr>.Instance.SelTrainColor = mTrainSelect.BodyColor;
	}

	/// <summary>
	/// The guard allows only one museum transition per request. IsMusium stays true, blocking
	/// Update, until MusiumCreateComp clears it.
	/// </summary>
	private void ToMusium()
	{
		if(IstoMusium) { return; }
		SingletonMonoBehaviour<cGameMgr>.Instance.InitStageData();
		SetSelTrain();

		SingletonMonoBehaviour<cGameMgr>.Instance.ToMusium();
		IstoMusium = true;
	}

	/// <summary>
	/// IstoBtl is set before the coroutine starts, so a second call in the same frame returns
	/// immediately.
	/// </summary>
	private void ToBtl()
	{
		if(IstoBtl) { return; }

		mTrainSelect.DeActiveMode();
		IstoBtl = true;
		StartCoroutine(_ToBtl());
	}

	IEnumerator _ToBtl()
	{
		// Time.realtimeSinceStartup is unaffected by time scale, so the 0.5 s wait holds even if
		// the game is paused or slowed.
		float st = Time.realtimeSinceStartup;

		//車両の動作固まっただけでかなり違う
		while(Time.realtimeSinceStartup - st < 0.5f) {
			yield return null;
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.InitStageData();
		SetSelTrain();
		SingletonMonoBehaviour<cGameMgr>.Instance.ToBtl();
	}

	/// <summary>
	/// Acts on release (press false) and always as pad 0.
	/// </summary>
	void OnLeftBtn(int btn_no, bool press)
	{
		if(IsEnd) { return; }

		if(press) {
		} else {
			OnLeft();
		}
	}

	/// <summary>
	/// The pad flag is cleared before the fade and UI-block checks, so input is used up even when
	/// it is ignored. An open message window blocks movement, and the option window takes input
	/// before the main menu.
	/// </summary>
	void OnLeft(int pad_index = 0)
	{
		ChkPad[pad_index] = false;

		if( SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() == false ||
			SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0.0f) {
			return;
		}

		if(mPlayMsg.IsOpenWnd()) { return; }

		if(mOptionWnd.IsActiveMode()) {
			mOptionWnd.OnLeft(pad_index);
		} else {
			mMenuMode.OnLeft(pad_index);
		}
	}

	void OnRightBtn(int btn_no, bool press)
	{
		if(IsEnd) { return; }

		if(press) {
		} else {
			OnRight();

		}
	}

	void OnRight(int pad_index = 0)
	{
		ChkPad[pad_index] = false;

		if(	SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() == false ||
			SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0.0f) {
			return;
		}

		if(mPlayMsg.IsOpenWnd()) { return; }

		if(mOptionWnd.IsActiveMode()) {
			mOptionWnd.OnRight(pad_index);
		} else {
			mMenuMode.OnRight(pad_index);
		}
	}

	/// <summary>
	/// Unlike left, right, enter and return, OnUp and OnDown do not check the fade or the UI block
	/// time.
	/// </summary>
	void OnUp(int pad_index = 0)
	{
		ChkPad[pad_index] = false;

		if(mPlayMsg.IsOpenWnd()) { return; }

		mMenuMode.OnUp(pad_index);
	}

	void OnDown(int pad_index = 0)
	{
		ChkPad[pad_index] = false;

		if(mPlayMsg.IsOpenWnd()) { return; }

		mMenuMode.OnDown(pad_index);
	}

	/// <summary>
	/// Needs a horizontal drag of more than 80 units. For example, delta.x = 95 sends OnRight to
	/// both the book and the mode menu, while 50 does nothing.
	/// </summary>
	void OnCenterDrag(int btn_no, Vector2 delta)
	{
		if(IsEnd) { return; }

		if(delta.x > 80.0f) {
			mBookSelect.OnRight();
			mMenuMode.OnRight();
		} else if(delta.x < -80.0f) {
			mBookSelect.OnLeft();
			mMenuMode.OnLeft();
		}
	}

	void OnCenterPress(int btn_no)
	{
	}

	void OnEnter(int pad_index = 0)
	{
		ChkPad[pad_index] = false;

		if( SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() == false ||
			SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0.0f) {
			return;
		}

		if(mPlayMsg.IsOpenWnd()) { return; }

		mMenuMode.OnEnter(pad_index);
	}

	/// <summary>
	/// In museum mode, back leaves through EndMusiumMode unless the museum window's tarbine_start
	/// flag is set; the message and option window checks are skipped there.
	/// </summary>
	void OnReturn(int pad_index = 0)
	{
		ChkPad[pad_index] = false;

		if( SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() == false ||
			SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0.0f) {
			return;
		}

		if(MusiumMode) {
			if(mOptionWnd.mMusiumWnd.tarbine_start == true) { return; }

			SingletonMonoBehaviour<cGameMgr>.Instance.EndMusiumMode();
			return;
		}

		if(mPlayMsg.IsOpenWnd()) { return; }

		if(mOptionWnd.IsActiveMode()) {
			mOptionWnd.OnReturn(pad_index);
		} else {
			mMenuMode.OnReturn(pad_index);
		}
	}

	void OnBtn(int pad_index, int btn_index)
	{
		ChkPad[pad_index] = false;

		if( SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() == false ||
			SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0.0f) {
			return;
		}
		mMenuMode.OnBtn(pad_index, btn_index);
	}

	/// <summary>
	/// Plays the select sound, then calls _OpenBGM after a 0.1 s UI block.
	/// </summary>
	private void OnChangeBGM()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _OpenBGM);
	}

	private void _OpenBGM()
	{
		StoryTbl tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SelectedStory);
		if(tbl != null) {
			int cnt = tbl.MusicList.Count;
			Debug.Log("BGMCnt:" + cnt);
		}
	}

	public void CloseKeyConfig()
	{
		mMenuMode.PrevMode();
	}

	/// <summary>
	/// The chosen menu BGM index is copied into the manager before SaveOption, so the saved options
	/// include it. Success plays the save sound and shows message 203; failure beeps and shows
	/// message 202.
	/// </summary>
	private void _SaveOption()
	{
		//選択bgmを反映
		SingletonMonoBehaviour<cGameMgr>.Instance.MenuBGMIndex = mOptionWnd.MenuBGMSel.SelIndex;

		if(SingletonMonoBehaviour<cGameMgr>.Instance.SaveOption()) {
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISave();
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 203);
		} else {
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIBeep();
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 202);
		}
	}

	/// <summary>
	/// Waits 0.1 s under a UI block, then hides the options and returns to the top menu through
	/// PrevMode(2).
	/// </summary>
	public void _CloseOption()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, __CloseOption);
	}

	private void __CloseOption()
	{
		mOptionWnd.Hide();
		PrevMode(2);
	}

	//ストーリークリア、入線、レンドートレイン選択不許可
	private void ChkStoryComp()
	{
		//基本車両は使用可能にする
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.MIZ1000);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.T50000);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.DRC);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.T200);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.JR2000);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.KQ21XX);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.KQ2199);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.JR223);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.H7001);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.Yuri);//ユリ号
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.Mu2000);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.Rapit);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.K8000);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.H8008);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.Arban21000R);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.K800);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.K80);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.AE86);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.Deki);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.H2300);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.H2800);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.H9000);
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.Pano);

		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsKB) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenTrain(Define.eOrg.KB1300);
		}

		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsAudioCD(55u)) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.UseTrain(Define.eOrg.JR2000);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.UseTrain(Define.eOrg.H7001);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.UseTrain(Define.eOrg.Pano);
		}

		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsAudioCD(52u)) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.UseTrain(Define.eOrg.H7001);
		}

		IsStoryComp = false;
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsClearStory(Define.eStory.eTQ8500Last)) { //最終回クリア
			int cnt = 0;
			for(int i = 0; i < 10; i++) {
				if(!SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(i)) {
					break;
				} else {
					cnt++;
				}
			}
			IsStoryComp = (cnt >= 10);
		}
		if(IsStoryComp) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.UseTrain(Define.eOrg.MIZ1000);
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.UseTrain(Define.eOrg.Yuri);

		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsKB) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.UseTrain(Define.eOrg.KB1300);
		}
	}
}
