using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Loads the comic scripts of a stage (bundle "comic", asset "sc" + number) into ScriptLines, builds the
/// rail checkers and plays the comic SE.
/// Script text: TAB-separated lines, "//" comments. Header lines "script_no N", "koma_cnt N",
/// "img name [bundle]", "se name [bundle]", "bgm name" (list order = index, bundle default "comic");
/// every line starting with a number is a command: code, then its parameters.
/// </summary>
public class ComicMgr : MonoBehaviour
{
	public ScriptEngine mScriptEngine;

	public List<ScriptLine> ComicList = new List<ScriptLine>();
	public List<event_data> LoadComicList = new List<event_data>();
	public List<event_data> RainList = new List<event_data>();
	public List<DosanLine> DosanList = new List<DosanLine>();

	public List<int> FVTList = new List<int>();
	public List<int> MsgIndexFVTList = new List<int>();

	public UIPanel mPanel;
	public GameObject ComicKomaTree;
	public Koma Koma_Prefab;

	public ParticleSystem LightParticle;
	public Material LightMat;
	public Material LightOverMat;
	public Shader NoAlphaShader;

	public Vector3 Kakapo_Pos;
	cInter Kakapo_Len = new cInter();
	cInter Kakapo_Angle = new cInter();

	const string SCRIPT_BUNDLE = "comic";
	//レール上の箱 (同じ幅で2本目の線路も通る)
	static readonly Vector3 CHECKER_SIZE = new Vector3(40f, 20f, 20f);

	//SE
	List<AudioPlayer> mSEPlayer = new List<AudioPlayer>();
	List<int> mSEScriptNo = new List<int>();
	List<int> mSENo = new List<int>();
	float mVol = 1f;

	//線路が出来てから置くチェッカー
	class CheckerPos
	{
		public HitChecker c;
		public int rail;
		public float offset;
	}
	List<CheckerPos> mPendingChecker = new List<CheckerPos>();

	/// <summary>
	/// Fills in whatever the scene lacks (panel, panel template, shaders, light materials), then
	/// binds the engine. It never yields, so it finishes on the first MoveNext.
	/// </summary>
	public IEnumerator Create()
	{
		if (mPanel == null)
		{
			mPanel = ComicKomaTree.GetComponent<UIPanel>();
			if (mPanel == null)
			{
				mPanel = ComicKomaTree.AddComponent<UIPanel>();
			}
		}
		if (Koma_Prefab == null)
		{
			Koma_Prefab = CreateKomaPrefab();
		}
		if (NoAlphaShader == null)
		{
			NoAlphaShader = Shader.Find("Unlit/Texture");
		}
		if (LightMat == null)
		{
			LightMat = new Material(Shader.Find("Comic/Light"));
		}
		if (LightOverMat == null)
		{
			LightOverMat = new Material(Shader.Find("Comic/LightOver"));
		}
		SetEngine(mScriptEngine);
		Kakapo_Len.Set(0f);
		Kakapo_Angle.Set(0f);
		Kakapo_Pos = Vector3.zero;
		yield break;
	}

	//パネルの雛形 (Koma > Shake > Tex)
	Koma CreateKomaPrefab()
	{
		cGameMgr mgr = SingletonMonoBehaviour<cGameMgr>.Instance;
		GameObject obj = new GameObject("Koma");
		// The template stays inactive so it never renders itself.
		obj.SetActive(false);
		mgr.InitTransform(transform, obj.transform);
		Koma koma = obj.AddComponent<Koma>();
		GameObject shake = new GameObject("Shake");
		mgr.InitTransform(obj.transform, shake.transform);
		GameObject tex = new GameObject("Tex");
		mgr.InitTransform(shake.transform, tex.transform);
		koma.ShakeObject = shake;
		koma.Tex = tex.AddComponent<UITexture>();
		return koma;
	}

	void SetEngine(ScriptEngine p)
	{
		p.ParentMgr = this;
		// The buffer grows to at least RailBuffPos's length and is never shrunk.
		if (p.BuffPosRail == null || p.BuffPosRail.Length < p.RailBuffPos.Length)
		{
			p.BuffPosRail = new Rail[p.RailBuffPos.Length];
		}
		if (p.mScriptAudio == null)
		{
			p.mScriptAudio = p.gameObject.AddComponent<AudioSource>();
			p.mScriptAudio.playOnAwake = false;
			// Fully 3D sound.
			p.mScriptAudio.spatialBlend = 1f;
		}
	}

