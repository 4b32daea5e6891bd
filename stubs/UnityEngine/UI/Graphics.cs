// Stand-in for the Unity engine: the UI graphics Graphic, Image, RawImage and Text (kept values; nothing is drawn).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), DisallowMultipleComponent]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
		}
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>No mesh is built here, so there is nothing to mark.</summary>
		public virtual void SetVerticesDirty() { }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[NonSerialized] Sprite m_OverrideSprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		/// <summary>The sprite shown: the override when one is set, else sprite.</summary>
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		/// <summary>Sizes the rectangle to the shown sprite's pixel size (at the canvas' 100 reference pixels per unit) and puts both anchors together.</summary>
		public void SetNativeSize()
		{
			Sprite s = overrideSprite;
			RectTransform rt = rectTransform;
			if (s == null || rt == null) return;
			float scale = 100f / s.pixelsPerUnit;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(s.rect.width * scale, s.rect.height * scale);
		}
	}

	public class RawImage : Graphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
	}
}
