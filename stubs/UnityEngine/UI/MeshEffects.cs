// Stand-in for the Unity engine: UIVertex, VertexHelper and the mesh effects Shadow and Outline (no graphic builds a mesh here).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0;
	}
}

namespace UnityEngine.UI
{
	/// <summary>A mesh under construction: vertices and triangle indices.</summary>
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();


		public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
		public void AddVert(UIVertex v) { m_Verts.Add(v); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f) }); }

		/// <summary>Fills the list with one vertex per index: three per triangle.</summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_Indices) stream.Add(m_Verts[i]);
		}

		/// <summary>Makes the mesh the given triangle list (three vertices per triangle), replacing what it held.</summary>
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			Clear();
			m_Verts.AddRange(verts);
			for (int i = 0; i < verts.Count; i++) m_Indices.Add(i);
		}

		public void Dispose() { Clear(); }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		[NonSerialized] Graphic m_Graphic;
		protected Graphic graphic { get { if (m_Graphic == null) m_Graphic = GetComponent<Graphic>(); return m_Graphic; } }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	/// <summary>Adds a copy of the mesh, moved by effectDistance and tinted effectColor, under the original.</summary>
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set { m_EffectDistance = new Vector2(Mathf.Clamp(value.x, -600f, 600f), Mathf.Clamp(value.y, -600f, 600f)); if (graphic != null) graphic.SetVerticesDirty(); }
		}
		public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); } }

		internal virtual Vector2[] Offsets() { return new[] { m_EffectDistance }; }

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			int count = verts.Count;
			var output = new List<UIVertex>(count * (Offsets().Length + 1));
			Color32 tint = m_EffectColor;
			foreach (Vector2 offset in Offsets())
				for (int i = 0; i < count; i++)
				{
					UIVertex v = verts[i];
					v.position += new Vector3(offset.x, offset.y, 0f);
					Color32 c = tint;
					if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
					v.color = c;
					output.Add(v);
				}
			output.AddRange(verts);
			vh.AddUIVertexTriangleStream(output);
		}
	}

	/// <summary>A shadow in the four diagonal directions of effectDistance.</summary>
	public class Outline : Shadow
	{
		internal override Vector2[] Offsets()
		{
			Vector2 d = effectDistance;
			return new[] { new Vector2(d.x, d.y), new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), new Vector2(-d.x, -d.y) };
		}
	}
}
