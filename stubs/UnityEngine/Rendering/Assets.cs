// Stand-in for the Unity engine: the render assets (sprites, textures, materials, shaders, fonts) as plain data holders.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>Keeps its pixels; nothing is ever rendered, so ReadPixels reads opaque black.</summary>
	public sealed class Texture2D : Texture
	{
		[SerializeField] Color32[] m_Pixels;

		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		Color32[] Pixels { get { if (m_Pixels == null || m_Pixels.Length != width * height) m_Pixels = new Color32[Math.Max(0, width * height)]; return m_Pixels; } }

		/// <summary>Copies the given rectangle of the screen (or of RenderTexture.active) to (destX, destY): black, as nothing is drawn.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color32[] px = Pixels;
			int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
			for (int y = Math.Max(0, destY); y < Math.Min(height, destY + h); y++)
				for (int x = Math.Max(0, destX); x < Math.Min(width, destX + w); x++)
					px[y * width + x] = new Color32(0, 0, 0, 255);
		}
		public void Apply() { }

		/// <summary>The pixels as a PNG file (RGB for RGB24, else RGBA), the bottom row last as the engine writes it.</summary>
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			Color32[] px = Pixels;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = px[y * width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
					if (alpha) raw.WriteByte(c.a);
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			PutInt(header, 0, width); PutInt(header, 4, height);
			header[8] = 8; header[9] = (byte)(alpha ? 6 : 2);
			PngChunk(png, "IHDR", header);
			PngChunk(png, "IDAT", packed.ToArray());
			PngChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void PngChunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = 0xFFFFFFFFu;
			foreach (byte[] part in new[] { head, data })
				for (int i = part == head ? 4 : 0; i < part.Length; i++)
				{
					crc ^= part[i];
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
				}
			var tail = new byte[4];
			PutInt(tail, 0, unchecked((int)~crc));
			s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
		}
	}

	public sealed class RenderTexture : Texture
	{
		RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool Create() { return true; }
		public static RenderTexture active { get; set; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds { get { return new Bounds(Vector3.Scale(rect.size * 0.5f - pivot, Vector2.one / pixelsPerUnit), rect.size / pixelsPerUnit); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		[SerializeField] List<string> m_TextureNames = new List<string>();
		[SerializeField] List<Texture> m_Textures = new List<Texture>();

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name;
			m_TextureNames.AddRange(source.m_TextureNames); m_Textures.AddRange(source.m_Textures);
		}
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		/// <summary>Sets a texture property; "_MainTex" is mainTexture.</summary>
		public void SetTexture(string name, Texture value)
		{
			if (name == "_MainTex") { mainTexture = value; return; }
			int i = m_TextureNames.IndexOf(name);
			if (i < 0) { m_TextureNames.Add(name); m_Textures.Add(value); }
			else m_Textures[i] = value;
		}
	}

	/// <summary>A dynamic font with made-up metrics: every glyph advances by 0.6 of the size, rounded.</summary>
	public sealed class Font : Object
	{
		[NonSerialized] HashSet<long> m_Requested = new HashSet<long>();

		public int fontSize { get; private set; } = 16;

		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
		{
			foreach (char c in characters ?? "") m_Requested.Add(Key(c, size, style));
		}

		/// <summary>False for a character not requested first at that size and style, as the engine does.</summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			info = default(CharacterInfo);
			if (!m_Requested.Contains(Key(ch, size, style))) return false;
			info.advance = Mathf.RoundToInt((size > 0 ? size : fontSize) * 0.6f);
			return true;
		}

		long Key(char c, int size, FontStyle style) { return ((long)(size > 0 ? size : fontSize) << 32) | ((long)(int)style << 16) | c; }
	}

	public struct CharacterInfo
	{
		public int advance { get; set; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
}
