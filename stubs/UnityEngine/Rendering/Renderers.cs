// Stand-in for the Unity engine: renderers (Renderer, SpriteRenderer, MeshRenderer, TrailRenderer, TextMesh) as data holders, and GL.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_MaterialInstanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
				m_MaterialInstanced = false;
			}
		}

		/// <summary>The renderer's own copy of its first material, made on first use as the engine does.</summary>
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared == null || m_MaterialInstanced) return shared;
				var copy = new Material(shared) { name = shared.name + " (Instance)" };
				m_Materials[0] = copy;
				m_MaterialInstanced = true;
				return copy;
			}
			set { sharedMaterial = value; m_MaterialInstanced = value != null; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
	}

	/// <summary>3D text: the text is kept, nothing is drawn.</summary>
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public static class GL
	{
		public static bool invertCulling { get; set; }
	}
}
