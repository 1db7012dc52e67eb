using UnityEngine;

/// <summary>
/// The pantographs of one car (under TrainBody.PantaTree); TrackIndex[i] is the bogie that
/// pantograph i watches.
/// </summary>
public class PantaData : MonoBehaviour
{
	public Transform[] PantaPos = new Transform[0];
	public Panta[] mPanta = new Panta[0];
	public int[] TrackIndex = new int[0];

	/// <summary>
	/// One Panta per PantaPos (taken from the point itself, or added to it).
	/// </summary>
	public void CreatePanta()
	{
		mPanta = new Panta[PantaPos.Length];
		for (int i = 0; i < PantaPos.Length; i++)
		{
			mPanta[i] = PantaPos[i].GetComponent<Panta>();
			if (mPanta[i] == null)
			{
				mPanta[i] = PantaPos[i].gameObject.AddComponent<Panta>();
			}
		}
		if (TrackIndex.Length < mPanta.Length)
		{
			int[] index = new int[mPanta.Length];
			for (int i = 0; i < index.Length; i++)
			{
				index[i] = i < TrackIndex.Length ? TrackIndex[i] : 0;
			}
			TrackIndex = index;
		}
	}
}
