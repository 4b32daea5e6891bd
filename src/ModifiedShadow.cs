/*
 * Lets a subclass rework the whole UI vertex list. ModifyMesh pulls the triangle stream out,
 * passes it to ModifyVertices and writes it back. ApplyShadow is the building block, and the base
 * ModifyVertices adds nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ModifiedShadow : UnityEngine.UI.Shadow
{
    protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
    {
        UIVertex vt;

        var neededCpacity = verts.Count + end - start;
        if (verts.Capacity < neededCpacity)
        {
            verts.Capacity = neededCpacity;
        }

        for (var i = start; i < end; ++i)
        {
            vt = verts[i];
            // The untouched vertex is appended first, then slot i is shifted and recoloured, so
            // the unshadowed copy ends up last and draws on top.
            verts.Add(vt);

            Vector3 v = vt.position;
            v.x += x;
            v.y += y;
            vt.position = v;
            var newColor = color;
            if (useGraphicAlpha)
                newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
            vt.color = newColor;
            verts[i] = vt;
        }

    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);
        vh.Clear();

        ModifyVertices(verts);

        vh.AddUIVertexTriangleStream(verts);
    }

    public virtual void ModifyVertices(List<UIVertex> verts)
    {
    }
}
