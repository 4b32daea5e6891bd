/*
 * Byte-backed kinds of array shape: single-dimensional, jagged or multidimensional, numbered 0 to
 * 2.
 */
namespace Utils.Binary
{
    internal enum ArrayStructure : byte
    {
        SingleDimensional,
        Jagged,
        MultiDimensional
    }
}
