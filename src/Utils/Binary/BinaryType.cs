namespace Utils.Binary
{
    /// <summary>
    /// Stored as one byte for each member of a class record and for the items of an array: tells how the value
    /// is written. The numbers are fixed by the format.
    /// </summary>
    internal enum BinaryType : byte
    {
        Primitive = 0,
        String = 1,
        Object = 2,
        SystemClass = 3,
        Class = 4,
        ObjectArray = 5,
        StringArray = 6,
        PrimitiveArray = 7
    }
}