	//----------------------------------------------------------------- 読込リスト
	public void InitLoadComicData()
	{
		LoadComicList.Clear();
		if (mScriptEngine.mEventCheckerMgr != null)
		{
			mScriptEngine.mEventCheckerMgr.Clear();
		}
	}

	public void AddLoadComicData(event_data p)
	{
		if (p != null)
		{
			LoadComicList.Add(p);
		}
	}

	public ScriptLine SearchScriptLine(int no)
	{
		return mScriptEngine.SearchScript(no);
	}

	bool IsLoaded(int no)
	{
		for (int i = 0; i < ComicList.Count; i++)
		{
			if (ComicList[i] != null && ComicList[i].sc != null && ComicList[i].sc.ScriptNo == no)
			{
				return true;
			}
		}
		return false;
	}

	//スクリプトと素材を読んでScriptLineを作る
	public IEnumerator _LoadComicData()
	{
		float t1 = Time.realtimeSinceStartup;
		for (int i = 0; i < LoadComicList.Count; i++)
		{
			int no = LoadComicList[i].event_no;
			// Scripts already in ComicList are skipped, so a number listed twice loads once.
			if (IsLoaded(no))
			{
				continue;
			}
			string text = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString(SCRIPT_BUNDLE, "sc" + no);
			if (text == null)
			{
				Debug.LogError("ComicScript None!! " + no);
				continue;
			}
			ComicScript sc = ReadScript(no, text);
			LoadRes(sc);
			ComicList.Add(CreateScriptLine(sc));
			// Yields once about 16 ms of real time have passed since the last yield, spreading
			// loading over frames.
			if (Time.realtimeSinceStartup - t1 > 0.016f)
			{
				yield return null;
				t1 = Time.realtimeSinceStartup;
			}
		}
	}

	//FVTとチェッカー
	public IEnumerator _LoadStart()
	{
		// Runs after _LoadComicData: event checkers look up their ScriptLine in ComicList.
		CreateEventChecker();
		CreateRainChecker();
		CreateCPUChecker();
		if (SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr != null)
		{
			yield return SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.LoadFVT(FVTList, MsgIndexFVTList);
		}
	}

	public void LoadStart_FromEditer()
	{
		// Editor path: both coroutines run to their end in one call, nested enumerators included.
		Drain(_LoadComicData());
		Drain(_LoadStart());
	}

	static void Drain(IEnumerator e)
	{
		while (e.MoveNext())
		{
			// Nested coroutines are drained recursively. Other yielded values, null or wait
			// objects, are ignored.
			IEnumerator n = e.Current as IEnumerator;
			if (n != null)
			{
				Drain(n);
			}
		}
	}

