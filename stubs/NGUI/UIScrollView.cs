// Stands in for NGUI's UIScrollView: a scrolled panel; the stand-in never scrolls.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Back to the top-left of the content; nothing is scrolled here, so it is already there.
	public void ResetPosition()
	{
	}
}
