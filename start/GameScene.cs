using UnityEngine;

// The scene Unity would load: the root object with cGameMgr and the managers wired into its fields.
public static partial class GameScene
{
	public static void Build()
	{
		// An existing Scene.Root is reused as the manager object. A new root is made only when
		// there is none.
		GameObject root = Scene.Root != null ? Scene.Root : new GameObject("GameMgr");
		Views.Register();
		cGameMgr m = root.AddComponent<cGameMgr>();
		m.RootGameObject = root;
		m.SoundMgr = Add<cSoundMgr>(root, "SoundMgr");
		m.Loader = Add<cAssetLoader>(root, "Loader");
		m.mDataMgr = Add<DataMgr>(root, "DataMgr");
		m.mMaterialMgr = Add<MaterialMgr>(root, "MaterialMgr");
		m.mVirtualSound = Add<VirtualSound>(root, "VirtualSound");
		m.mLoadURLMgr = Add<LoadURLMgr>(root, "LoadURLMgr");
		m.mStageTblMgr = Add<StageTblMgr>(root, "StageTblMgr");
		m.mMathRuler = Add<MathRuler>(root, "MathRuler");
		m.mScreeenCapture = Add<ScreeenCapture>(root, "ScreeenCapture");
		m.mListener = Add<AudioListener>(root, "Listener");
		m.mRailMgr = Views.RailMgr(root);
		// Views.RailMgr puts AmbMgr and MdlMgr on the RailMgr object itself, so GetComponent on it
		// finds them.
		m.mAmbMgr = m.mRailMgr.GetComponent<AmbMgr>();
		m.mMdlMgr = m.mRailMgr.GetComponent<MdlMgr>();
		m.BtlTexMat = Mat("BtlTex");

		// comic manager and its script engine
		m.mComicMgr = Add<ComicMgr>(root, "ComicMgr");
		m.mComicMgr.ComicKomaTree = Go("ComicKomaTree", m.mComicMgr.gameObject);
		ScriptEngine se = Add<ScriptEngine>(m.mComicMgr.gameObject, "ScriptEngine");
		m.mComicMgr.mScriptEngine = se;
		se.ParentMgr = m.mComicMgr;
		se.BG = Add<UI2DSprite>(m.mComicMgr.ComicKomaTree, "BG");
		se.mScriptCam = se.gameObject.AddComponent<ScriptCam>();
		se.mScriptCam2P = se.gameObject.AddComponent<ScriptCam>();
		// These are eight rail buffer positions, each an empty child of the script engine's
		// object.
		se.RailBuffPos = new Transform[8];
		for (int i = 0; i < se.RailBuffPos.Length; i++)
		{
			se.RailBuffPos[i] = Go("RailBuffPos" + i, se.gameObject).transform;
		}

		// cameras
		SceneMgr sm = m.mSceneMgr = Add<SceneMgr>(root, "SceneMgr");
		sm.SceneCam1P = CamList(sm.gameObject, "SceneCam1P", 0);
		sm.SceneCam2P = CamList(sm.gameObject, "SceneCam2P", 1);
		// The 2P camera set is built like the 1P one but starts inactive.
		sm.SceneCam2P.gameObject.SetActive(false);
		// The light, reflection and dust cameras come from the 1P set only.
		m.mMainCamera = sm.SceneCam1P.mMainCamera;
		sm.LightCam = sm.SceneCam1P.LightCam;
		sm.RefLightCam = sm.SceneCam1P.RefLightCam;
		sm.DustCam = sm.SceneCam1P.DustCam;

		// UI
		GameObject ui = Go("UI Root", root);
		m.mUIRoot = ui.AddComponent<UIRoot>();
		m.UICamera = ui.AddComponent<Camera>();
		// Depth 10 draws the UI after every scene camera (depths 0 to 9.5).
		m.UICamera.depth = 10;
		m.SceneTree = Go("SceneTree", ui);
		m.Scene4KTree = Go("Scene4KTree", ui);
		m.SceneTex = Add<UITexture>(m.SceneTree, "SceneTex");
		m.SceneUITree = Go("SceneUITree", ui);
		m.TrainUITree = Go("TrainUITree", ui);
		m.FVTTree = Go("FVTTree", ui);
		m.TitleTree = Go("TitleTree", ui);
		m.PauseTree = Go("PauseTree", ui).transform;
		m.mText = Add<UnityEngine.UI.Text>(ui, "Text");

		FadeEntity fade = m.mFade = Add<FadeEntity>(ui, "Fade");
		fade.mCamera = fade.gameObject.AddComponent<Camera>();
		// Depth 20 draws the fade over the UI.
		fade.mCamera.depth = 20;
		fade.FadeSprite = Add<UI2DSprite>(fade.gameObject, "FadeSprite");
		fade.BKSprite = Spr("fade_bk");
		fade.WhiteSprite = Spr("fade_white");
		fade.LoadingTree = Go("LoadingTree", fade.gameObject);
		fade.LoadingRot = Go("LoadingRot", fade.LoadingTree).transform;

		LoadingBar bar = m.mLoadingBar = Add<LoadingBar>(ui, "LoadingBar");
		bar.Bar = Add<UI2DSprite>(bar.gameObject, "Bar");
		bar.Label = Add<UILabel>(bar.gameObject, "Label");
		bar.SubTree = Go("SubTree", bar.gameObject);
		bar.SubBar = Add<UI2DSprite>(bar.SubTree, "SubBar");
		bar.SubLabel = Add<UILabel>(bar.SubTree, "SubLabel");
		// The loading bar starts hidden.
		bar.gameObject.SetActive(false);

		InfoMsgMgr info = m.mInfoMsgMgr = Add<InfoMsgMgr>(ui, "InfoMsgMgr");
		// There are three message slots. They start inactive and are added to InfoList in that
		// order.
		for (int i = 0; i < 3; i++)
		{
			InfoMsg im = Add<InfoMsg>(info.gameObject, "InfoMsg" + i);
			im.Parent = info;
			im.Label = Add<UILabel>(im.gameObject, "Label");
			im.BG = Add<UI2DSprite>(im.gameObject, "BG");
			im.Icon = Add<UI2DSprite>(im.gameObject, "Icon");
			im.gameObject.SetActive(false);
			info.InfoList.Add(im);
		}
	}

