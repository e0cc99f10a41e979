/*
 * A Shadow base that copies a graphic's vertex stream into a pooled list, lets subclasses edit it
 * through ModifyVertices, and then rebuilds the mesh from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModifiedShadow : Shadow
{
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
		{
			return;
		}
		List<UIVertex> list = ListPool<UIVertex>.Get();
		vh.GetUIVertexStream(list);
		ModifyVertices(list);
		vh.Clear();
		vh.AddUIVertexTriangleStream(list);
		ListPool<UIVertex>.Release(list);
	}

	/// <summary>
	/// Empty by default, which leaves the mesh unchanged until a subclass overrides it.
	/// </summary>
	public virtual void ModifyVertices(List<UIVertex> verts)
	{
	}
}
