using UnityEngine;

/// <summary>
/// A train's motor sounds: one clip and loop points per row of its motor table (see
/// cAssetLoader.LoadMoterSound).
/// </summary>
public class MoterSound
{
	public AudioClip[] moter_clip = new AudioClip[0];
	public float[][] moter_tbl = new float[0][];

	public void Release()
	{
		moter_clip = new AudioClip[0];
		moter_tbl = new float[0][];
	}
}