	ComicScript ReadScript(int no, string text)
	{
		cGameMgr mgr = SingletonMonoBehaviour<cGameMgr>.Instance;
		ComicScript sc = new ComicScript();
		sc.ScriptNo = no;
		List<short> cmd_list = new List<short>();
		List<string[]> str_list = new List<string[]>();
		string[] lines = mgr.ReadTblLine(text);
		int koma_cnt = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			// Empty fields are dropped, so two tabs in a row act as one separator.
			string[] t = lines[i].Split(new char[] { '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (t.Length == 0)
			{
				continue;
			}
			short cmd;
			// Any line whose first field parses as a short is a command. Header words are checked
			// only otherwise.
			if (short.TryParse(t[0], out cmd))
			{
				string[] p = new string[t.Length - 1];
				System.Array.Copy(t, 1, p, 0, p.Length);
				cmd_list.Add(cmd);
				str_list.Add(p);
				continue;
			}
			switch (t[0])
			{
			case "script_no":
				// A mismatched header number is only logged; the script still loads under the
				// requested number.
				if (int.Parse(t[1]) != no)
				{
					Debug.LogError("script_no Err!! " + no + " " + t[1]);
				}
				break;
			case "koma_cnt":
				koma_cnt = int.Parse(t[1]);
				break;
			case "img":
				sc.SpriteFileList.Add(ResName(t));
				break;
			case "se":
				sc.SEFileList.Add(ResName(t));
				break;
			case "bgm":
				sc.BGMFileList.Add(t[1]);
				break;
			default:
				Debug.LogError(no + " Unknown line!! " + lines[i]);
				break;
			}
		}
		sc.ImgCnt = sc.SpriteFileList.Count;
		sc.SECnt = sc.SEFileList.Count;
		sc.BGMCnt = sc.BGMFileList.Count;

		bool is_2p = false;
		sc.CreateCmd(cmd_list.Count);
		for (int i = 0; i < cmd_list.Count; i++)
		{
			string[] p = str_list[i];
			float[] f = new float[p.Length];
			for (int j = 0; j < p.Length; j++)
			{
				// Invariant culture makes "1.5" parse the same in every locale. A non-number
				// leaves 0 in f, and its string stays in p.
				float.TryParse(p[j], NumberStyles.Float, CultureInfo.InvariantCulture, out f[j]);
			}
			sc.SetScriptCmd(i, cmd_list[i], (byte)p.Length, f, p);
			// パネルの数 (ヘッダより大きい番号が使われたら増やす)
			if ((cmd_list[i] == 50 || cmd_list[i] == 54) && f.Length > 0)
			{
				// Commands 50 and 54 name a panel by their first parameter: panel 7 raises the
				// count to at least 8.
				koma_cnt = Mathf.Max(koma_cnt, (int)f[0] + 1);
			}
			// Once a 591 with a positive first value is seen, is_2p stays true for every later
			// command of this script.
			if (cmd_list[i] == 591 && f.Length > 0 && f[0] > 0)
			{
				is_2p = true;
			}
			AddFVTNo(cmd_list[i], f, is_2p);
		}
		sc.KomaCnt = koma_cnt;
		return sc;
	}

	//"name" か "name<TAB>bundle"
	static string ResName(string[] t)
	{
		// "img a b" gives "b/a"; "img a" gives "comic/a".
		if (t.Length > 2)
		{
			return t[2] + "/" + t[1];
		}
		return SCRIPT_BUNDLE + "/" + t[1];
	}

	//FVT番号を集める (2P窓で使う番号は MsgIndexFVTList にも)
	void AddFVTNo(short cmd, float[] f, bool is_2p)
	{
		int cnt = 0;
		switch (cmd)
		{
		// Number of leading parameters that are FVT numbers. Negative values are skipped, and each
		// number is stored once.
		case 68: case 69: case 71: case 395: case 536:
			cnt = 1;
			break;
		case 252:
			cnt = 2;
			break;
		case 565:
			cnt = 3;
			break;
		}
		for (int i = 0; i < cnt && i < f.Length; i++)
		{
			int fvt = (int)f[i];
			if (fvt < 0)
			{
				continue;
			}
			if (!FVTList.Contains(fvt))
			{
				FVTList.Add(fvt);
			}
			if (is_2p && !MsgIndexFVTList.Contains(fvt))
			{
				MsgIndexFVTList.Add(fvt);
			}
		}
	}

	void LoadRes(ComicScript sc)
	{
		cAssetLoader loader = SingletonMonoBehaviour<cGameMgr>.Instance.Loader;
		for (int i = 0; i < sc.SpriteFileList.Count; i++)
		{
			string[] n = sc.SpriteFileList[i].Split('/');
			Sprite sp = loader.LoadSprite(loader.GetAssetBundle(n[0]), n[1], FilterMode.Bilinear, Define.PIVOT_CENTER);
			if (sp == null)
			{
				Debug.LogError(sc.ScriptNo + " img None!! " + sc.SpriteFileList[i]);
			}
			// Missing sprites and clips are still added as null, so list indices keep matching the
			// header order.
			sc.SpriteList.Add(sp);
		}
		for (int i = 0; i < sc.SEFileList.Count; i++)
		{
			string[] n = sc.SEFileList[i].Split('/');
			AudioClip clip = loader.LoadAudioClip(loader.GetAssetBundle(n[0]), n[1]);
			if (clip == null)
			{
				Debug.LogError(sc.ScriptNo + " se None!! " + sc.SEFileList[i]);
			}
			sc.SEList.Add(clip);
		}
		for (int i = 0; i < sc.BGMFileList.Count; i++)
		{
			ScriptBGM sbgm = new ScriptBGM();
			sbgm.BGMData = new BGM(sc.BGMFileList[i]);
			loader.LoadBGM(sc.BGMFileList[i], sbgm.BGMData);
			sc.BGMList.Add(sbgm);
		}
		sc.IsLoad = true;
	}

	ScriptLine CreateScriptLine(ComicScript sc)
	{
		cGameMgr mgr = SingletonMonoBehaviour<cGameMgr>.Instance;
		GameObject obj = new GameObject("Script" + sc.ScriptNo);
		mgr.InitTransform(ComicKomaTree.transform, obj.transform);
		ScriptLine line = obj.AddComponent<ScriptLine>();
		line.ZoomTree = new GameObject("ZoomTree");
		mgr.InitTransform(obj.transform, line.ZoomTree.transform);
		line.ComicTree = new GameObject("ComicTree");
		mgr.InitTransform(line.ZoomTree.transform, line.ComicTree.transform);
		line.Koma_Prefab = Koma_Prefab;
		line.sc = sc;
		line.CreateComic(this);
		// Each line is created inactive under ComicKomaTree.
		obj.SetActive(false);
		return line;
	}

	//----------------------------------------------------------------- チェッカー
	static bool IsStageEvent(event_data p)
	{
		StageTblMgr tbl = SingletonMonoBehaviour<cGameMgr>.Instance.mStageTblMgr;
		// Only events found in the stage's EventDataList get rail checkers.
		return tbl != null && System.Array.IndexOf(tbl.EventDataList, p) >= 0;
	}

	T CreateChecker<T>(string name, int rail, float offset) where T : HitChecker
	{
		GameObject obj = new GameObject(name);
		// Created inactive and queued; it is placed on the rail only once the rails exist.
		obj.SetActive(false);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, obj.transform);
		BoxCollider box = obj.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = CHECKER_SIZE;
		T c = obj.AddComponent<T>();
		c.mBox = box;
		AddPending(c, rail, offset);
		return c;
	}

