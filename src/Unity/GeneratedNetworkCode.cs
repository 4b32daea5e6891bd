/*
 * Static helpers that serialize a SyncTransform list and arrays of Int32 and Single for
 * UnityEngine.Networking. Every format begins with a 16-bit count followed by that many elements,
 * and each reader must consume fields in exactly the order its writer produced them. A null array
 * is written as count 0, and the readers turn count 0 into an empty array, so a null sent by a
 * writer arrives as an empty array, never null. Int32 elements use packed variable-length
 * encoding; Single elements use a fixed four bytes each.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        /// <summary>
        /// Reads the 16-bit count, then deserializes that many items with the list's own
        /// DeserializeItem and appends each one through AddInternal.
        /// </summary>
        public static void _ReadStructMySyncList_SyncTransform(NetworkReader reader, SyncTransform.MySyncList instance)
        {
            ushort num = reader.ReadUInt16();
            // Emptying the list first makes its contents match the received data exactly, instead
            // of adding to items left from an earlier read.
            instance.Clear();
            for (ushort i = 0; i < num; i++)
            {
                instance.AddInternal(instance.DeserializeItem(reader));
            }
        }

        /// <summary>
        /// Writes the count as 16 bits, then each item through the list's SerializeItem, in the
        /// order that _ReadStructMySyncList_SyncTransform reads them back.
        /// </summary>
        public static void _WriteStructMySyncList_SyncTransform(NetworkWriter writer, SyncTransform.MySyncList value)
        {
            // The cast keeps only the low 16 bits, and the loop uses this truncated value. For
            // example, 70000 items are sent as a count of 4464 followed by 4464 items.
            ushort num = (ushort)value.Count;
            writer.Write(num);
            for (ushort i = 0; i < num; i++)
            {
                value.SerializeItem(writer, value.GetItem(i));
            }
        }
        /// <summary>
        /// Reads the 16-bit length, then one packed unsigned 32-bit value per element, and converts
        /// each one to int.
        /// </summary>
        public static Int32[] _ReadArrayInt32_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            // A zero length returns a new empty array, so callers never receive null from this
            // reader.
            if (num == 0)
            {
                return new System.Int32[0];
            }
            System.Int32[] array = new System.Int32[num];
            for (int i = 0; i < num; i++)
            {
                // The writer casts each int to UInt32, and this cast reverses that. Under C#'s
                // default unchecked conversion the bits are kept, so a value of -1 travels as
                // 4294967295 and comes back as -1.
                array[i] = (int)reader.ReadPackedUInt32();
            }
            return array;
        }

        /// <summary>
        /// Mirror of _ReadArrayInt32_None: writes the 16-bit length, then each element as a packed
        /// UInt32.
        /// </summary>
        public static void _WriteArrayInt32_None(NetworkWriter writer, System.Int32[] value)
        {
            // A null array is written as length 0, with no elements after it.
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            ushort num = (ushort)value.Length;
            writer.Write(num);
            for (int i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((UInt32)value[i]);
            }
        }
        /// <summary>
        /// This method and the two below have the same body as _WriteArrayInt32_None, so they
        /// produce identical bytes and can be read with _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_None7D77BB2C(NetworkWriter writer, System.Int32[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.WritePackedUInt32((UInt32)value[i]); } }
        public static void _WriteArrayInt32_None9E377AC8(NetworkWriter writer, System.Int32[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.WritePackedUInt32((UInt32)value[i]); } }
        public static void _WriteArrayInt32_None7D77C0E9(NetworkWriter writer, System.Int32[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.WritePackedUInt32((UInt32)value[i]); } }
        /// <summary>
        /// Reads the 16-bit length, then that many four-byte floats, in the format written by
        /// _WriteArraySingle_None.
        /// </summary>
        public static Single[] _ReadArraySingle_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                // As with the Int32 reader, a zero length gives an empty array, never null.
                return new System.Single[0];
            }
            System.Single[] array = new System.Single[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = reader.ReadSingle();
            }
            return array;
        }

        /// <summary>
        /// Writes the 16-bit length, then each float at full four-byte precision with no packing.
        /// </summary>
        public static void _WriteArraySingle_None(NetworkWriter writer, System.Single[] value)
        {
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            ushort num = (ushort)value.Length;
            writer.Write(num);
            for (int i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }
        /// <summary>
        /// Each single-line Single writer from here on, including the Degral ones, has the same
        /// body as _WriteArraySingle_None, so they produce identical bytes that
        /// _ReadArraySingle_None can read.
        /// </summary>
        public static void _WriteArraySingle_None42931B9C(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_None080FA1BF(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_None9866EFF5(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_None4296190E(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_None4293221B(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_None08103317(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_None9866F14D(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_Degral_None(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_Degral_None42931757(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
        public static void _WriteArraySingle_Degral_None08103C31(NetworkWriter writer, System.Single[] value) { if (value == null) { writer.Write((ushort)0); return; } ushort num = (ushort)value.Length; writer.Write(num); for (int i = 0; i < value.Length; i++) { writer.Write(value[i]); } }
    }
}
