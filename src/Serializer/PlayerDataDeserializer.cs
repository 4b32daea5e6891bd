using System.IO;
using Utils.Binary;

namespace Serializer
{
    /// <summary>
    /// Reads the save file of the game's earlier, pre-Unity build (see PlayerDataManager.LoadGame). Nothing in
    /// the code describes another layout, and that file holds the same PlayerDataObject (mission pools and all),
    /// so it is read as the same BinaryFormatter stream; AheadBinaryFormatter finds the types by name although
    /// the old file names another assembly.
    /// </summary>
    public class PlayerDataDeserializer
    {
        public PlayerDataObject DeserializeBytes(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return (PlayerDataObject)new AheadBinaryFormatter().Deserialize(stream);
            }
        }
    }
}