	void AddPending(HitChecker c, int rail, float offset)
	{
		CheckerPos p = new CheckerPos();
		p.c = c;
		p.rail = rail;
		p.offset = offset;
		mPendingChecker.Add(p);
	}

	//線路のある時に置く
	void PlaceChecker()
	{
		RailMgr rail_mgr = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr;
		if (rail_mgr == null)
		{
			return;
		}
		for (int i = 0; i < mPendingChecker.Count; i++)
		{
			CheckerPos p = mPendingChecker[i];
			if (p.c == null)
			{
				continue;
			}
			RailPos rp = new RailPos(rail_mgr.GetRailLine(p.rail, 0), p.offset);
			if (rp.r == null)
			{
				Debug.LogError("Checker Rail None!! " + p.c.name + " " + p.rail);
				continue;
			}
			// Parented to the rail before the world pose is set, so it moves with that rail.
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(rp.r.Parent.transform, p.c.transform);
			p.c.transform.position = rp.GetPos();
			p.c.transform.rotation = rp.GetRot();
		}
		// Entries whose rail was missing are dropped, not retried.
		mPendingChecker.Clear();
	}

	public void InitStationData()
	{
		StationCheckerMgr p = mScriptEngine.mStationCheckerMgr;
		DestroyChecker(p.mStationList);
		DestroyChecker(p.mStationList2P);
		p.Clear();
	}

