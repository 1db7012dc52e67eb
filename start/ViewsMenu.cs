using UnityEngine;
using static GameScene;

// Prefab/MenuScene and the prefabs the menu and its train select load.
public static partial class Views
{
	/// <summary>
	/// Builds the menu scene view, wires its child arrays, then registers it and each prefab it
	/// loads under its resource path.
	/// </summary>
	static void Menu()
	{
		MenuSceneMgr m = View<MenuSceneMgr>("MenuScene");
		WireArray(m, "MdlTree", 1);
		// ErrMsgTree has to be set before the next line, which adds ErrMsgWnd under it.
		m.ErrMsgTree = Go("ErrMsgTree", m.gameObject);
		m.ErrMsgWnd = Fill(Add<YNWnd>(m.ErrMsgTree, "ErrMsgWnd"));
		Fill(m, "ModeSelIconPrefab", "mMsgWndOver");
		WireArray(m.mTrainSelect, "TrainPos", 2);
		WireArray(m.mTrainSelect, "CharaPos", 2);
		WireArray(m.mOptionWnd.TabBtn, "TabBtnList", 5);
		WireArray(m.mLED, "LEDLabel", 5);
		WireArray(m.mPlayMsg, "Sp", 7);
		WireArray(m.mPlayMsg, "TextList", 6);
		WireArray(m.mPlayMsg, "SelectTrainList", 2);
		WireArray(m.mPlayMsg, "SelectTrainBG", 2);
		Options(m);
		Reg("Prefab/MenuScene", m);

		foreach (int n in new int[] { 1, 2 })
		{
			// The loop value n names the prefab and is also the count passed to WireArray for
			// BookMesh.
			BookIcon b = Fill(View<BookIcon>("Book" + n));
			WireArray(b, "BookMesh", n);
			Reg("Prefab/Book" + n, b);
		}
		Reg("Prefab/ModeSel2DIcon", Fill(View<ModeSel2DIcon>("ModeSel2DIcon")));
		Reg("Prefab/IconBox", Fill(View<IconRot>("IconBox")));
		Reg("Prefab/IconUser", Fill(View<IconUser>("IconUser")));
		Reg("Prefab/SelectTrain", Fill(View<SelectTrain>("SelectTrain")));
		Reg("Prefab/SelectTrainMgr", Fill(View<SelectTrainMgr>("SelectTrainMgr")));
		Reg("prefab/SelEntity", Fill(View<SelWndEntity>("SelEntity")));
	}
}
