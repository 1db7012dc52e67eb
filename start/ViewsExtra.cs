using UnityEngine;
using static GameScene;

// The staff roll (Prefab/ED) and the editor tools that sit in the scene (ReleaseMgr, a TrackEditer on each bogie).
public static partial class Views
{
	static void Extra()
	{
		// Prefab/ED: the credits tree, its camera and the logo (shown by the ending script)
		StaffRoll ed = Wire(View<StaffRoll>("ED"), "StaffTree", "mStaffrollCam", "mLogo");
		Label(ed.StaffTree, "StaffLabel").text = "STAFF";
		ed.mStaffrollCam.mCam = Cam(ed.mStaffrollCam, 12);
		ed.mLogo.Logo = Add<UI2DSprite>(ed.mLogo.gameObject, "Logo");
		Label(ed.mLogo.gameObject, "LogoLabel").text = "LOGO";
		ed.mLogo.gameObject.SetActive(false);
		Reg("Prefab/ED", ed);

		MenuSceneMgr menu = Resources.Load<GameObject>("Prefab/MenuScene").GetComponent<MenuSceneMgr>();
		// the museum camera rig and its target ride on MovePos, which runs along the train
		menu.mMusiumCamera.MusiumCamTree.SetParent(menu.mMusiumCamera.MovePos, false);
		menu.mMusiumCamera.MusiumCamTarget.SetParent(menu.mMusiumCamera.MovePos, false);
		// CreateMusium makes the orbit rig from Prefab/TrainCamPos
		Object.DestroyImmediate(menu.mMusiumCamera.mMusiumCamera.gameObject, true);
		menu.mMusiumCamera.mMusiumCamera = null;

		// the release tool works on <install>/Release_build
		ReleaseMgr rel = new GameObject("ReleaseMgr").AddComponent<ReleaseMgr>();
		rel.OutputPath = System.IO.Path.GetDirectoryName(Application.dataPath) + "/Release_build";

		// every bogie carries the track editor, pointed at its own TrainTrack
		GameObject track = Asset("Track");
		TrackEditer te = track.AddComponent<TrackEditer>();
		te.mTrack = track.GetComponent<TrainTrack>();
		te.StartPos = Go("StartPos", track);
		te.EndPos = Go("EndPos", track);
		te.EndPos.transform.localPosition = new Vector3(0, 0, 3);

		// the Deki model's tail lights are its flash objects (lit and dimmed by the light camera)
		DekiBody deki = Asset("Deki_Mdl").GetComponent<DekiBody>();
		deki.mFlashObject = new FlashObject[] { deki.FrontTail, deki.BackTail };
		deki.FrontTail.AngleXY = deki.BackTail.AngleXY = new Vector2(60, 60);
		deki.BackTail.transform.localRotation = Quaternion.Euler(0, 180, 0);
	}

	// A train view registered by Trains() (bundle mdl/<name>).
	static GameObject Asset(string name)
	{
		AssetBundle ab = AssetBundle.LoadFromFile(System.IO.Path.GetDirectoryName(Application.dataPath) + "/InGameData/mdl/" + name);
		GameObject go = ab.LoadAsset<GameObject>(name);
		ab.Unload(false);
		return go;
	}
}
