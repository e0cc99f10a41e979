/*
 * Draws an eight-direction outline around a UI graphic. It adds eight recoloured, offset copies of
 * the graphic's vertices and keeps the original on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Outline8 : Shadow
{
	protected Outline8()
	{
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
		{
			return;
		}
		List<UIVertex> list = ListPool<UIVertex>.Get();
		vh.GetUIVertexStream(list);
		// The finished stream holds nine copies of the vertices, eight for the outline plus the
		// original, so capacity is reserved once; 6 vertices need 54.
		int capacity = list.Count * 9;
		if (list.Capacity < capacity)
		{
			list.Capacity = capacity;
		}
		// With effectDistance (2, 2), the eight offsets are (2,2), (2,0), (2,-2), (0,-2), (-2,2),
		// (0,2), (-2,-2) and (-2,0).
		int start = 0;
		int count = list.Count;
		// Each call to Unity's Shadow helper recolours and offsets the block from start to end and
		// appends an untouched copy after it. start then moves to that copy, so the original
		// always ends up last and draws over the outline.
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, base.effectDistance.x, base.effectDistance.y);
		start = count;
		count = list.Count;
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, base.effectDistance.x, 0f);
		start = count;
		count = list.Count;
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, base.effectDistance.x, -base.effectDistance.y);
		start = count;
		count = list.Count;
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, 0f, -base.effectDistance.y);
		start = count;
		count = list.Count;
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, 0f - base.effectDistance.x, base.effectDistance.y);
		start = count;
		count = list.Count;
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, 0f, base.effectDistance.y);
		start = count;
		count = list.Count;
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, 0f - base.effectDistance.x, 0f - base.effectDistance.y);
		start = count;
		// count is not updated before this last call because nothing reads it afterwards.
		base.ApplyShadowZeroAlloc(list, base.effectColor, start, list.Count, 0f - base.effectDistance.x, 0f);
		vh.Clear();
		vh.AddUIVertexTriangleStream(list);
		ListPool<UIVertex>.Release(list);
	}
}