	// One screen's camera set: each camera class on its own object with its Camera.
	static SceneCamList CamList(GameObject parent, string name, int index)
	{
		SceneCamList p = Add<SceneCamList>(parent, name);
		GameObject o = p.gameObject;
		p.CamIndex = index;

		p.mSkyObjectCam = Add<SkyObjectCam>(o, "SkyCam");
		// Depths fix the draw order: sky 0, main 1, blind 2, long 3, reflection 4, light 5, rain
		// 6, effect 7, long effect 8, dust 9, flash 9.5.
		p.SkyCam = Cam(p.mSkyObjectCam, 0);
		p.mSkyObjectCam.SkyBlackBox = Add<MeshRenderer>(p.mSkyObjectCam.gameObject, "SkyBlackBox");
		p.mSkyObjectCam.SkyBlackBox.material = Mat("SkyBlackBox");
		p.mSkyObjectCam.SkyBlackBox.gameObject.SetActive(false);

		p.mMainCamera = Add<MainCamera>(o, "MainCamera");
		p.MainCam = p.mMainCamera.ThisCam = Cam(p.mMainCamera, 1);
		p.mMainCamera.SkyCam = p.SkyCam;
		// Only the first screen's main camera gets the capture check.
		if (index == 0)
		{
			ScreenCaptureChk cap = p.mMainCamera.gameObject.AddComponent<ScreenCaptureChk>();
			cap.ChkCam = p.MainCam;
		}

		p.mBlindCamera = Add<BlindSceneCamera>(o, "BlindCam");
		p.BlindCam = Cam(p.mBlindCamera, 2);
		p.mLongCamera = Add<LongSceneCamera>(o, "LongCam");
		p.LongCam = p.mLongCamera.LCCam = Cam(p.mLongCamera, 3);
		p.mLongCamera.CamIndex = index;

		p.mRefLightCamera = Add<RefLightCamera>(o, "RefLightCam");
		p.RefLightCam = Cam(p.mRefLightCamera, 4);
		p.mRefLightCamera.Material_Mask = Mat("RefLightMask");
		p.mLightCamera = Add<LightCamera>(o, "LightCam");
		p.LightCam = p.mLightCamera.LightCam = Cam(p.mLightCamera, 5);
		p.mLightCamera.CamIndex = index;
		p.mLightCamera.RLCam = p.mRefLightCamera;
		p.mLightCamera.m_postRenderMat = Mat("LightPost");
		p.mLightCamera.bloom = p.mLightCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();

		p.mRainWindowCam = Add<RainWindowCam>(o, "RainCam");
		p.RainCam = p.mRainWindowCam.RailCam = Cam(p.mRainWindowCam, 6);
		p.mRainWindowCam.mMainCamera = p.mMainCamera;
		p.mRainWindowCam.CamIndex = index;
		p.mRainWindowCam.m_postRenderMat = Mat("RainWindow");

		p.mEffectCamera = Add<EffectCamera>(o, "EffectCam");
		p.EffectCam = Cam(p.mEffectCamera, 7);
		p.mEffectCameraLong = Add<EffectCamera>(o, "LongEffectCam");
		p.LongEffectCam = Cam(p.mEffectCameraLong, 8);
		p.mDustCamera = Add<DustCamera>(o, "DustCam");
		p.DustCam = Cam(p.mDustCamera, 9);
		Flash2DCam flash = Add<Flash2DCam>(o, "Flash2DCam");
		p.m2DFlashCamera = Cam(flash, 9.5f);

		p.mMainCamera.m_LightCam = p.mLightCamera;
		p.mMainCamera.BSCam = p.mBlindCamera;
		p.mMainCamera.LSCam = p.mLongCamera;
		p.mMainCamera.mFlash2DCam = flash;
		p.mMainCamera.RainCam = p.mRainWindowCam;

		p.RainTree = Go("RainTree", o).transform;
		p.RainDirTree = Go("RainDirTree", p.RainTree.gameObject).transform;
		p.RainRot = Go("RainRot", p.RainDirTree.gameObject).transform;
		return p;
	}

