using System;
using UnityEngine;

//ドラッグとクリックを受けるボタン
public class UI_Button : MonoBehaviour
{
	public int BtnNo = 0;
	public float ClickDist = 10.0f;

	public Action<int, Vector2> DragEvent;
	public Action<int> ClickEvent;

	Vector2 DragSum = Vector2.zero;
	bool IsDrag = false;

	void OnPress(bool is_down)
	{
		if(is_down)
		{
			DragSum = Vector2.zero;
			IsDrag = false;
			return;
		}
		//離した時に合計の移動量を送る
		if(IsDrag && DragEvent != null)
		{
			DragEvent(BtnNo, DragSum);
		}
	}

	void OnDrag(Vector2 delta)
	{
		DragSum += delta;
		// Once the sum passes ClickDist the press stays a drag until the next press.
		if(DragSum.magnitude > ClickDist) { IsDrag = true; }
	}

	void OnClick()
	{
		// A release after a drag sends no click.
		if(IsDrag) { return; }
		if(ClickEvent != null) { ClickEvent(BtnNo); }
	}
}
