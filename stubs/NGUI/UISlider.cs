// Stands in for NGUI's UISlider: a progress bar the user can drag.
using UnityEngine;

public class UISlider : UIProgressBar
{
	// A mouse drag moves the value by the drag's x over the width of the slider's background widget.
	void OnDrag(Vector2 delta)
	{
		UIWidget bg = GetComponent<UIWidget>();
		if (bg != null)
		{
			value += delta.x / bg.width;
		}
	}
}
