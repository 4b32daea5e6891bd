// Stand-in for the Unity engine: NetworkWriter and NetworkReader, the byte streams of UNET messages (little-endian, packed integers).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		readonly List<byte> m_Buffer = new List<byte>();

		public NetworkWriter() { }

		public byte[] ToArray() { return m_Buffer.ToArray(); }

		void WriteByte(byte value) { m_Buffer.Add(value); }
		void WriteUInt32Bytes(uint value) { for (int i = 0; i < 4; i++) m_Buffer.Add((byte)(value >> (8 * i))); }

		public void Write(bool value) { WriteByte(value ? (byte)1 : (byte)0); }
		public void Write(ushort value) { WriteByte((byte)value); WriteByte((byte)(value >> 8)); }
		public void Write(float value) { WriteUInt32Bytes(BitConverter.SingleToUInt32Bits(value)); }
		public void Write(Vector2 value) { Write(value.x); Write(value.y); }
		public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }

		/// <summary>Variable-length form: 1 byte up to 240, 2 up to 2287, 3 up to 67823, 4 up to 16777215, else 5.</summary>
		public void WritePackedUInt32(uint value)
		{
			if (value <= 240) { WriteByte((byte)value); return; }
			if (value <= 2287)
			{
				WriteByte((byte)((value - 240) / 256 + 241));
				WriteByte((byte)((value - 240) % 256));
				return;
			}
			if (value <= 67823)
			{
				WriteByte(249);
				WriteByte((byte)((value - 2288) / 256));
				WriteByte((byte)((value - 2288) % 256));
				return;
			}
			if (value <= 16777215)
			{
				WriteByte(250);
				WriteByte((byte)value); WriteByte((byte)(value >> 8)); WriteByte((byte)(value >> 16));
				return;
			}
			WriteByte(251);
			WriteUInt32Bytes(value);
		}
	}

	public class NetworkReader
	{
		readonly byte[] m_Buffer;
		int m_Position;

		public NetworkReader(byte[] buffer) { m_Buffer = buffer; }

		byte ReadByte()
		{
			if (m_Position >= m_Buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
			return m_Buffer[m_Position++];
		}
		uint ReadUInt32Bytes() { uint v = 0; for (int i = 0; i < 4; i++) v |= (uint)ReadByte() << (8 * i); return v; }

		public bool ReadBoolean() { return ReadByte() == 1; }
		public ushort ReadUInt16() { return (ushort)(ReadByte() | ReadByte() << 8); }
		public float ReadSingle() { return BitConverter.UInt32BitsToSingle(ReadUInt32Bytes()); }
		public Vector2 ReadVector2() { return new Vector2(ReadSingle(), ReadSingle()); }
		public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }

		public uint ReadPackedUInt32()
		{
			byte a0 = ReadByte();
			if (a0 < 241) return a0;
			byte a1 = ReadByte();
			if (a0 <= 248) return (uint)(240 + 256 * (a0 - 241) + a1);
			byte a2 = ReadByte();
			if (a0 == 249) return (uint)(2288 + 256 * a1 + a2);
			byte a3 = ReadByte();
			if (a0 == 250) return (uint)(a1 | a2 << 8 | a3 << 16);
			byte a4 = ReadByte();
			if (a0 == 251) return (uint)a1 | (uint)a2 << 8 | (uint)a3 << 16 | (uint)a4 << 24;
			throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
		}

		public override string ToString() { return "NetworkReader pos=" + m_Position + " len=" + m_Buffer.Length; }
	}
}
