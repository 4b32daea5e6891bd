// Stand-in for the Unity engine: NetworkInstanceId (a spawned object's id), NetworkHash128 (an asset id) and the transport's id types.
using System;

namespace UnityEngine.Networking
{
	/// <summary>The id the server gives a spawned object; 0 means not spawned.</summary>
	[Serializable]
	public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
	{
		readonly uint m_Value;

		internal NetworkInstanceId(uint value) { m_Value = value; }

		internal bool IsEmpty { get { return m_Value == 0; } }
		public bool Equals(NetworkInstanceId other) { return m_Value == other.m_Value; }
		public override bool Equals(object obj) { return obj is NetworkInstanceId id && Equals(id); }
		public override int GetHashCode() { return (int)m_Value; }
		public override string ToString() { return m_Value.ToString(); }
	}

	/// <summary>A 128-bit asset id, written as 32 hex digits (bytes i0..i15, high digit first).</summary>
	[Serializable]
	public struct NetworkHash128 : IEquatable<NetworkHash128>
	{
		ulong m_High;   // i0..i7
		ulong m_Low;    // i8..i15

		/// <summary>Reads up to 32 hex digits; a shorter text is padded with leading zeros, only the first 32 characters count and a character that is not a hex digit counts as 0.</summary>
		public static NetworkHash128 Parse(string text)
		{
			if (text.Length < 32) text = new string('0', 32 - text.Length) + text;
			var hash = new NetworkHash128();
			for (int i = 0; i < 16; i++)
			{
				ulong b = (ulong)(HexDigit(text[2 * i]) * 16 + HexDigit(text[2 * i + 1]));
				if (i < 8) hash.m_High = hash.m_High << 8 | b; else hash.m_Low = hash.m_Low << 8 | b;
			}
			return hash;
		}

		static int HexDigit(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			return 0;
		}

		internal bool IsValid() { return (m_High | m_Low) != 0; }
		public bool Equals(NetworkHash128 other) { return m_High == other.m_High && m_Low == other.m_Low; }
		public override bool Equals(object obj) { return obj is NetworkHash128 h && Equals(h); }
		public override int GetHashCode() { return (m_High ^ m_Low).GetHashCode(); }
		public override string ToString() { return m_High.ToString("x16") + m_Low.ToString("x16"); }
	}
}

namespace UnityEngine.Networking.Types
{
	/// <summary>A relay network's id; Invalid on a LAN connection.</summary>
	public enum NetworkID : ulong { Invalid = ulong.MaxValue }

	/// <summary>A relay node's id; Invalid on a LAN connection.</summary>
	public enum NodeID : ushort { Invalid = 0 }
}
