using UnityEngine;

/// <summary>
/// A loaded track: its clip and loop points, named after the bundle it came from.
/// </summary>
public class BGM
{
	public string Title;

	//曲
	public AudioClip loop;

	//ループ位置 {開始, 終了} (秒)、null は曲全体
	public float[] sound_table;

	public BGM(string title)
	{
		Title = title;
	}
}
