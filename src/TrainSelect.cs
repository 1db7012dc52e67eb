/*
 * Runs the train selection menu. CreateTrainSelect is started as a coroutine; it loads icon
 * textures, name and portrait sprites and a table of train entries. It then waits for
 * CreateTrainIcon, which lays out a grid of icons for the unlocked trains and builds two sets of
 * 3D models, one under TrainPos[0] and one under TrainPos[1], before Init runs. Input handlers
 * move up to four cursors stored in Cur/OldCur/BodyColor. Each move updates the icon marker, the
 * portrait, the sliding model and the name label, while Update animates the models only after
 * IsCreate is set. In battle mode each pad drives its own slot and can lock its choice in
 * BtlSelCur; Remove releases everything that was loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Input tree node: every direction, enter, return and button override first forwards to ChildTree
/// when one is set, and otherwise acts only while the mode is active.
/// </summary>
public class TrainSelect : UIInputTree
{
	public MenuSceneMgr mMenuMgr;
	/// <summary>
	/// Filled by CreateTrainIcon with one icon per unlocked train in table order, so within a row
	/// LineIndex rises with list position; every lookup scans it linearly by Index or by
	/// Line/LineIndex.
	/// </summary>
	public List<IconRot> IconList = new List<IconRot>();
	public GameObject TrainIconTree;
	public GameObject TrainIconPrefab;
	/// <summary>
	/// Built by LoadTrainList with one entry per table row and indexed by train number ("box")
	/// throughout; CreateTrainSelect reads it up to Define.eOrg.MAX, so the table needs at least
	/// that many rows.
	/// </summary>
	public TrainIconList[] mTrainIconList;
	/// <summary>
	/// Four cursor markers created in CreateTrainIcon; element i belongs to selection slot i (1P,
	/// CPU/2P, NPC1, NPC2).
	/// </summary>
	public List<IconUser> IconUserList = new List<IconUser>();
	public IconUser IconUserPrefab;

	// 1P
	public Texture2D PlayerTex;
	// CPU
	public Texture2D CPUTex;
	// 乗務員
	public Texture2D NPCTex;
	// 1P　勝ち
	public Texture2D P1Tex;
	// 2P　勝ち
	public Texture2D P2Tex;

	/// <summary>
	/// Holds two managers: [0] parented under TrainPos[0] and [1] under TrainPos[1]. Each holds one
	/// model per unlocked train. Slots 2 and 3 have no manager.
	/// </summary>
	public List<SelectTrainMgr> TrainSelectList = new List<SelectTrainMgr>();
	/// <summary>
	/// Portrait displays indexed by slot; Show only updates slots 0 and 1, while HideChara hides
	/// every entry.
	/// </summary>
	public CharaSelChara[] mCharaSelChara;
	/// <summary>
	/// Three-stage interpolators for the z position of TrainPos[0] and TrainPos[1]; Show1P/Hide1P
	/// (and the 2P versions) load and restart them, and Update applies them.
	/// </summary>
	public cListInter TrainPosZ_1P = new cListInter();
	public cListInter TrainPosZ_2P = new cListInter();
	/// <summary>
	/// Reused position vectors; only z is written, so Update also forces the x and y of
	/// TrainPos[0]/[1] to zero.
	/// </summary>
	Vector3 train_z1P = Vector3.zero;
	Vector3 train_z2P = Vector3.zero;
	/// <summary>
	/// Set only as the last step of CreateTrainIcon; until then Update returns at once.
	/// </summary>
	bool IsCreate = false;
	/// <summary>
	/// Icon textures paired with their train index, searched by SearchTex; destroyed in Remove.
	/// </summary>
	List<IndexTex> TexList = new List<IndexTex>();
	/// <summary>
	/// NameList, P1List and P2List run parallel to mTrainIconList by train index; P1List/P2List
	/// hold null where the table's image name is shorter than three characters, which keeps the
	/// indexes aligned.
	/// </summary>
	public List<Sprite> NameList = new List<Sprite>();
	List<Sprite> P1List = new List<Sprite>();
	List<Sprite> P2List = new List<Sprite>();

	/// <summary>
	/// Slot that input acts on; in battle mode every handler reassigns it to the pad index, and
	/// outside battle OnReturn steps it back toward 0.
	/// </summary>
	public int CurNow = 0;
	/// <summary>
	/// Train index under each slot's cursor, -1 when nothing is selected; length MaxSel, recreated
	/// by InitCur.
	/// </summary>
	public int[] Cur;
	/// <summary>
	/// Previous train index per slot. Show uses it to hide the old model, and MoveIconY uses it to
	/// step back to the icon it came from.
	/// </summary>
	public int[] OldCur;
	/// <summary>
	/// Battle-mode lock per pad: a value of 0 or more means the pad has confirmed a train, so its
	/// moves and buttons are swallowed until OnReturn resets it to -1.
	/// </summary>
	public int[] BtlSelCur;
	/// <summary>
	/// 0 or 1 per slot, toggled by button 2; when above 0, Show uses the alternate portrait set.
	/// </summary>
	public int[] IsRev;
	/// <summary>
	/// Body colour variant per slot; ChkBodyColorIndex wraps it into 0..ColorCnt-1, and
	/// SetTrainName shows it 1-based.
	/// </summary>
	public int[] BodyColor;

	// ストーリー表示している　必要な列車
	public List<Define.eOrg> StoryTrainList = new List<Define.eOrg>();
	/// <summary>
	/// Four selection slots: player, CPU/2P and two NPCs.
	/// </summary>
	const int MaxSel = 4;

	/// <summary>
	/// Flash objects gathered from every model's body data once both managers are built.
	/// </summary>
	public List<FlashObject> train_flash = new List<FlashObject>();
	private Color rs_orange = new Color(1.0f, 0.6f, 0f);

	/// <summary>
	/// TrainPos[0] and TrainPos[1] are the parents whose z Update animates; the two model managers
	/// are placed under them.
	/// </summary>
	public Transform[] CharaPos;
	public Transform[] TrainPos;

	[Button("Show1P", "1P車両"),]
	public int show_1P;

	[Button("Show2P", "2P車両"),]
	public int show_2P;

	/// <summary>
	/// Icon texture with index -1, shown on icons of trains that are unlocked but not yet usable.
	/// </summary>
	IndexTex hatena_tex;

	/// <summary>
	/// Extra portrait pieces loaded in CreateTrainSelect and passed to the multi-part portrait
	/// setups in Show; all are destroyed in Remove.
	/// </summary>
	public Sprite KogaMain;
	public Sprite KogaEye;
	public Sprite Miki2P;
	public Sprite Saiga;
	public Sprite Okakin;

	public Sprite TukaB;
	public Sprite TukaC;

	public Sprite TukaD;
	public Sprite TukaE;
	public Sprite TukaF;
	public Sprite Ani;
	public Sprite Imo;

	/// <summary>
	/// Icons per row: the unlocked count capped at 9, set in CreateTrainIcon.
	/// </summary>
	public int OneLineBoxCnt = 0;

	/// <summary>
	/// バトルモードか
	/// </summary>
	bool IsBtlMode()
	{
		// Mode 1 of the menu manager counts as battle; every other value is treated as normal
		// play.
		if (mMenuMgr.SelectedMode == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 対人戦に適したアイコン構成にする
	/// </summary>
	private void SetBattleIcon()
	{
		// Only the marker textures change; slot 0 keeps yellow and slot 1 cyan in both
		// configurations. IconUserList must already hold at least two markers.
		SetIconUser(IconUserList[0], P1Tex, Color.yellow);
		SetIconUser(IconUserList[1], P2Tex, Color.cyan);
	}

	/// <summary>
	/// 通常構成に戻す
	/// </summary>
	private void SetNormIcon()
	{
		SetIconUser(IconUserList[0], PlayerTex, Color.yellow);
		SetIconUser(IconUserList[1], CPUTex, Color.cyan);
	}

	/// <summary>
	/// キャラを非表示
	/// </summary>
	public void HideChara()
	{
		for (int i = 0; i < mCharaSelChara.Length; i++)
		{
			mCharaSelChara[i].Hide();
		}
	}

	/// <summary>
	/// 列車を非表示
	/// </summary>
	public void HideTrainMdl()
	{
		for (int i = 0; i < TrainSelectList.Count; i++)
		{
			TrainSelectList[i].Hide();
		}
	}

	/// <summary>
	/// 全サボの位置を初期化
	/// </summary>
	public void InitCur()
	{
		// Clearing the story list also disables the story exception in OnEnter until
		// SetCurPos(list) sets a new one.
		StoryTrainList = null;
		for (int i = 0; i < IconUserList.Count; i++)
		{
			IconUserList[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < IconList.Count; i++)
		{
			IconList[i].InitFlg();
		}
		CurNow = 0;
		if (Cur != null) Cur = null;
		if (OldCur != null) OldCur = null;
		if (BtlSelCur != null) BtlSelCur = null;
		if (IsRev != null) IsRev = null;
		if (BodyColor != null) BodyColor = null;
		// New arrays replace the old ones on every call, so any outside reference to the previous
		// arrays no longer reflects the cursors.
		Cur = new int[MaxSel];
		OldCur = new int[MaxSel];
		BtlSelCur = new int[MaxSel];
		IsRev = new int[MaxSel];
		BodyColor = new int[MaxSel];
		for (int i = 0; i < MaxSel; i++)
		{
			// -1 marks an empty slot; SetTrainName and Show skip or guard on negative values.
			Cur[i] = -1;
			OldCur[i] = -1;
			BtlSelCur[i] = -1;
			IsRev[i] = 0;
			BodyColor[i] = 0;
		}
	}

	/// <summary>
	/// マーカーの位置に選択アイコンを置く
	/// </summary>
	public void SetCurPos()
	{
		// The order matters: icon states are cleared first, then cursors and markers are reset,
		// and portraits are hidden before slot 0 is shown.
		DisableIcon();
		InitCur();
		HideChara();

		IconRot icon;
		// Train 0 is the default 1P pick; if its icon does not exist, SearchTrainIcon logs an
		// error and Cur[0] stays -1.
		icon = SearchTrainIcon(0);
		if (icon != null)
		{
			Cur[0] = icon.Index;
			Show1P(icon, Cur[0]);
		}
	}

	/// <summary>
	/// マーカーの位置に選択アイコンを置く
	/// </summary>
	public void SetBattleCurPos()
	{
		DisableIcon();
		InitCur();
		HideChara();

		IconRot icon;

		icon = SearchTrainIcon(0);
		if (icon != null)
		{
			Cur[0] = icon.Index;
			Show1P(icon, Cur[0]);
		}

		// Slot 1 starts on the DRC icon; slot 0 is set as in SetCurPos.
		icon = SearchTrainIcon((int)Define.eOrg.DRC);
		if (icon != null)
		{
			Cur[1] = icon.Index;
			Show2P(icon, Cur[1]);
		}
	}

	/// <summary>
	/// マーカー＆列車を選択しておく ストーリー用
	/// </summary>
	/// <param name="p">1:プレイヤー目線 2:敵目線 3:味方目線 4:保険</param>
	public void SetCurPos(List<Define.eOrg> p,bool is_show=true)
	{
		// With is_show false, the markers, icon states and models are left alone and only the Cur
		// values are preset.
		if (is_show)
		{
			for (int i = 0; i < IconUserList.Count; i++)
			{
				IconUserList[i].gameObject.SetActive(false);
			}
			DisableIcon();
		}
		InitCur();
		HideChara();
		// The list reference is kept so OnEnter can allow trains in it for slots above 0 even if
		// they are not usable yet.
		StoryTrainList = p;

		IconRot icon;
		// p[0] is read unconditionally, so the list must have at least one entry; entries beyond
		// the fourth are ignored.
		icon = SearchTrainIcon((int)p[0]);
		if (icon != null)
		{
			Cur[0] = icon.Index;
			if (is_show) Show1P(icon, Cur[0]);
		}
		if(p.Count > 1)
		{
			icon = SearchTrainIcon((int)p[1]);
			if (icon != null)
			{
				Cur[1] = icon.Index;
				if (is_show) Show2P(icon, Cur[1]);
			}
		}
		if (p.Count > 2)
		{
			icon = SearchTrainIcon((int)p[2]);
			if (icon != null)
			{
				Cur[2] = icon.Index;
				if (is_show) Show3P(icon, Cur[2]);
			}
		}
		if (p.Count > 3)
		{
			icon = SearchTrainIcon((int)p[3]);
			if (icon != null)
			{
				Cur[3] = icon.Index;
				if (is_show) Show4P(icon, Cur[3]);
			}
		}
	}

	void SetTrainName(int index)
	{
		// Builds the label: a colour-tagged role prefix, then the message-table text at 500 plus
		// the train index, then " Color:" and the 1-based colour. For example, Cur[0]=3 and
		// BodyColor[0]=0 give the PLAYER prefix, message 503 and " Color:1".
		if (index < 0 || index >= Cur.Length) return;
		if (Cur[index] >= 0)
		{
			string str = "";
			switch (index)
			{
			case 0:
				str = "[FFFF00]PLAYER:[-]";
				break;
			case 1:
				str = "[00FFFF]CPU:[-]";
				break;
			case 2:
				str = "[004CFF]NPC1:[-]";
				break;
			case 3:
				str = "[FF0000]NPC2:[-]";
				break;
			}
			// For NPC slots the colour is wrapped first; ChkBodyColorIndex works on
			// BodyColor[CurNow], not on BodyColor[index].
			if (index > 1) ChkBodyColorIndex();
			str += SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString((int)MsgWnd.eMsg.MusicText, 500 + Cur[index]) + " Color:" + (BodyColor[index] + 1);
			mMenuMgr.mPlayMsg.SetSelectTrain(index, str);
		}
	}

	/// <summary>
	/// 指定したサボを探す
	/// </summary>
	/// <param name="index">0～</param>
	public IconRot SearchTrainIcon(int index)
	{
		// A negative index such as an unset cursor returns null without logging; an index with no
		// icon, such as a locked train, logs an error.
		if (index < 0)
		{
			return null;
		}
		for (int i = 0; i < IconList.Count; i++)
		{
			if (IconList[i].Index == index)
			{
				return IconList[i];
			}
		}
		Debug.LogError("NoIconIndex!!");
		return null;
	}

	/// <summary>
	/// 横方向
	/// </summary>
	public IconRot SearchIconX(int now_line, int now_line_index, int dir)
	{
		IconRot icon = null;
		//等級が上がる方向（右方向）
		if (dir > 0)
		{
			// Moving right returns the first icon in the row with a larger LineIndex. This relies
			// on IconList order matching LineIndex. If none is larger, it wraps to the row's first
			// icon: in a row of LineIndex 0..4, a move from 4 returns 0.
			for (int i = 0; i < IconList.Count; i++)
			{
				if (IconList[i].Line == now_line)
				{
					if (icon == null) icon = IconList[i];
					if (IconList[i].LineIndex > now_line_index) return IconList[i];
				}
			}
			return icon;
		}
		else if (dir < 0)
		{
			// Moving left from LineIndex 0 wraps to the row's highest LineIndex through
			// SearchIcon(line, -1); otherwise it looks for exactly LineIndex-1.
			if (now_line_index <= 0)
			{
				return SearchIcon(now_line, -1);
			}

			//等級が下がる方向（左方向）
			for (int i = 0; i < IconList.Count; i++)
			{
				if (IconList[i].Line == now_line && IconList[i].LineIndex == now_line_index - 1)
				{
					return IconList[i];
				}
			}
		}
		// Reached with dir 0, or when the left neighbour is missing; both return null.
		return icon;
	}

	/// <summary>
	/// 縦方向
	/// </summary>
	public IconRot SearchIconY(IconRot now_icon, int dir)
	{
		// Targets the adjacent row and picks its icon nearest in world space. There is no wrap: a
		// row with no icons returns null, so moving past the top or bottom row does nothing.
		int line = now_icon.Line + dir;
		List<IconRot> list = new List<IconRot>();
		for (int i = 0; i < IconList.Count; i++)
		{
			if (IconList[i].Line == line)
			{
				list.Add(IconList[i]);
			}
		}
		if (list.Count <= 0) return null;
		IconRot icon = null;
		// The starting 9999 is always replaced by the first candidate's distance, so the nearest
		// icon wins even when it is farther than that.
		float dist = 9999.0f;
		for (int i = 0; i < list.Count; i++)
		{
			if (icon == null)
			{
				icon = list[i];
				dist = Vector3.Distance(now_icon.transform.position, list[i].transform.position);
			}
			else
			{
				float work_dist = Vector3.Distance(now_icon.transform.position, list[i].transform.position);
				if (work_dist < dist)
				{
					dist = work_dist;
					icon = list[i];
				}
			}
		}
		return icon;
	}

	public IconRot SearchIcon(int line, int line_index)
	{
		IconRot icon = null;
		// A negative line_index asks for the last icon of the row, the one with the highest
		// LineIndex; null if the row is empty.
		if (line_index < 0)
		{
			for (int i = 0; i < IconList.Count; i++)
			{
				if (IconList[i].Line == line)
				{
					if (icon == null)
					{
						icon = IconList[i];
					}
					else if (IconList[i].LineIndex > icon.LineIndex)
                    {
						icon = IconList[i];
					}
				}
			}
			return icon;
		}

		for (int i = 0; i < IconList.Count; i++)
		{
			if (IconList[i].Line == line && IconList[i].LineIndex == line_index)
			{
				return IconList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Each interpolator gets three stages, matching the Set calls on stages 0–2 in
		// Show1P/Hide1P and the 2P versions.
		TrainPosZ_1P.Create(3);
		TrainPosZ_2P.Create(3);
		DeActiveMode();
		InitCur();
		for (int i = 0; i < IconList.Count; i++)
		{
			// Icons are hidden immediately here; Show later brings them back through IconRot.Show.
			IconList[i].HideNow();
		}
	}

	/// <summary>
	/// 削除
	/// </summary>
	public override void Remove()
	{
		// Destroys the textures and sprites loaded in CreateTrainSelect and removes the four asset
		// bundles it added.
		base.Remove();
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(TexList);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(NameList);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(P1List);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(P2List);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(KogaMain);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(KogaEye);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(Miki2P);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(Saiga);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(Okakin);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(Ani);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(Imo);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(TukaB);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(TukaC);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(TukaD);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(TukaE);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(TukaF);
		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("select_icon");
		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("chara_img");
		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("chara_img2");
		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("chara_name");
	}

	/// <summary>
	/// 列車1Pの表示開始
	/// </summary>
	/// <param name="train_index">編成の番号</param>
	public void Show1P(int train_index)
	{
		// Loads a three-stage z path for the 1P model. Train206, Arban20000, D3000, Takumi and T10
		// each get their own values, and every other train takes the values in the else branch.
		if (train_index == (int)Define.eOrg.Train206)
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, -14.0f, 16.0f, 1.0f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, 16.0f, 16.0f, 1.0f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, 16.0f, 16.0f, 1.0f);
		}
		else if (train_index == (int)Define.eOrg.Arban20000)
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, -14.0f, 8.0f, 1.0f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, 8.0f, 8.0f, 1.5f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, 8.0f, 5.0f, 3.0f);
		}
		else if (train_index == (int)Define.eOrg.D3000)
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, -14.0f, 5.0f, 1.0f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, 5.0f, 5.0f, 1.0f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, 5.0f, 5.0f, 1.0f);
		}
		else if (train_index == (int)Define.eOrg.Takumi)
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, 0.0f, 19.75f, 1.0f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
		}
		else if (train_index == (int)Define.eOrg.T10)
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, 0.0f, 19.75f, 1.0f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
		}
		else
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, -14.0f, 8.0f, 1.0f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, 8.0f, 8.0f, 1.0f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, 8.0f, 8.0f, 1.0f);
		}
		// ReStart begins the path from stage 0; Update then moves TrainPos[0] each frame until
		// IsEnd reports true.
		TrainPosZ_1P.ReStart();
		Show(0);
	}
	/// <summary>
	/// 列車2Pの表示開始
	/// </summary>
	/// <param name="train_index">編成の番号</param>
	public void Show2P(int train_index)
	{
		// Same per-train path as Show1P, applied to TrainPosZ_2P and slot 1.
		if (train_index == (int)Define.eOrg.Train206)
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, -14.0f, 16.0f, 1.0f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, 16.0f, 16.0f, 1.0f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, 16.0f, 16.0f, 1.0f);
		}
		else if (train_index == (int)Define.eOrg.Arban20000)
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, -14.0f, 8.0f, 1.0f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, 8.0f, 8.0f, 1.5f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, 8.0f, 5.0f, 3.0f);
		}
		else if (train_index == (int)Define.eOrg.D3000)
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, -14.0f, 5.0f, 1.0f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, 5.0f, 5.0f, 1.0f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, 5.0f, 5.0f, 1.0f);
		}
		else if (train_index == (int)Define.eOrg.Takumi)
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, 0.0f, 19.75f, 1.0f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
		}
		else if (train_index == (int)Define.eOrg.T10)
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, 0.0f, 19.75f, 1.0f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, 19.75f, 19.75f, 1.0f);
		}
		else
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, -14.0f, 8.0f, 1.0f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, 8.0f, 8.0f, 1.0f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, 8.0f, 8.0f, 1.0f);
		}
		TrainPosZ_2P.ReStart();
		Show(1);
	}

	/// <summary>
	/// 指定プレイヤーの列車を表示
	/// </summary>
	void Show(int index)
	{
		// OldCur must already hold the previous train so its model can be hidden before the new
		// one is shown.
		int now_train_index = Cur[index];
		int old_train_index = OldCur[index];

		//3P 4Pは表示しない 
		if (index < 2)
		{
			// With IsRev set, Kogasen, Arban20000, Tsukuba and Oreimo use their multi-part setups,
			// and other trains use the P2List sprite. All lists are indexed by train number.
			if (IsRev[index] > 0)
			{
				if (now_train_index == (int)Define.eOrg.Kogasen)
				{
					mCharaSelChara[index].SetKoga(KogaMain, KogaEye,NameList[now_train_index]);
				}else if(now_train_index == (int)Define.eOrg.Arban20000)
				{
					mCharaSelChara[index].SetMiki(Miki2P, Saiga, Okakin,NameList[now_train_index]);
				}
				else if (now_train_index == (int)Define.eOrg.Tsukuba)
				{
					mCharaSelChara[index].SetTuka(P1List[now_train_index],TukaB, TukaC, TukaD, TukaE, TukaF, NameList[now_train_index]);
				}
				else if (now_train_index == (int)Define.eOrg.Oreimo)
				{
					mCharaSelChara[index].SetOreimo(P1List[now_train_index],Ani, Imo, NameList[now_train_index]);
				}
				else
				{
					mCharaSelChara[index].SetSprite(P2List[now_train_index], NameList[now_train_index]);
				}
			}
			else
			{
				// P1List may hold null for trains whose table name was too short; SetSprite then
				// receives null.
				mCharaSelChara[index].SetSprite(P1List[now_train_index], NameList[now_train_index]);
			}
			mCharaSelChara[index].Takumisan(now_train_index == (int)Define.eOrg.Takumi);
			// The previous model is deactivated and told SelectEnd before the new one is
			// activated, so only one model per slot shows at a time.
			if (old_train_index >= 0)
			{
				SelectTrain mdl = TrainSelectList[index].Search(old_train_index);
				if (mdl != null)
				{
					mdl.gameObject.SetActive(false);
					mdl.SelectEnd();
				}
			}
			if (now_train_index >= 0)
			{
				SelectTrain mdl = TrainSelectList[index].Search(now_train_index);
				if (mdl != null)
				{
					mdl.gameObject.SetActive(true);
					mdl.Select();
				}
			}
		}
	}

	/// <summary>
	/// 列車1P非表示
	/// </summary>
	public void Hide1P(int train_index)
	{
		// D3000 and D2000 slide back to -17, all others to -14. Stages 1 and 2 hold that value,
		// and stage 0 uses the shorter Set overload.
		if (train_index == (int)Define.eOrg.D3000 || train_index == (int)Define.eOrg.D2000)
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, -17.0f, 0.5f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, -17.0f, -17.0f, 0.0f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, -17.0f, -17.0f, 0.0f);
		}
		else
		{
			TrainPosZ_1P.Set(0, cInter.eInter.eAddSub, -14.0f, 0.5f);
			TrainPosZ_1P.Set(1, cInter.eInter.eAddSub, -14.0f, -14.0f, 0.0f);
			TrainPosZ_1P.Set(2, cInter.eInter.eAddSub, -14.0f, -14.0f, 0.0f);
		}
		TrainPosZ_1P.ReStart();
		Hide(0);
	}

	/// <summary>
	/// 列車2P非表示
	/// </summary>
	public void Hide2P(int train_index)
	{

		if (train_index == (int)Define.eOrg.D3000 || train_index == (int)Define.eOrg.D2000)
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, -17.0f, 0.5f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, -17.0f, -17.0f, 0.0f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, -17.0f, -17.0f, 0.0f);
		}
		else
		{
			TrainPosZ_2P.Set(0, cInter.eInter.eAddSub, -14.0f, 0.5f);
			TrainPosZ_2P.Set(1, cInter.eInter.eAddSub, -14.0f, -14.0f, 0.0f);
			TrainPosZ_2P.Set(2, cInter.eInter.eAddSub, -14.0f, -14.0f, 0.0f);
		}
		TrainPosZ_2P.ReStart();
		Hide(1);
	}

	/// <summary>
	/// 指定プレイヤーの列車を非表示
	/// </summary>
	void Hide(int index)
	{
		mCharaSelChara[index].Hide();
	}

	/// <summary>
	/// Searches P1List first and then P2List by sprite name, skips null placeholders and returns
	/// the first match, or null.
	/// </summary>
	Sprite SearchCharaTex(string sp_name)
	{
		for (int i = 0; i < P1List.Count; i++)
		{
			if (P1List[i] == null) continue;
			if (P1List[i].name.CompareTo(sp_name) == 0) return P1List[i];
		}
		for (int i = 0; i < P2List.Count; i++)
		{
			if (P2List[i] == null) continue;
			if (P2List[i].name.CompareTo(sp_name) == 0) return P2List[i];
		}
		return null;
	}

	/// <summary>
	/// 列車セレクトを用意する
	/// </summary>
	public IEnumerator CreateTrainSelect()
	{
		// Bundles are opened first, then LoadTrainList fills mTrainIconList, because the loops
		// below index it.
		var select_icon = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("select_icon");
		var chara_img = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("chara_img");
		var chara_img2 = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("chara_img2");
		chara_img.GetAllAssetNames();
		var chara_name = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("chara_name");
		LoadTrainList();
		hatena_tex = new IndexTex(-1,SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadTex(select_icon, "ICON_HATENA", FilterMode.Bilinear));
		// One texture, name sprite and portrait pair is loaded for each Define.eOrg value, in
		// order, so list position equals train number.
		for (int i = 0; i < (int)Define.eOrg.MAX; i++)
		{
			TexList.Add(new IndexTex(i, SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadTex(select_icon, mTrainIconList[i].icon, FilterMode.Bilinear)));
			NameList.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite(mTrainIconList[i].chara_name, FilterMode.Bilinear));
			if (mTrainIconList[i].image1P_name.Length < 3)
			{
				//挨拶等を使ってるキャラはいないので補正しない
				P1List.Add(null);
			}
			else
			{
				P1List.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite(mTrainIconList[i].image1P_name, FilterMode.Bilinear));
			}

			if (mTrainIconList[i].image2P_name.Length < 3)
			{
				//挨拶等を使ってるキャラはいないので補正しない
				P2List.Add(null);
			}
			else
			{
				P2List.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite(mTrainIconList[i].image2P_name, FilterMode.Bilinear));
			}
		}

		KogaMain = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "kai2p", FilterMode.Bilinear, Define.PIVOT_CENTER);
		KogaEye = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "kai2p_b", FilterMode.Bilinear, Define.PIVOT_CENTER);
		Miki2P= SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "miki2p", FilterMode.Bilinear, Define.PIVOT_CENTER);
		Saiga= SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "miki2p_a", FilterMode.Bilinear, Define.PIVOT_CENTER);
		Okakin = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "miki2p_b", FilterMode.Bilinear, Define.PIVOT_CENTER);

		Ani= SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img, "wataru_d3_2p_w", FilterMode.Bilinear, Define.PIVOT_CENTER);
		Imo = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img, "wataru_d3_2p_k", FilterMode.Bilinear, Define.PIVOT_CENTER);
		TukaB = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "tuka_b", FilterMode.Bilinear, Define.PIVOT_BTM);
		TukaC = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "tuka_c", FilterMode.Bilinear, Define.PIVOT_BTM);
		TukaD = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "tuka_d", FilterMode.Bilinear, Define.PIVOT_BTM);
		TukaE= SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "tuka_e", FilterMode.Bilinear, Define.PIVOT_BTM);
		TukaF = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(chara_img2, "tuka_f", FilterMode.Bilinear, Define.PIVOT_BTM);

		// Unload(false) drops the bundle data but keeps the textures and sprites already loaded
		// from it; Remove still removes the bundles through MaterialMgr.
		chara_img.Unload(false);
		chara_img2.Unload(false);
		chara_name.Unload(false);
		select_icon.Unload(false);
		// Init runs only after the icons and models exist, because it hides icons that
		// CreateTrainIcon creates.
		yield return StartCoroutine(CreateTrainIcon());
		Init();
	}

	/// <summary>
	/// 1Pが選んだ列車を表示
	/// </summary>
	public void Show1P(IconRot icon, int no)
	{
		// Clears slot 0's mark from every icon, marks the chosen icon, and starts the model path
		// and portrait for the train.
		DisableIcon(0);
		icon.Select(0);
		Show1P(no);

		IconUserList[0].OffsetY = icon.Line * 0.5f;
		// The marker is re-parented under the icon's ScaleTree, so it follows that icon.
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(icon.ScaleTree, IconUserList[0].transform);
		IconUserList[0].gameObject.SetActive(true);
		SetTrainName(0);
	}

	/// <summary>
	/// 2Pが選んだ列車を表示
	/// </summary>
	public void Show2P(IconRot icon, int no)
	{
		DisableIcon(1);
		icon.Select(1);
		Show2P(no);

		IconUserList[1].OffsetY = icon.Line * 0.5f;
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(icon.ScaleTree, IconUserList[1].transform);
		IconUserList[1].gameObject.SetActive(true);
		SetTrainName(1);
	}

	public void Show3P(IconRot icon, int no)
	{
		// NPC slots only move their marker and update the label; they have no model or portrait.
		DisableIcon(2);
		icon.Select(2);

		IconUserList[2].OffsetY = icon.Line * 0.5f;
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(icon.ScaleTree, IconUserList[2].transform);
		IconUserList[2].gameObject.SetActive(true);
		SetTrainName(2);
	}

	public void Show4P(IconRot icon, int no)
	{
		DisableIcon(3);
		icon.Select(3);

		IconUserList[3].OffsetY = icon.Line * 0.5f;
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(icon.ScaleTree, IconUserList[3].transform);
		IconUserList[3].gameObject.SetActive(true);
		SetTrainName(3);
	}

	/// <summary>
	/// 選択時のギミック解除
	/// </summary>
	void DisableIcon(int np)
	{
		// Only icons that report slot np as set are deselected for that slot; marks of other slots
		// stay.
		for (int i = 0; i < IconList.Count; i++)
		{
			if (IconList[i].IsChk(np))
			{
				IconList[i].Select(np, false);
			}
		}
	}

	void DisableIcon()
	{
		for (int i = 0; i < IconList.Count; i++)
		{
			// Clears the cursor state of every icon, for all slots at once.
			IconList[i].DisableCur();
		}
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Show()
	{
		// Battle mode counts two human players, uses the win-style marker textures and blocks UI
		// input for 0.2 s; otherwise there is one human and the player/CPU textures are used.
		if (IsBtlMode())
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SetHumanCnt(2);
			SetBattleIcon();
			SingletonMonoBehaviour<cGameMgr>.Instance.SetUIBlockTime(0.2f);
		}
		else
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SetHumanCnt(1);
			SetNormIcon();
		}

		StartMode();
		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Hide();
		for (int i = 0; i < IconList.Count; i++)
		{
			IconList[i].Show();
		}
	}

	/// <summary>
	/// 表示終わり
	/// </summary>
	public void Hide()
	{
		// Puts the human count back to 1 and shows the message window again.
		SingletonMonoBehaviour<cGameMgr>.Instance.SetHumanCnt(1);
		DeActiveMode();
		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Show();
		for (int i = 0; i < IconList.Count; i++)
		{
			IconList[i].Hide();
		}
	}

	public void LoadTrainList()
	{
		// Each table row holds columns 0–3 (model, icon, name sprite, 1P image), and column 4, the
		// 2P image, is optional.
		string select_list_file_name= SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("tbl", "select_list");
		List<string> spi = SingletonMonoBehaviour<cGameMgr>.Instance.GetTbl(select_list_file_name);
		mTrainIconList = new TrainIconList[spi.Count];

		for (int i = 0; i < spi.Count; i++)
		{
			string[] now_spi = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(spi[i]);
			mTrainIconList[i] = new TrainIconList();
			mTrainIconList[i].mdl_name = now_spi[0];
			mTrainIconList[i].icon= now_spi[1];
			mTrainIconList[i].chara_name = now_spi[2];
			mTrainIconList[i].image1P_name = now_spi[3];
			//2P画像指定がない場合は1P画像を流用
			if (now_spi.Length > 4)
			{
				mTrainIconList[i].image2P_name = now_spi[4];
			}
			else
			{
				mTrainIconList[i].image2P_name = mTrainIconList[i].image1P_name;
			}

		}
	}

	public new void Update()
	{
		// Nothing moves until the game manager is initialised and CreateTrainIcon has finished.
		if(!SingletonMonoBehaviour<cGameMgr>.Instance.IsInit || !IsCreate)
        {
			return;
        }


		//前進から後退に切り替わる時にパタパタする対策
		if (TrainPosZ_1P.IsEnd() == false)
		{
			// Advances the path by the manager's update step; once IsEnd is true, the position is
			// left where the path stopped.
			TrainPosZ_1P.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			train_z1P.z = TrainPosZ_1P.Get();
			TrainPos[0].localPosition = train_z1P;
		}
		if (TrainPosZ_2P.IsEnd() == false)
		{
			TrainPosZ_2P.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			train_z2P.z = TrainPosZ_2P.Get();
			TrainPos[1].localPosition = train_z2P;
		}
	}

	/// <summary>
	/// 列車アイコンを用意
	/// </summary>
	public IEnumerator CreateTrainIcon()
	{
		// Default save data is set before the unlocked count is read. A count of 0 logs an error
		// and stops here, so IsCreate stays false and Update never animates.
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.SetDefaultData();
		int cnt = SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.GetOpenTrainCnt();

		if (cnt <= 0)
		{
			Debug.LogError("CreateTrainIcon Err!!");
			yield break;
		}
		// Time of the last yield; the coroutine yields a frame whenever too much real time has
		// passed, spreading the work over several frames.
		float intercept_frame_sec = Time.realtimeSinceStartup;
		int max_line = 9;
		OneLineBoxCnt = cnt;
		if (OneLineBoxCnt > max_line) OneLineBoxCnt = max_line;
		float offset = 1.6f;
		float offset_z = 1.6f;

		// Centres a row of icons spaced 1.6 apart. With 9 per row, left_pos = -1.6*4 = -6.4,
		// giving x from -6.4 to 6.4. With 4 per row, -3.2 + 0.8 = -2.4, giving -2.4, -0.8, 0.8,
		// 2.4.
		float left_pos = -offset * (OneLineBoxCnt / 2);
		if (OneLineBoxCnt % 2 == 0)
		{
			left_pos += offset / 2.0f;
		}

		// The icon and model templates are cloned per train and destroyed at the end of this
		// coroutine.
		TrainIconPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/IconBox");
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, TrainIconPrefab.transform);

		SelectTrain ts = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/SelectTrain").GetComponent<SelectTrain>();
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, ts.transform);

		IconUserPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/IconUser").GetComponent<IconUser>();
		IconUserPrefab.gameObject.SetActive(false);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, IconUserPrefab.transform);
		// Four markers with z offsets 0.015 apart so overlapping markers on one icon do not sit at
		// the same depth.
		IconUser icon_0 = CreateIconUser(PlayerTex, Color.yellow, -0.015f);
		IconUser icon_1 = CreateIconUser(CPUTex, Color.cyan, 0.0f);
		IconUser icon_2 = CreateIconUser(NPCTex, new Color(0.0f, 0.3f, 1.0f), 0.015f);
		IconUser icon_3 = CreateIconUser(NPCTex, new Color(1.0f, 0.0f, 0.0f), 0.03f);

		IconUserList.Add(icon_0);
		IconUserList.Add(icon_1);
		IconUserList.Add(icon_2);
		IconUserList.Add(icon_3);

		//プレイヤー
		var tmgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/SelectTrainMgr").GetComponent<SelectTrainMgr>();
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainPos[0], tmgr.transform);
		TrainSelectList.Add(tmgr);
		//CPU
		SelectTrainMgr tmgr2P = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<SelectTrainMgr>(TrainSelectList[0]);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainPos[1], tmgr2P.transform);
		TrainSelectList.Add(tmgr2P);

		if (Time.realtimeSinceStartup - intercept_frame_sec >= 0.016f)
		{
			yield return null;
			intercept_frame_sec = Time.realtimeSinceStartup;
		}

		int index = 0;
		int line = 0;
		int line_index = 0;
		// The starting depth uses integer division: 12 unlocked trains give -(12/10)*0.5 = -0.5,
		// and each new row adds 1.6.
		float pos_z = (-(cnt / (max_line+1)) * 0.5f);
		for (int box = 0; box < mTrainIconList.Length; box++)
		{
			// Locked trains get no icon and no model; index counts only the icons placed.
			if (!SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenTrain(box))
			{
				continue;
			}

			IconRot now_icon = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate(TrainIconPrefab).GetComponent<IconRot>();
			Texture2D now_tex = null;
			Color now_col = Color.black;
			// Usable trains get their own texture and running-board colour; unlocked but unusable
			// ones get the index -1 texture tinted black.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(box))
			{
				now_tex = SearchTex(box);
				now_col = GetOverCol((Define.eOrg)box);
			}
			else
			{
				now_tex = hatena_tex.tex;
			}

			for (int i = 0; i < now_icon.Img.Length; i++)
			{
				now_icon.Img[i].material.SetColor(Define.Shader_Color, now_col);
				now_icon.Img[i].material.SetTexture(Define.Shader_MainTex, now_tex);
			}

			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainIconTree.transform, now_icon.transform);
			now_icon.transform.localPosition = new Vector3(left_pos + line_index * offset, 0.0f, pos_z);
			now_icon.Index = box;
			now_icon.Line = line;
			now_icon.LineIndex = line_index;
			now_icon.SetUp();
			IconList.Add(now_icon);
			index++;

			line_index++;
			// When a row fills, the next row starts. With 12 trains and 9 per row, 3 remain, so
			// left_pos becomes -1.6 and the last row sits at -1.6, 0 and 1.6.
			if (line_index >= OneLineBoxCnt)
			{
				line_index = 0;
				line++;
				pos_z += offset_z;
				if ((cnt - index) < OneLineBoxCnt)
				{
					int now_box_cnt = (cnt - index);
					//補正
					left_pos = -offset * (now_box_cnt / 2);
					if (now_box_cnt % 2 == 0)
					{
						left_pos += offset / 2.0f;
					}
				}
			}
			//編成を用意
			yield return StartCoroutine(AddTrain(tmgr.transform, ts, TrainSelectList[0], box));

			if (Time.realtimeSinceStartup - intercept_frame_sec > 0.05f)
			{
				yield return null;
				intercept_frame_sec = Time.realtimeSinceStartup;
			}
		}

		//CPUは別処理
		for (int box = 0; box < mTrainIconList.Length; box++)
		{
			if (!SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenTrain(box))
			{
				continue;
			}
			//編成を用意
			yield return StartCoroutine(AddTrain(tmgr2P.transform, ts, TrainSelectList[1], box));

			if (Time.realtimeSinceStartup - intercept_frame_sec > 0.05f)
			{
				yield return null;
				intercept_frame_sec = Time.realtimeSinceStartup;
			}
		}

		// Runs after both passes so the flash objects of every model in both managers are
		// included.
		for (int j = 0; j < TrainSelectList.Count; j++)
		{
			for (int i = 0; i < TrainSelectList[j].TrainList.Count; i++)
			{
				train_flash.AddRange(TrainSelectList[j].TrainList[i].Body.mTrainBodyData.mFlashObject);
			}
		}

		Destroy(TrainIconPrefab.gameObject);
		Destroy(ts.gameObject);
		yield return null;
		// Set after one more frame, which lets the template Destroy calls take effect first.
		IsCreate = true;
	}

	/// <summary>
	/// Returns null when no texture has that index.
	/// </summary>
	public Texture2D SearchTex(int index)
	{
		for (int i = 0; i < TexList.Count; i++)
		{
			if (TexList[i].index == index)
			{
				return TexList[i].tex;
			}
		}
		return null;
	}

	/// <summary>
	/// ランニングボードのオーバーレイ色
	/// </summary>
	public Color GetOverCol(Define.eOrg index)
	{
		// Listed trains get red, blue, green or orange; every other train falls to black, as do
		// unusable icons in CreateTrainIcon.
		switch (index)
		{
		case Define.eOrg.H2300:
		case Define.eOrg.JR223:
		case Define.eOrg.K800:
		case Define.eOrg.H7001:
		case Define.eOrg.K80:
			return Color.red;
		case Define.eOrg.K8000:
		case Define.eOrg.Arban21000R:
		case Define.eOrg.H8008:
		case Define.eOrg.KQ2199:
			return Color.blue;
		case Define.eOrg.H2800:
		case Define.eOrg.H9000:
		case Define.eOrg.KQ21XX:
		case Define.eOrg.JR2000:
		case Define.eOrg.Rapit:
			return Color.green;
		case Define.eOrg.Pano:
		case Define.eOrg.Mu2000:
		case Define.eOrg.T50000:
		case Define.eOrg.T200:
		case Define.eOrg.DRC:
			return rs_orange;
		default:
			return Color.black;
		}
	}

	/// <summary>
	/// 図柄入力装置から列車画像が更新された時に対応する
	/// </summary>
	public void UpdateUseChara()
	{
		int index;
		// For each icon whose train is now usable, it swaps in the real texture and moves the
		// models in both managers to the TrainMdl layer. AddTrain put unusable models on
		// BlindScene. Only the texture and the layer change here.
		int layer = LayerMask.NameToLayer("TrainMdl");

		for (int i = 0; i < IconList.Count; i++)
		{
			index = IconList[i].Index;
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenTrain(index))
			{
				Texture2D now_tex = null;
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(index))
				{
					now_tex = SearchTex(index);
					if (now_tex != null)
					{
						//アイコンの図柄を更新
						for (int j = 0; j < IconList[i].Img.Length; j++)
						{
							IconList[i].Img[j].material.SetTexture(Define.Shader_MainTex, now_tex);
						}
						//列車の図柄を更新
						for (int j = 0; j < TrainSelectList.Count; j++)
						{
							SelectTrain st = TrainSelectList[j].Search(index);
							if (st != null)
							{
								st.Body.ChangeLayer(layer);
							}
						}
					}				
				}
			}
		}
	}

	/// <summary>
	/// 乗員のアイコン作成
	/// </summary>
	IconUser CreateIconUser(Texture2D tex, Color col, float offset)
	{
		// Each marker is cloned from IconUserPrefab under TrainIconTree; the texture and colour
		// are set as both the main and the emission values.
		IconUser icon_0 = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<IconUser>(IconUserPrefab);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainIconTree.transform, icon_0.transform);
		icon_0.OffsetZ = offset;
		icon_0.mMesh.material.SetTexture(Define.Shader_MainTex, tex);
		icon_0.mMesh.material.SetTexture(Define.Shader_EmissionMap, tex);
		icon_0.mMesh.material.SetColor(Define.Shader_Color, col);
		icon_0.mMesh.material.SetColor(Define.Shader_EmissionColor, col);
		return icon_0;
	}

	/// <summary>
	/// 乗員のアイコン状態変更
	/// </summary>
	void SetIconUser(IconUser p, Texture2D tex, Color col)
	{
		// Re-textures an existing marker the same way CreateIconUser sets up a new one.
		p.mMesh.material.SetTexture(Define.Shader_MainTex, tex);
		p.mMesh.material.SetTexture(Define.Shader_EmissionMap, tex);
		p.mMesh.material.SetColor(Define.Shader_Color, col);
		p.mMesh.material.SetColor(Define.Shader_EmissionColor, col);
	}

	IEnumerator AddTrain(Transform tree, SelectTrain ts, SelectTrainMgr sel_mgr, int box)
	{
		// Clones the model template, names it after the table's model name and waits for the game
		// manager to build the model. It then stores it inactive in the manager, in creation
		// order.
		SelectTrain ts2 = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<SelectTrain>(ts);
		ts2.name = mTrainIconList[box].mdl_name;
		ts2.Index = box;
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(tree, ts2.transform);
		yield return StartCoroutine(SingletonMonoBehaviour<cGameMgr>.Instance.CreateMenuTrain(mTrainIconList[box].mdl_name, ts2));
		ts2.gameObject.SetActive(false);
		// Models of unusable trains are moved to the BlindScene layer; UpdateUseChara later moves
		// them to TrainMdl.
		if (!SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(box))
		{
			ts2.Body.ChangeLayer(LayerMask.NameToLayer("BlindScene"));
		}
		sel_mgr.TrainList.Add(ts2);
	}

	/// <summary>
	/// ←
	/// </summary>
	public override bool OnLeft(int pad_index = 0)
	{
		if (ChildTree != null)
		{
			return ChildTree.OnLeft(pad_index);
		}
		if (!IsActiveMode())
		{
			return false;
		}
		// In battle mode the pad's own slot moves, and a pad that has locked its choice consumes
		// the input without moving.
		if (IsBtlMode())
		{
			CurNow = pad_index;
			if (BtlSelCur[CurNow] >= 0) return true;
		}

		IconRot now_icon = SearchTrainIcon(Cur[CurNow]);
		if (now_icon == null)
		{
			Debug.LogError("Icon None!!");
			return false;
		}
		// Moving left wraps from the first icon of a row to its last.
		IconRot next_icon = SearchIconX(now_icon.Line, now_icon.LineIndex, -1);
		if (next_icon == null)
		{
			Debug.LogError("Icon None!!");
			return false;
		}
		Show(pad_index, now_icon, next_icon);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}

	/// <summary>
	/// →
	/// </summary>
	public override bool OnRight(int pad_index = 0)
	{
		if (ChildTree != null)
		{
			return ChildTree.OnRight(pad_index);
		}
		if (!IsActiveMode())
		{
			return false;
		}
		if (IsBtlMode())
		{
			CurNow = pad_index;
			if (BtlSelCur[CurNow] >= 0) return true;
		}

		IconRot now_icon = SearchTrainIcon(Cur[CurNow]);
		if (now_icon == null)
		{
			Debug.LogError("Icon None!!");
			return false;
		}
		// Moving right wraps from the last icon of a row to its first.
		IconRot next_icon = SearchIconX(now_icon.Line, now_icon.LineIndex, 1);
		if (next_icon == null)
		{
			Debug.LogError("Icon None!!");
			return false;
		}
		Show(pad_index, now_icon, next_icon);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}

	/// <summary>
	/// サボ切り替え表示
	/// </summary>
	void Show(int pad_index ,IconRot icon, IconRot next_icon)
	{
		if (!IsActiveMode()) return;
		// The old train is recorded before Cur changes, so Show can hide its model.
		OldCur[CurNow] = icon.Index;
		Cur[CurNow] = next_icon.Index;

		int old_body_color = BodyColor[CurNow];

		// Takes the colour index the new train's model already has. -1, returned when there is no
		// model or manager or the mode is inactive, keeps the previous slot colour.
		BodyColor[CurNow] = GetSelTrainColorIndex(CurNow);
		if (BodyColor[CurNow] < 0)
		{
			//指定なしだったら元の色に戻す
			BodyColor[CurNow] = old_body_color;
		}
		switch (CurNow)
		{
		case 0:
			Show1P(next_icon, Cur[CurNow]);
			break;
		case 1:
			Show2P(next_icon, Cur[CurNow]);
			break;
		case 2:
			Show3P(next_icon, Cur[CurNow]);
			break;
		case 3:
			Show4P(next_icon, Cur[CurNow]);
			break;
		}
		SetTrainName(CurNow);

	}

	/// <summary>
	/// 縦に移動
	/// </summary>
	void MoveIconY(int pad_index = 0,int dir=0)
	{
		if (!IsActiveMode()) return;
		if (IsBtlMode())
		{
			CurNow = pad_index;
			if (BtlSelCur[CurNow] >= 0) return;
		}

		IconRot now_icon = SearchTrainIcon(Cur[CurNow]);
		if (now_icon == null)
		{
			Debug.LogError("Icon None!!");
			return;
		}

		// If the previous icon is in the target row, the cursor returns to it. After moving up
		// from icon A to B, down goes back to A rather than to the icon nearest B.
		IconRot icon = SearchTrainIcon(OldCur[CurNow]);
		if(icon!=null && icon.Line == now_icon.Line + dir)
		{
			Show(pad_index, now_icon, icon);
			SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
			return;
		}

		//上下に移動させる
		IconRot next_icon = SearchIconY(now_icon, dir);
		if (next_icon == null)
		{
			return;
		}
		Show(pad_index, now_icon, next_icon);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
	}

	/// <summary>
	/// ↑
	/// </summary>
	public override bool OnUp(int pad_index = 0)
	{
		if (ChildTree != null)
		{
			return ChildTree.OnUp(pad_index);
		}
		if (!IsActiveMode())
		{
			return false;
		}
		// Up raises Line; rows with higher Line were placed at larger z in CreateTrainIcon.
		MoveIconY(pad_index, 1);
		return true;
	}

	/// <summary>
	/// ↓
	/// </summary>
	public override bool OnDown(int pad_index = 0)
	{
		if (ChildTree != null)
		{
			return ChildTree.OnDown(pad_index);
		}
		if (!IsActiveMode())
		{
			return false;
		}
		MoveIconY(pad_index,-1);
		return true;
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public override bool OnReturn(int pad_index = 0)
	{
		if (ChildTree != null)
		{
			return ChildTree.OnReturn(pad_index);
		}
		if (!IsActiveMode())
		{
			return false;
		}
		// In battle, a locked pad first unlocks itself. If the other pad is still locked, the menu
		// stays. Outside battle, return steps CurNow back one slot before the menu is left.
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayCanselSE();
		if (IsBtlMode())
		{
			//選択済みなら選択を解除
			if (BtlSelCur[pad_index] >= 0)
			{
				BtlSelCur[pad_index] = -1;
				return true;
			}
			if (BtlSelCur[0] >= 0 || BtlSelCur[1] >= 0)
			{
				return true;
			}
		}
		else if (CurNow > 0)
		{
			CurNow--;
			return true;
		}
		// Leaving the menu hides the icons, slides both models out, hides the music tree and
		// returns the menu manager to the previous mode.
		DeActiveMode();
		Hide();
		Hide1P(Cur[0]);
		Hide2P(Cur[1]);
		mMenuMgr.mPlayMsg.HideMusicTree();
		mMenuMgr.PrevMode(1);
		return true;
	}

	/// <summary>
	/// Enter
	/// </summary>
	public override bool OnEnter(int pad_index = 0)
	{
		if (ChildTree != null)
		{
			return ChildTree.OnEnter(pad_index);
		}
		if (!IsActiveMode())
		{
			return false;
		}
		if (IsBtlMode())
		{
			CurNow = pad_index;
		}
		// The icon may be null, for example when Cur is -1; every use of it below is guarded.
		int index = Cur[CurNow];
		IconRot icon = SearchTrainIcon(index);
		//このサボが使用可能か
		if (!SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(index))
		{
			//バトル
			if (IsBtlMode())
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.PlayAssertSE();
				if (icon != null)
				{
					icon.CanselScale();
				}
				return true;
			}
			else
			{
				//ストーリーで使う時は許可する
				if (CurNow > 0 && StoryTrainList != null && StoryTrainList.Count > CurNow && (int)StoryTrainList[CurNow] == index)
				{
					SelectTrain(pad_index, icon);
					return true;
				}
				else
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.PlayAssertSE();
					if (icon != null)
					{
						icon.CanselScale();
					}
					return true;
				}
			}
		}

		if (IsBtlMode())
		{
			// Locks this pad's choice, so its later moves and buttons are ignored until OnReturn.
			BtlSelCur[pad_index] = index;
		}
		SelectTrain(pad_index, icon);
		return true;
	}

	/// <summary>
	/// Plays the confirm sound, scales the icon and hands control to the menu manager's settings
	/// step.
	/// </summary>
	void SelectTrain(int pad_index = 0, IconRot icon=null)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
		if (icon != null)
		{
			icon.EnterScale();
		}
		//設定画面へ
		mMenuMgr.SelectTrain();
	}

	/// <summary>
	/// ボタン
	/// </summary>
	public override bool OnBtn(int pad_index, int btn_index)
	{
		if (ChildTree != null)
		{
			return ChildTree.OnBtn(pad_index, btn_index);
		}
		if (!IsActiveMode()) return false;
		if (IsBtlMode())
		{
			CurNow = pad_index;
			if (BtlSelCur[CurNow] >= 0) return true;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		// Button 2 toggles the alternate portrait; buttons 3 and 4 step the colour down or up with
		// wrap and refresh the label.
		if (btn_index == 2)
		{
			if (IsRev[CurNow] > 0)
			{
				IsRev[CurNow] = 0;
			}
			else
			{
				IsRev[CurNow] = 1;
			}
			Show(CurNow);
		}
		else if (btn_index == 3)
		{
			 InqBodyColor(-1);
			SetTrainName(CurNow);

		}
		else if (btn_index == 4)
		{
			InqBodyColor(1);
			SetTrainName(CurNow);

		}
		return true;
	}

	/// <summary>
	/// 選択されている編成の色指定を変更
	/// </summary>
	void InqBodyColor(int add_body_color)
	{
		if (!IsActiveMode()) return;
		// Wraps through ChkBodyColorIndex. With ColorCnt 3, 2+1 becomes 0 and 0-1 becomes 2.
		BodyColor[CurNow] += add_body_color;
		ChkBodyColorIndex();

		// Slots 2 and 3 have no model manager, so only the stored index changes for them.
		if (CurNow < TrainSelectList.Count)
		{

			SelectTrain ts = TrainSelectList[CurNow].Search(Cur[CurNow]);
			if (ts != null)
			{
				//列車モデルのインデックスとは限らないので
				ts.Body.mParentOrg.SetBodyColor(BodyColor[CurNow]);
			}
			else
			{
				//隠してるものは用意されてないのでインデックスが一致する
				//精算リザルトからゲームに戻っても大丈夫なように用意しておく
				if (Cur[CurNow] < TrainSelectList[CurNow].TrainList.Count)
				{
					TrainSelectList[CurNow].TrainList[Cur[CurNow]].Body.mParentOrg.SetBodyColor(BodyColor[CurNow]);
				}
			}
		}
	}

	/// <summary>
	/// 身体色設定が正しい範囲内にあるか
	/// </summary>
	void ChkBodyColorIndex()
	{
		if (!IsActiveMode()) return;
		BodyColor body_color = null;
		// The colour count always comes from manager 0's model of the current train, whichever
		// slot is active. With no colour data, the index is set to 0.
		SelectTrain ts = TrainSelectList[0].Search(Cur[CurNow]);
		if (ts != null)
		{
			body_color = ts.Body.mParentOrg.mBodyColor;
		}
		else
		{
			body_color = TrainSelectList[0].TrainList[Cur[CurNow]].Body.mParentOrg.mBodyColor;
		}

		if (body_color != null)
		{
			if (BodyColor[CurNow] >= body_color.ColorCnt) BodyColor[CurNow] = 0;
			if (BodyColor[CurNow] < 0) BodyColor[CurNow] = body_color.ColorCnt - 1;
		}
		else
		{
			BodyColor[CurNow] = 0;
		}
	}

	/// <summary>
	/// 現在の身体色指定状況を取得する
	/// </summary>
	/// <param name="body_index">編成指定 0から</param>
	public int GetSelTrainColorIndex(int body_index)
	{
		// Returns -1 when the mode is inactive, when the slot has no manager, or when neither
		// search finds a model; callers treat -1 as no colour set.
		if (!IsActiveMode()) return -1;
		if (body_index < TrainSelectList.Count)
		{
			SelectTrain ts = TrainSelectList[body_index].Search(Cur[body_index]);
			if (ts != null)
			{
				return ts.Body.mParentOrg.BodyColorIndex;
			}
			else
			{
				if (Cur[body_index] < TrainSelectList[body_index].TrainList.Count)
				{
					return TrainSelectList[body_index].TrainList[Cur[body_index]].Body.mParentOrg.BodyColorIndex;
				}
			}
		}
		return -1;
	}
}