	//---- small builders shared with the views ----
	public static GameObject Go(string name, GameObject parent = null)
	{
		GameObject o = new GameObject(name);
		if (parent != null)
		{
			// With false, the child keeps a zero local position under the parent. The child also
			// takes the parent's layer.
			o.transform.SetParent(parent.transform, false);
			o.layer = parent.layer;
		}
		return o;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	public static Camera Cam(Component c, float depth)
	{
		Camera cam = c.gameObject.AddComponent<Camera>();
		cam.depth = depth;
		return cam;
	}

	public static Material Mat(string name)
	{
		// Each material is a new Standard-shader material. Its name is the only thing that tells
		// it apart.
		Material mat = new Material(Shader.Find("Standard"));
		mat.name = name;
		return mat;
	}

	public static Sprite Spr(string name)
	{
		// The sprite is a 4x4 blank texture with its pivot at the centre.
		Texture2D tex = new Texture2D(4, 4);
		Sprite s = Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	public static UILabel Label(GameObject parent, string name)
	{
		return Add<UILabel>(parent, name);
	}
}

public static partial class GameScene
{
	// Gives each named field of c a new child named after the field holding what the field's type asks for.
	public static T Wire<T>(T c, params string[] fields) where T : Component
	{
		// Field throws MissingFieldException for a name c does not have. Private fields can be
		// wired too.
		foreach (string f in fields)
		{
			System.Reflection.FieldInfo fi = Field(c, f);
			fi.SetValue(c, Make(fi.FieldType, f, c.gameObject));
		}
		return c;
	}

	// An array or List field of n new children (name0, name1, ...).
	public static T WireArray<T>(T c, string f, int n) where T : Component
	{
		System.Reflection.FieldInfo fi = Field(c, f);
		// Any field that is not an array is taken as a List<T>. It is then built from the array
		// through its IEnumerable constructor.
		bool list = !fi.FieldType.IsArray;
		System.Type et = list ? fi.FieldType.GetGenericArguments()[0] : fi.FieldType.GetElementType();
		System.Array a = System.Array.CreateInstance(et, n);
		for (int i = 0; i < n; i++)
		{
			// Children are named f0, f1 and so on. Unlike Wire, each element's own fields are then
			// filled.
			object v = Make(et, f + i, c.gameObject);
			a.SetValue(v, i);
			if (v is Component)
			{
				Fill((Component)v);
			}
		}
		fi.SetValue(c, list ? System.Activator.CreateInstance(fi.FieldType, a) : a);
		return c;
	}

	public static object Get(Component c, string f)
	{
		return Field(c, f).GetValue(c);
	}

	static System.Reflection.FieldInfo Field(Component c, string f)
	{
		System.Reflection.FieldInfo fi = c.GetType().GetField(f, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		if (fi == null)
		{
			throw new System.MissingFieldException(c.GetType().Name, f);
		}
		return fi;
	}

	static object Make(System.Type t, string name, GameObject parent)
	{
		if (t == typeof(GameObject)) { return Go(name, parent); }
		if (t == typeof(Transform)) { return Go(name, parent).transform; }
		// AddComponent cannot make an abstract type, so a plain Renderer field gets a MeshRenderer
		// and a Collider field gets a BoxCollider.
		if (t == typeof(Renderer)) { t = typeof(MeshRenderer); }
		if (t == typeof(Collider)) { t = typeof(BoxCollider); }
		if (typeof(Renderer).IsAssignableFrom(t))
		{
			Renderer r = (Renderer)Go(name, parent).AddComponent(t);
			// Every renderer gets its own material, named after the field.
			r.material = Mat(name);
			return r;
		}
		if (typeof(Component).IsAssignableFrom(t)) { return Go(name, parent).AddComponent(t); }
		if (t == typeof(Material)) { return Mat(name); }
		if (t == typeof(Sprite)) { return Spr(name); }
		if (t == typeof(Texture) || t == typeof(Texture2D)) { return new Texture2D(4, 4); }
		if (t == typeof(AudioClip)) { return Clip(name, 1f); }
		throw new System.ArgumentException("GameScene.Make: no builder for " + t.Name + " " + name);
	}

	public static AudioClip Clip(string name, float len)
	{
		// The clip is mono at 44100 samples per second, cut down to whole samples: len 0.5 gives
		// 22050 samples.
		return AudioClip.Create(name, (int)(44100 * len), 1, 44100, false);
	}
}

public static partial class GameScene
{
	// Fields set at run time, never filled in a view.
	static readonly string[] NoFillName = { "ChildTree" };
	// Types made at run time, never filled in a view.
	static readonly System.Type[] NoFill = { typeof(TrainOrg), typeof(TrainBody), typeof(cGameMgr), typeof(RenderTexture), typeof(AudioClip), typeof(Shader), typeof(Cubemap) };

	// Fills every null public Object field of c (and of the components it makes) with a child named after the
	// field, as the inspector wires a prefab; a field of an ancestor's type gets that ancestor.
	public static T Fill<T>(T c, params string[] skip) where T : Component
	{
		Fill(c, new System.Collections.Generic.List<Component>(), skip);
		return c;
	}

	static void Fill(Component c, System.Collections.Generic.List<Component> up, string[] skip)
	{
		up.Add(c);
		foreach (System.Reflection.FieldInfo fi in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
		{
			System.Type t = fi.FieldType;
			// Fields already set are kept, so values from Wire or from earlier assignments survive
			// the fill. A destroyed Object counts as unset.
			if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || fi.IsInitOnly || fi.IsNotSerialized || System.Array.IndexOf(skip, fi.Name) >= 0 || System.Array.IndexOf(NoFillName, fi.Name) >= 0
				|| System.Attribute.IsDefined(fi, typeof(HideInInspector)) || (fi.GetValue(c) as Object) != null)
			{
				continue;
			}
			bool no = false;
			foreach (System.Type n in NoFill)
			{
				// A listed type also excludes its subclasses.
				no |= n.IsAssignableFrom(t);
			}
			if (no)
			{
				continue;
			}
			// A field that can hold an ancestor gets that ancestor instead of a new child, so
			// back-references do not recurse. The list runs root first, so the outermost matching
			// ancestor wins.
			Component anc = up.Find(a => t.IsAssignableFrom(a.GetType()));
			if (anc != null)
			{
				fi.SetValue(c, anc);
				continue;
			}
			object v = Make(t, fi.Name, c.gameObject);
			fi.SetValue(c, v);
			if (v is VolLight)
			{
				((VolLight)v).BaseScale = Vector3.one;	// the prefab's scale at full power
			}
			// Recursion stops once eight components are on the path.
			if (v is Component && up.Count < 8)
			{
				Fill((Component)v, up, skip);
			}
		}
		// Removing c keeps siblings that are filled later from taking it as their ancestor.
		up.Remove(c);
	}
}
