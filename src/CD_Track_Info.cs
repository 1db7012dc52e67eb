using System.Collections.Generic;

/// <summary>
/// Track times of one music disc, as listed in disk_info_ss.bin.
/// </summary>
public class CD_Track_Info
{
	public int track_cnt;
	public int[] track_time = new int[0];
	public int total_time;

	public void Create(int n)
	{
		track_cnt = n;
		track_time = new int[n];
	}

	//読んだディスクの曲の長さが全部一致するか
	public bool IsCD(List<CDDA> cdda)
	{
		if (cdda == null || track_cnt <= 0 || cdda.Count != track_cnt)
		{
			return false;
		}
		for (int i = 0; i < track_cnt; i++)
		{
			if (cdda[i] == null || cdda[i].time != track_time[i])
			{
				return false;
			}
		}
		return true;
	}
}
