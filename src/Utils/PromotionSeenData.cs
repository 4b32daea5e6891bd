using System;

namespace Utils
{
    /// <summary>
    /// How often and when one promotion item was shown; kept per item id in the binary save, so
    /// the type and field names must stay as they are.
    /// </summary>
    [Serializable]
    public class PromotionSeenData
    {
        public int times;
        /// <summary>
        /// The running show index (PlayerDataObject.seenPromotionItemsCount) at the last show.
        /// </summary>
        public int lastIndex;
        public DateTime lastDateTime;
    }
}
