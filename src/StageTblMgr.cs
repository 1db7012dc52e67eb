using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads one stage file: TAB-separated lines, each led by a tag (rows of "//" or of 1 char are
/// skipped). AMBD rows belong to the AMB row above them.
/// </summary>
public class StageTblMgr : MonoBehaviour
{
	/// <summary>
	/// Shape of a rail model: its length, how many lines (bones) it has, and its turn in degrees.
	/// </summary>
	public class mdl_shape
	{
		public float length;
		public int lines;
		public float yaw;
		public float pitch;
	}

	public Define.eStory Story;
	public int Dir = 1;
	public rail_pos[] RailPos = new rail_pos[0];
	public StageResData[] FadeImageList;
	public StageResData[] ResList = new StageResData[0];
	public StationData[] StationDataList = new StationData[0];
	public event_data[] RainDataList = new event_data[0];
	public DosanLine[] DosanList = new DosanLine[0];
	public event_data[] EventDataList = new event_data[0];
	public cpu_data[] CpuDataList = new cpu_data[0];
	public List<mdl_list> MdlList = new List<mdl_list>();
	public List<mdl_shape> MdlShapeList = new List<mdl_shape>();
	public List<rail_list> RailList = new List<rail_list>();
	public List<amb_list> AmbList = new List<amb_list>();
	public List<TexInfoData> TexInfoList = new List<TexInfoData>();

	/// <summary>
	/// False for missing or bad text, or a stage without rails or start points.
	/// </summary>
	public bool Open(string text)
	{
		// Cleared first so data from an earlier stage never mixes with the new file.
		Remove();
		if (string.IsNullOrEmpty(text)) return false;

		var rail_pos = new List<rail_pos>();
		var fade = new List<StageResData>();
		var res = new List<StageResData>();
		var station = new List<StationData>();
		var rain = new List<event_data>();
		var dosan = new List<DosanLine>();
		var ev = new List<event_data>();
		var cpu = new List<cpu_data>();
		// Splitting on '\n' and trimming '\r' accepts both line endings.
		string[] lines = text.Split('\n');

		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length <= 1 || line.StartsWith("//")) continue;
			string[] c = line.Split('\t');
			// A missing column, bad number or unknown enum name throws. The catch clears
			// everything and fails the whole file, logging the 1-based line number.
			try
			{
				switch (c[0])
				{
				case "STORY":
					Story = (Define.eStory)Enum.Parse(typeof(Define.eStory), c[1]);
					break;
				case "DIR":
					// Only the sign is kept: negative gives -1; zero and positive give 1.
					Dir = I(c[1]) < 0 ? -1 : 1;
					break;
				case "START":
					rail_pos.Add(new rail_pos { r = new rail_data { rail = I(c[1]), no = I(c[2]) }, p = F(c[3]) });
					break;
				case "FADE":
					fade.Add(new StageResData { ab = c[1], res_name = c[2] });
					break;
				case "RES":
					res.Add(new StageResData { ab = c[1], res_name = c[2] });
					break;
				case "MDL":
					// Every MDL row adds one entry to each list, so index i of MdlList matches
					// index i of MdlShapeList.
					MdlList.Add(new mdl_list { mdl_name = c[1], flg = U(c[2]), kasenchu_mdl = I(c[3]) });
					// At least 1 line, even when the file gives 0 or less.
					MdlShapeList.Add(new mdl_shape { length = F(c[4]), lines = Math.Max(1, I(c[5])), yaw = F(c[6]), pitch = F(c[7]) });
					break;
				case "RAIL":
					RailList.Add(ReadRail(c));
					break;
				case "AMB":
					AmbList.Add(new amb_list { rail_no = I(c[1]), length = F(c[2]) });
					break;
				case "AMBD":
					// An AMBD row before any AMB row indexes -1 and throws, which fails the file.
					AmbList[AmbList.Count - 1].datalist.Add(new amb_data {
						mdl_no = I(c[1]), parentindex = I(c[2]), offsetpos = V(c, 3), dir = V(c, 6),
						joint_dir = V(c, 9), per = F(c[12]), size_per = F(c[13]) });
					break;
				case "TEX":
					TexInfoList.Add(new TexInfoData { amb = I(c[1]), amb_child = I(c[2]), res_data_index = I(c[3]),
						tex_type = I(c[4]), change_index = I(c[5]), mat_index = I(c[6]), f1 = F(c[7]), f2 = F(c[8]) });
					break;
				case "ST":
					station.Add(new StationData { Index = I(c[1]), Rail = I(c[2]), Offset = F(c[3]),
						StationName = c[4], HuriganaEN = c[5], HuriganaJP = c[6] });
					break;
				case "EV":
					ev.Add(ReadEvent(c));
					break;
				case "RAIN":
					rain.Add(ReadEvent(c));
					break;
				case "CPU":
					cpu.Add(new cpu_data { rail = I(c[1]), train_no = I(c[2]), run_type = I(c[3]), min_len = I(c[4]),
						max_len = I(c[5]), max_speed = I(c[6]), min_speed = I(c[7]), p1 = F(c[8]) });
					break;
				case "DOSAN":
					dosan.Add(new DosanLine());
					break;
				// An unknown tag fails the whole file, the same as a parse error.
				default:
					Debug.LogError("StageTbl unknown tag " + c[0] + " line " + (i + 1));
					Remove();
					return false;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("StageTbl Err!! line " + (i + 1) + " " + e.Message);
				Remove();
				return false;
			}
		}

		// A stage needs at least one RAIL row and one START row.
		if (RailList.Count == 0 || rail_pos.Count == 0)
		{
			Debug.LogError("StageTbl no rail!!");
			Remove();
			return false;
		}

		RailPos = rail_pos.ToArray();
		// FadeImageList is null, not empty, when there are no FADE rows; the other arrays are
		// empty instead.
		FadeImageList = fade.Count > 0 ? fade.ToArray() : null;
		ResList = res.ToArray();
		StationDataList = station.ToArray();
		RainDataList = rain.ToArray();
		DosanList = dosan.ToArray();
		EventDataList = ev.ToArray();
		CpuDataList = cpu.ToArray();
		return true;
	}

	public void Remove()
	{
		// Resets to the same values a fresh component starts with, including a null FadeImageList.
		Story = (Define.eStory)0;
		Dir = 1;
		RailPos = new rail_pos[0];
		FadeImageList = null;
		ResList = new StageResData[0];
		StationDataList = new StationData[0];
		RainDataList = new event_data[0];
		DosanList = new DosanLine[0];
		EventDataList = new event_data[0];
		CpuDataList = new cpu_data[0];
		MdlList.Clear();
		MdlShapeList.Clear();
		RailList.Clear();
		AmbList.Clear();
		TexInfoList.Clear();
	}

	// RAIL prev block ox oy oz dx dy dz mdl kasenchu per flg, then 4 columns per link:
	// prev_rail prev_no next_rail next_no
	rail_list ReadRail(string[] c)
	{
		var r = new rail_list {
			prev_rail = I(c[1]), block = I(c[2]), offsetpos = V(c, 3), dir = V(c, 6), mdl_no = I(c[9]),
			kasenchu_mdl_no = I(c[10]), per = F(c[11]), flg = U(c[12]) };
		// Columns after index 12 are read four at a time, and a partial group at the end is
		// dropped. For example, 22 columns give (22 - 13) / 4 = 2 links. Fewer than 13 columns
		// throw at c[12].
		int n = (c.Length - 13) / 4;
		r.r = new rail_data_list[n];
		for (int i = 0; i < n; i++)
		{
			int k = 13 + i * 4;
			r.r[i] = new rail_data_list {
				prev = new rail_data { rail = I(c[k]), no = I(c[k + 1]) },
				next = new rail_data { rail = I(c[k + 2]), no = I(c[k + 3]) } };
		}
		return r;
	}

	event_data ReadEvent(string[] c)
	{
		var e = new event_data { event_no = I(c[1]), event_type = I(c[2]), rail_no = I(c[3]), offset = F(c[4]),
			is_load = I(c[5]), param = new float[4] };
		// Missing param columns stay 0, and columns past the fourth param are ignored.
		for (int i = 0; i < 4 && 6 + i < c.Length; i++)
		{
			e.param[i] = F(c[6 + i]);
		}
		return e;
	}

	/// <summary>
	/// Invariant culture parses '.' decimals the same on any system locale.
	/// </summary>
	static int I(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
	static uint U(string s) { return uint.Parse(s, CultureInfo.InvariantCulture); }
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static Vector3 V(string[] c, int i) { return new Vector3(F(c[i]), F(c[i + 1]), F(c[i + 2])); }
}
