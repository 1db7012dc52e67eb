using UnityEngine;
using static GameScene;

// The prefabs a race loads: the HUD (TrainUI with its record window and rank), the win banner, the train camera, the script effects.
public static partial class Views
{
	public static void Race()
	{
		TrainUI ui = View<TrainUI>("TrainUI");
		GameObject o = ui.gameObject;
		ui.UpTree = Go("UpTree", o).transform;
		ui.BtmTree = Go("BtmTree", o).transform;
		ui.TimeTree = Go("TimeTree", ui.BtmTree.gameObject);
		ui.TimeTree.SetActive(false);
		ui.TimeLabel = Label(ui.TimeTree, "TimeLabel");
		ui.BestTimeLabel = Label(ui.TimeTree, "BestTimeLabel");
		ui.RollLabel = Label(ui.TimeTree, "RollLabel");
		ui.BestRollLabel = Label(ui.TimeTree, "BestRollLabel");
		ui.KQTree = Go("KQTree", o);
		ui.TurboLight = Go("TurboLight", ui.KQTree);
		ui.TurboLabel = Label(ui.KQTree, "TurboLabel");
		ui.DigitalMeter = Go("DigitalMeter", o);
		ui.DigitalSpeed = Label(ui.DigitalMeter, "DigitalSpeed");
		ui.AnarogMeter = Go("AnarogMeter", o);
		ui.MeterObject = Go("MeterObject", ui.AnarogMeter);
		ui.HurikoTree = Go("HurikoTree", o);
		ui.RecordUITree = Go("RecordUITree", o);
		ui.mRecordWnd = Fill(Add<RecordWnd>(ui.RecordUITree, "RecordWnd"));
		Fill(ui, "mTrainIconPrefab", "mTrainSound", "mLineWork");
		WireArray(ui, "Res_TrainIconImg", 10);
		WireArray(ui, "Res_NotchFrame", 4);
		WireArray(ui, "MaskonBordImg", 2);
		WireArray(ui.TimeGetPrefab, "Stars", 3);
		foreach (ParticleSystem ps in new ParticleSystem[] { ui.mRankUI.P0, ui.mRankUI.P1 })
		{
			ps.gameObject.AddComponent<ParticleSystemRenderer>().material = Mat(ps.name);
		}
		Reg("Prefab/TrainUI", ui);

		TrainIcon icon = Fill(View<TrainIcon>("TrainIcon"), "FrontMesh", "UpMesh", "BtmMesh");
		icon.FrontMesh = new Mesh();
		icon.UpMesh = new Mesh();
		icon.BtmMesh = new Mesh();
		Reg("Prefab/TrainIcon", icon);
		Reg("Prefab/TrainSound", WireArray(WireArray(Fill(View<TrainSound>("TrainSound"), "mTrainUI"), "mClipList", 8), "mBridghClipList", 8));
		Reg("Prefab/WinUI", Fill(View<WinUI>("WinUI")));
		Reg("Prefab/MusiumCam", Fill(View<MusiumCamera>("MusiumCam"), "mMusiumCamera"));
		// the free camera rig: CamRotY (yaw) > CamRotX (pitch) > CamPosZ (distance) > FreeCamPos
		TrainCamPos tc = Fill(View<TrainCamPos>("TrainCamPos"));
		tc.CamRotX.transform.SetParent(tc.CamRotY.transform, false);
		tc.CamPosZ.transform.SetParent(tc.CamRotX.transform, false);
		tc.FreeCamPos.SetParent(tc.CamPosZ.transform, false);
		Reg("Prefab/TrainCamPos", tc);
		// the script effects: the gas turbine (its rotor turns) and the effect in front of the script camera (PosTree moves, the renderer fades)
		Reg("Prefab/TarbineMdl", WireArray(View<TarbineMdl>("TarbineMdl"), "Rotor", 1));
		Reg("Prefab/CamFrontEffectTak", WireArray(Wire(View<CamFrontTakmis>("CamFrontEffectTak"), "PosTree"), "mRenderer", 1));

		// the train select's character panels (1P, 2P) in the menu scene
		TrainSelect ts = ((GameObject)Resources.Load("Prefab/MenuScene")).GetComponent<MenuSceneMgr>().mTrainSelect;
		WireArray(ts, "mCharaSelChara", 2);
	}
}
