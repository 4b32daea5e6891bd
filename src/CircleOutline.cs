/*
 * Draws an outline by stamping shadow-coloured copies of the graphic at points on several
 * concentric ellipses around it. Each ring gets more samples than the last. ModifyVertices calls
 * the base ApplyShadow once per sample, and each call pushes the unshadowed copy of the mesh to
 * the end of the list so it is drawn last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CircleOutline : ModifiedShadow
{
    [SerializeField]
    private int m_circleCount = 2;
    
    [SerializeField]
    private int m_firstSample = 4;

    [SerializeField]
    private int m_sampleIncrement = 2;
    
    public int circleCount
    {
        get 
        {
            return m_circleCount; 
        }
        set
        {
            // The setters clamp and mark vertices dirty so the mesh is rebuilt; values serialized
            // straight into the fields skip the clamp.
            m_circleCount = Mathf.Max(value, 1);
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }
    
    public int firstSample
    {
        get 
        {
            return m_firstSample; 
        }
        set
        {
            m_firstSample = Mathf.Max(value, 2);
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public int sampleIncrement
    {
        get 
        {
            return m_sampleIncrement; 
        }
        set
        {
            m_sampleIncrement = Mathf.Max(value, 1);
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }
    
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
        {
            return;
        }
        
        // Sums the ring sample counts as an arithmetic series: the defaults of 2 rings, 4 first
        // samples and +2 give (8 + 2) * 2 / 2 = 10 samples (4 + 6).
        int sampleCount = (m_firstSample * 2 + m_sampleIncrement * (m_circleCount - 1)) * m_circleCount / 2;
        // Reserves room for the original mesh plus one copy per sample.
        verts.Capacity = verts.Count * (sampleCount + 1);
        
        int originalVertexCount = verts.Count;
        
        int start = 0;
        int currentSampleCount = m_firstSample;
        float offsetXTmp = effectDistance.x / circleCount;
        float offsetYTmp = effectDistance.y / circleCount;
        for (int circleId = 1; circleId <= m_circleCount; circleId++)
        {
            float offsetX = offsetXTmp * circleId;
            float offsetY = offsetYTmp *  circleId;
            float sampleAngle = 2 * Mathf.PI / currentSampleCount;
            // Odd rings are turned by half a sample step so their points fall between those of the
            // even rings.
            float offsetAngle = circleId % 2 * sampleAngle * 0.5f;
            for (int sampleId = 0; sampleId < currentSampleCount; sampleId++)
            {
                int end = start + originalVertexCount;
                
                ApplyShadow(verts, effectColor, start, end, offsetX * Mathf.Cos(offsetAngle), offsetY * Mathf.Sin(offsetAngle));

                start = end;
                offsetAngle += sampleAngle;
            }
            currentSampleCount += m_sampleIncrement;
        }
    }
}
