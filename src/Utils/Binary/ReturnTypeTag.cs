/*
 * Byte-backed tags whose explicit values 2, 8, 16 and 32 each set one separate bit.
 */
using System;
namespace Utils.Binary
{
    internal enum ReturnTypeTag : byte
    {
        Null = 2,

        PrimitiveType = 8,

        ObjectType = 16,

        Exception = 32
    }
}
