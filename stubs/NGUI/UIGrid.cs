// Stands in for NGUI's UIGrid: lays out its active children in cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	// Places each child at its cell, row by row (or column by column), in child order.
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			pos.x = arrangement == Arrangement.Horizontal ? cellWidth * x : cellWidth * y;
			pos.y = arrangement == Arrangement.Horizontal ? -cellHeight * y : -cellHeight * x;
			t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
