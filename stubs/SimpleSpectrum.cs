// Stands in for the SimpleSpectrum add-on: bars that follow an AudioSource's spectrum (draws nothing).
using UnityEngine;

public class SimpleSpectrum : MonoBehaviour
{
	public AudioSource audioSource;

	// Builds the bars again for the current source; the stand-in draws no bars.
	public void RebuildSpectrum()
	{
	}
}
