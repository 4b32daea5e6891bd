/*
 * Byte-backed states of an object record, from Unregistered at 0 to ReferenceSolved at 3.
 */
namespace Utils.Binary
{
    internal enum ObjectRecordStatus : byte
    {
        Unregistered,
        ReferenceUnsolved,
        ReferenceSolvingDelayed,
        ReferenceSolved
    }
}
