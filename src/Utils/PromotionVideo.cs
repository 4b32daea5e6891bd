using UnityEngine;

namespace Utils
{
    /// <summary>
    /// A replay video loaded for a promotion item; the bubble shows its thumbnail and title and
    /// plays its URL.
    /// </summary>
    public class PromotionVideo
    {
        public string title;
        public string videoURL;
        public Texture thumbImage;
    }
}
