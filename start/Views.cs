using UnityEngine;
using static GameScene;

// The prefabs and assets the code loads by path, each with the objects, components and values the code reads.
public static partial class Views
{
	public static void Register()
	{
		Boot();
		Stage();
		OP();
		Menu();
		Trains();
		Extra();
		Race();
	}

	static T View<T>(string path) where T : Component
	{
		// A view is a root object named after the last path segment, separate from the scene root.
		return new GameObject(Name(path)).AddComponent<T>();
	}

	static string Name(string path)
	{
		// A path with no '/' gives the whole string, since LastIndexOf returns -1.
		return path.Substring(path.LastIndexOf('/') + 1);
	}

	static void Reg(string path, Component c)
	{
		Resources.Register(path, c.gameObject);
	}

	// Made by Awake and _Awake.
	static void Boot()
	{
		Reg("Prefab/RailPosChecker", Wire(View<RailPosChecker>("RailPosChecker"), "Rot", "Pos", "Col", "TargetTransform", "TargetPos", "StartPos", "EndPos"));
		MsgWnd msg = Wire(View<MsgWnd>("MsgWnd"), "ViewTree", "WndTree");
		// WndTree must already exist from the Wire call above, because the label is placed under
		// it.
		msg.MsgLabel = Label(msg.WndTree, "MsgLabel");
		Reg("Prefab/MsgWnd", msg);
		Reg("Prefab/MsgWnd_Over", Wire(View<MsgWnd_Over>("MsgWnd_Over"), "OverSprite"));
		Reg("Prefab/Controll", View<Controll>("Controll"));
		cLineWorkParticle lw = View<cLineWorkParticle>("LineWorkParticle");
		lw.m_Cam = Cam(lw, 11);
		Reg("Prefab/LineWorkParticle", lw);
		Reg("Prefab/FVT_Mgr", Wire(View<FVT_Mgr>("FVT_Mgr"), "FVTTree"));
		FVT fvt = Wire(View<FVT>("FVT"), "ShakeTree");
		fvt.FaceTex = Add<UITexture>(fvt.ShakeTree.gameObject, "FaceTex");
		fvt.VoPlayer = fvt.gameObject.AddComponent<AudioSource>();
		Reg("Prefab/FVT", fvt);
		Reg("Prefab/BodyHitParticle", View<BodyHitEffect>("BodyHitParticle"));
		Reg("Prefab/BodyFireParticle", View<BodyFireParticleEntity>("BodyFireParticle"));
		Reg("Prefab/PantaSparkParticle", Wire(View<Panta>("PantaSparkParticle"), "Spark"));
		Reg("Prefab/LeftTrackFire", View<TrackFirePrefab>("LeftTrackFire"));
		Reg("Prefab/RightTrackFire", View<TrackFirePrefab>("RightTrackFire"));
		Reg("Prefab/TrainAura", View<TrainAura>("TrainAura"));
		Reg("Prefab/Particle/TrackBom", View<TrackBom>("TrackBom"));
		YNWnd pause = Wire(View<YNWnd>("PauseWnd"), "MsgLabel", "YesBtn", "NoBtn", "OtherBtn");
		// Each button is made by the Wire call above and gets its own BtnLabel child.
		foreach (UI_OverBtn b in new UI_OverBtn[] { pause.YesBtn, pause.NoBtn, pause.OtherBtn })
		{
			Wire(b, "BtnLabel");
		}
		Reg("Prefab/PauseWnd", pause);
		Resources.Register("Sky/FantasySky_Night1", Mat("FantasySky_Night1"));
		Resources.Register("Sky/Space_Nebula_Red", Mat("Space_Nebula_Red"));
	}

	// Stage, rail and checker managers.
	static void Stage()
	{
		// With a null parent the prefab's RailMgr is a root object, apart from the one in the
		// scene.
		Resources.Register("Prefab/RailMgr", RailMgr(null).gameObject);
		Reg("Prefab/StageTblMgr", View<StageTblMgr>("StageTblMgr"));
		Reg("Prefab/EventCheckerMgr", View<EventCheckerMgr>("EventCheckerMgr"));
		Reg("Prefab/StationChkMgr", View<StationCheckerMgr>("StationChkMgr"));
		StationName st = Wire(View<StationName>("StationName"), "ImageTree");
		st.NameLabel = Label(st.ImageTree.gameObject, "NameLabel");
		st.HuriganaLabel = Label(st.ImageTree.gameObject, "HuriganaLabel");
		Reg("Prefab/StationName", st);
		CPURoot cpu = View<CPURoot>("CPURoot");
		cpu.mTrainLength = Add<TrainLength>(cpu.gameObject, "TrainLength");
		cpu.mTrainLength.col = cpu.mTrainLength.gameObject.AddComponent<BoxCollider>();
		Reg("Prefab/CPURoot", cpu);
		Reg("Prefab/TQ_Yakei", Wire(View<YakeiDoom>("TQ_Yakei"), "City", "Mount"));
		Reg("Prefab/LengthChecker", View<LengthChecker>("LengthChecker"));
		Reg("Prefab/TrackSpring", View<TrackSpring>("TrackSpring"));
	}

	// RailMgr, AmbMgr and MdlMgr on one object (the scene's, or the prefab's when parent is null).
	public static RailMgr RailMgr(GameObject parent)
	{
		GameObject o = parent != null ? Go("RailMgr", parent) : new GameObject("RailMgr");
		RailMgr r = o.AddComponent<RailMgr>();
		o.AddComponent<AmbMgr>();
		o.AddComponent<MdlMgr>();
		r.BlockTree = Go("BlockTree", o).transform;
		return r;
	}

	// Prefab/OP: caution screen, then the title.
	static void OP()
	{
		Opening op = Wire(View<Opening>("OP"), "mCaution", "TitleTree");
		op.mOPFade.FadeSprite = Add<UI2DSprite>(op.gameObject, "OPFade");
		op.PressKeyLabel = Label(op.TitleTree, "PressKey");
		// The Wire call above made mCaution. It is filled further here.
		Caution c = Wire(op.mCaution, "ScaleTree", "LoadingBar", "Bom");
		c.CautionCall = c.gameObject.AddComponent<AudioSource>();
		c.CautionTitle = Label(c.ScaleTree, "CautionTitle");
		c.CautionMain = Label(c.ScaleTree, "CautionMain");
		c.CautionSub = Label(c.ScaleTree, "CautionSub");
		c.CautionSub2 = Label(c.ScaleTree, "CautionSub2");
		Reg("Prefab/OP", op);
	}
}
