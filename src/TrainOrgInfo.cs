using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table of one train (bundle "train", asset = train name): its cars and parts, and the
/// notch and running data it hands to NotchInfo.
/// </summary>
public class TrainOrgInfo : MonoBehaviour
{
	public Define.eOrg Org;
	public int OrgCnt;
	public string[] BodyList = new string[0];
	public string[] BodyMdlList = new string[0];
	public string[] PantaList = new string[0];
	public int[] BodyIndexList = new int[0];
	public int[] BodyMdlIndexList = new int[0];
	public int[] PantaIndexList = new int[0];
	public int[] TrackIndexList = new int[0];
	public int[] TrackMdlIndexList = new int[0];
	public NotchInfo pNotch_Info;
	public int Notch_Cnt;

	/// <summary>
	/// Reads the table: a tag line, then the data lines that belong to it (TAB-separated).
	/// </summary>
	public bool LoadTbl(string name)
	{
		// Org is set even when the table fails to load.
		Org = Define.SearchOrg(name);
		string text = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("train", name);
		if (text == null)
		{
			Debug.LogError(name + " TrainTbl Null!!");
			return false;
		}
		string[] line = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine(text);
		if (pNotch_Info == null)
		{
			pNotch_Info = gameObject.GetComponent<NotchInfo>();
		}
		if (pNotch_Info == null)
		{
			pNotch_Info = gameObject.AddComponent<NotchInfo>();
		}
		// The notch data is cleared first, so a reload does not mix in the old table.
		pNotch_Info.Clear();
		for (int i = 0; i < line.Length; i++)
		{
			string[] tag = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[i]);
			// Empty lines are skipped, and unknown tags fall through the switch unused.
			if (tag.Length == 0)
			{
				continue;
			}
			switch (tag[0])
			{
			case "ORG":
				// int.Parse throws on a missing or non-numeric value.
				OrgCnt = int.Parse(tag[1]);
				break;
			case "BODY":
				BodyList = Cut(tag);
				break;
			case "BODY_MDL":
				BodyMdlList = Cut(tag);
				break;
			case "PANTA":
				PantaList = Cut(tag);
				break;
			case "BODY_INDEX":
				BodyIndexList = CutInt(tag);
				break;
			case "BODY_MDL_INDEX":
				BodyMdlIndexList = CutInt(tag);
				break;
			case "PANTA_INDEX":
				PantaIndexList = CutInt(tag);
				break;
			case "TRACK_INDEX":
				TrackIndexList = CutInt(tag);
				break;
			case "TRACK_MDL_INDEX":
				TrackMdlIndexList = CutInt(tag);
				break;
			case "NOTCH":
				Notch_Cnt = int.Parse(tag[1]);
				pNotch_Info.Create(Notch_Cnt, i, line);
				i += 4;
				break;
			case "TLK":
				// Each of these tags consumes exactly one data line after it.
				pNotch_Info.ReadTlk(i, line);
				i++;
				break;
			case "CARB":
				pNotch_Info.ReadCarb(i, line);
				i++;
				break;
			case "OTHER":
				pNotch_Info.ReadOther(i, line);
				i++;
				break;
			case "HURIKO":
				pNotch_Info.ReadHuriko(i, line);
				i++;
				break;
			case "ONEWHEEL":
				pNotch_Info.ReadOneWheel(i, line);
				i++;
				break;
			case "RAIN":
				pNotch_Info.ReadRain(i, line);
				i++;
				break;
			}
		}
		return true;
	}

	static string[] Cut(string[] tag)
	{
		// Drops the tag name: "BODY a b" gives ["a","b"].
		List<string> list = new List<string>(tag);
		list.RemoveAt(0);
		return list.ToArray();
	}

	static int[] CutInt(string[] tag)
	{
		// A tag with no values gives an empty array.
		int[] ret = new int[tag.Length - 1];
		for (int i = 1; i < tag.Length; i++)
		{
			ret[i - 1] = int.Parse(tag[i]);
		}
		return ret;
	}

	public float Tlk(int notch)
	{
		// notch must be within the arrays NotchInfo filled from NOTCH.
		return pNotch_Info.tlk[notch];
	}

	public float GetAdd(int notch)
	{
		return pNotch_Info.add[notch];
	}

	public int Sound(int notch)
	{
		return pNotch_Info.sound[notch];
	}

	public float GetFullSpeed(int notch)
	{
		return pNotch_Info.GetFullSpeed(notch);
	}

	public float GetAddBest()
	{
		return pNotch_Info.Add_Best;
	}

	public float GetNoneTlk()
	{
		return pNotch_Info.None_Tlk;
	}

	public float GetUpHill()
	{
		return pNotch_Info.UpHill;
	}

	public float GetDownHill()
	{
		return pNotch_Info.DownHill;
	}
}
