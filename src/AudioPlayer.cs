using UnityEngine;

/// <summary>
/// A sound source handed out by the comic manager, so a script can wait until its sound ends.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public AudioSource Player;

	void Awake()
	{
		if (Player == null)
		{
			Player = GetComponent<AudioSource>();
		}
	}
}