	void DestroyChecker(List<StationChecker> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
			{
				Destroy(list[i].gameObject);
			}
		}
	}

	public void AddStationData(StationData d)
	{
		StationCheckerMgr p = mScriptEngine.mStationCheckerMgr;
		StationChecker c = CreateChecker<StationChecker>("Station" + d.Index, d.Rail, d.Offset);
		c.p = d;
		int cnt2p = p.mStationList2P.Count;
		// Add may also create a 2P copy. A grown mStationList2P count shows this, and the copy
		// gets the same rail position.
		p.Add(p.mStationList.Count, c);
		// 2P用の複製も同じ場所へ
		if (p.mStationList2P.Count > cnt2p)
		{
			AddPending(p.mStationList2P[cnt2p], d.Rail, d.Offset);
		}
	}

	public void InitRainData()
	{
		RainList.Clear();
		mScriptEngine.mRainCheckerMgr.Clear();
	}

	public void AddRainData(event_data d)
	{
		RainList.Add(d);
	}

	public void InitDosanData()
	{
		DosanList.Clear();
	}

	public void AddDosanData(DosanLine d)
	{
		DosanList.Add(d);
	}

	List<cpu_data> mCPUList = new List<cpu_data>();
	public void InitCPUData()
	{
		mCPUList.Clear();
		mScriptEngine.mCpuCheckerMgr.Clear();
	}

	public void AddCPUData(cpu_data d)
	{
		mCPUList.Add(d);
	}

	//種類0-3 はレール上で台本を起動
	void CreateEventChecker()
	{
		EventCheckerMgr mgr = mScriptEngine.mEventCheckerMgr;
		mgr.Clear();
		for (int i = 0; i < LoadComicList.Count; i++)
		{
			event_data d = LoadComicList[i];
			// Negative rails and events missing from the stage table get no checker.
			if (d.rail_no < 0 || d.event_type < 0 || d.event_type > 3 || !IsStageEvent(d))
			{
				continue;
			}
			EventChecker c = CreateChecker<EventChecker>("Event" + d.event_no, d.rail_no, d.offset);
			c.EventData = d;
			c.mScriptLine = SearchLine(d.event_no);
			// The index is the position in the manager's list, taken before Add.
			c.Index = mgr.mEventCheckerList.Count;
			mgr.Add(c.Index, c);
		}
	}

	void CreateRainChecker()
	{
		EventCheckerMgr mgr = mScriptEngine.mRainCheckerMgr;
		mgr.Clear();
		for (int i = 0; i < RainList.Count; i++)
		{
			event_data d = RainList[i];
			if (d.rail_no < 0)
			{
				continue;
			}
			EventChecker c = CreateChecker<EventChecker>("Rain" + i, d.rail_no, d.offset);
			c.EventData = d;
			c.Index = mgr.mEventCheckerList.Count;
			mgr.Add(c.Index, c);
		}
	}

	void CreateCPUChecker()
	{
		EventCheckerMgr mgr = mScriptEngine.mCpuCheckerMgr;
		mgr.Clear();
		for (int i = 0; i < mCPUList.Count; i++)
		{
			// CPU checkers sit at the start of their rail (offset 0).
			EventChecker c = CreateChecker<EventChecker>("CPU" + i, mCPUList[i].rail, 0f);
			c.CpuData = mCPUList[i];
			c.Index = mgr.mEventCheckerList.Count;
			mgr.Add(c.Index, c);
		}
	}

	ScriptLine SearchLine(int no)
	{
		for (int i = 0; i < ComicList.Count; i++)
		{
			if (ComicList[i].sc.ScriptNo == no)
			{
				return ComicList[i];
			}
		}
		return null;
	}

	//----------------------------------------------------------------- 更新
	public void UpdateScript(float t)
	{
		TrainOrg[] org = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg;
		// 列車が出来た時には線路もある
		if (mPendingChecker.Count > 0 && org != null && org.Length > 0 && org[0] != null)
		{
			PlaceChecker();
		}
		if (!Kakapo_Len.IsStop() || !Kakapo_Angle.IsStop())
		{
			Kakapo_Len.UpDate(t);
			Kakapo_Angle.UpDate(t);
			UpdateKakapo();
		}
		mScriptEngine.UpdateScript(t);
	}

	public void UpdateScriptCam(int screen, float t)
	{
		mScriptEngine.UpdateScriptCam(screen, t);
	}

	public void UpdateCam(int screen, Camera cam)
	{
		mScriptEngine.UpdateCam(screen, cam);
	}

	//慣性ずれ (t はフレーム)
	public void SetKakapo_Len(float len, cInter.eInter inter, float t)
	{
		// t is in frames at 60 per second: 30 frames take 0.5 s.
		Kakapo_Len.Set(inter, len, t / 60f);
		UpdateKakapo();
	}

	public void SetKakapo_Angle(float ang, cInter.eInter inter, float t)
	{
		Kakapo_Angle.Set(inter, ang, t / 60f);
		UpdateKakapo();
	}

	void UpdateKakapo()
	{
		float rad = Kakapo_Angle.Get() * Mathf.Deg2Rad;
		// Polar to offset: length 10 at 90 degrees gives (0, 10, 0).
		Kakapo_Pos.x = Mathf.Cos(rad) * Kakapo_Len.Get();
		Kakapo_Pos.y = Mathf.Sin(rad) * Kakapo_Len.Get();
		Kakapo_Pos.z = 0f;
	}

	public void HideBG()
	{
		mScriptEngine.HideBG();
	}

	//対戦: 1P上半分 / 2P下半分
	public void SetBtlTree(int index, ScriptLine line)
	{
		Vector3 pos = Vector3.zero;
		// Index 0 moves up 270 and positive indices move down 270. A negative index stays centred.
		if (index == 0)
		{
			pos.y = 270f;
		}
		else if (index > 0)
		{
			pos.y = -270f;
		}
		line.transform.localPosition = pos;
	}

	public void CreateComicLightParticle()
	{
		if (LightParticle != null)
		{
			return;
		}
		GameObject obj = new GameObject("LightParticle");
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, obj.transform);
		LightParticle = obj.AddComponent<ParticleSystem>();
		LightParticle.Stop();
		obj.SetActive(false);
	}

	//----------------------------------------------------------------- SE
	public void SetVol(float vol)
	{
		mVol = vol;
		for (int i = 0; i < mSEPlayer.Count; i++)
		{
			mSEPlayer[i].Player.volume = mVol;
		}
	}

	public void PlaySE(int script_no, int se_no, AudioClip clip)
	{
		if (clip == null)
		{
			Debug.LogError(script_no + " SE Null!! " + se_no);
			return;
		}
		// Reuses the first idle player. A new one is made only when all are busy, so the pool
		// grows to the most sounds ever playing at once.
		int i = 0;
		for (; i < mSEPlayer.Count; i++)
		{
			if (!mSEPlayer[i].Player.isPlaying)
			{
				break;
			}
		}
		if (i >= mSEPlayer.Count)
		{
			GameObject obj = new GameObject("ComicSE" + i);
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, obj.transform);
			AudioPlayer p = obj.AddComponent<AudioPlayer>();
			p.Player = obj.AddComponent<AudioSource>();
			p.Player.playOnAwake = false;
			mSEPlayer.Add(p);
			// The three lists always stay the same length; index i describes one player.
			mSEScriptNo.Add(-1);
			mSENo.Add(-1);
		}
		mSEScriptNo[i] = script_no;
		mSENo[i] = se_no;
		mSEPlayer[i].Player.clip = clip;
		mSEPlayer[i].Player.loop = false;
		mSEPlayer[i].Player.volume = mVol;
		mSEPlayer[i].Player.Play();
	}

	public void StopSE(int script_no, int se_no)
	{
		for (int i = 0; i < mSEPlayer.Count; i++)
		{
			// Stops every player with that pair, not just the first.
			if (mSEScriptNo[i] == script_no && mSENo[i] == se_no)
			{
				mSEPlayer[i].Player.Stop();
			}
		}
	}

	public void StopAllSE()
	{
		for (int i = 0; i < mSEPlayer.Count; i++)
		{
			mSEPlayer[i].Player.Stop();
		}
	}

	public bool IsSEPlay(int script_no, int se_no, out AudioPlayer p)
	{
		for (int i = 0; i < mSEPlayer.Count; i++)
		{
			if (mSEScriptNo[i] == script_no && mSENo[i] == se_no && mSEPlayer[i].Player.isPlaying)
			{
				p = mSEPlayer[i];
				return true;
			}
		}
		p = null;
		return false;
	}

	//----------------------------------------------------------------- 解放
	public void Remove()
	{
		StopAllSE();
		if (LightParticle != null)
		{
			// Reparented back here first, so destroying the comic lines cannot take it with them.
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, LightParticle.transform);
			LightParticle.Stop();
			LightParticle.gameObject.SetActive(false);
		}
		for (int i = 0; i < ComicList.Count; i++)
		{
			if (ComicList[i] != null)
			{
				ComicList[i].DestroyComic();
				Destroy(ComicList[i].gameObject);
			}
		}
		ComicList.Clear();
		LoadComicList.Clear();
		RainList.Clear();
		DosanList.Clear();
		mCPUList.Clear();
		FVTList.Clear();
		MsgIndexFVTList.Clear();
		mPendingChecker.Clear();
		mScriptEngine.mEventCheckerMgr.Clear();
		mScriptEngine.mRainCheckerMgr.Clear();
		mScriptEngine.mCpuCheckerMgr.Clear();
		// Station checkers are destroyed here. The event, rain and CPU managers are only cleared.
		InitStationData();
		mScriptEngine.SearchedSC = null;
		Kakapo_Len.Set(0f);
		Kakapo_Angle.Set(0f);
		UpdateKakapo();
		mScriptEngine.End();
	}
}
