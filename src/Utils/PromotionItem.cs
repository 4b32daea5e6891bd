using System;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// One mascot tip or promotion, as listed in PromotionData: the texts and buttons its bubble
    /// shows, the rules PromotionManager picks it by, and an optional replay video that Preload
    /// fetches before the item may be shown.
    /// </summary>
    public class PromotionItem
    {
        public int id;
        /// <summary>
        /// Weight in the random pick; 10000 or more wins outright.
        /// </summary>
        public int priority;
        /// <summary>
        /// Shows of any promotion needed before this one may appear.
        /// </summary>
        public int minIndex;
        /// <summary>
        /// Other promotions that must be shown between two shows of this one.
        /// </summary>
        public int minShowDelay;
        /// <summary>
        /// Zero or less means no limit.
        /// </summary>
        public int maxViewCount;
        /// <summary>
        /// Seconds.
        /// </summary>
        public float minTimeBetweenShows;

        public string[] textKeys;
        /// <summary>
        /// When set, the first text key is used as a format string filled with these.
        /// </summary>
        public string[] promotionItemDescriptionReplaceStrings;
        public bool dismissable;
        public string btn1TextKey;
        public string btn2TextKey;
        /// <summary>
        /// Resources path of the bubble prefab; null uses the default bubble.
        /// </summary>
        public string bubblePrefabName;
        public Action<IMenuScreen> btn1Delegate;
        public Action<IMenuScreen> btn2Delegate;
        /// <summary>
        /// Asked each time the item is considered; null means it may always show.
        /// </summary>
        public Func<bool> canShow;
        public Action onShow;

        /// <summary>
        /// The query of the replay video to show; the item is left out until loadedVideo is set.
        /// </summary>
        public ReplayVideoRequest video;
        public PromotionVideo loadedVideo;

        private RestrictedPromotionItemEntry[] _restrictions;

        /// <summary>
        /// Regions the item is never shown in; null means none.
        /// </summary>
        public RestrictedPromotionItemEntry[] Restrictions
        {
            get { return _restrictions; }
        }

        public static PromotionItem ItemWithAction(Action<PromotionItem> action)
        {
            var item = new PromotionItem();
            action(item);
            return item;
        }

        public void OnShow()
        {
            if (onShow != null)
            {
                onShow();
            }
        }

        /// <summary>
        /// Fetches the item's video, if it has one, and keeps it as loadedVideo once loaded. The
        /// fetch runs on a fetcher object of its own that is removed when the answer comes.
        /// </summary>
        public void Preload()
        {
            if (video == null)
            {
                return;
            }

            GameObject fetcherObj = new GameObject("PromotionVideoFetcher");
            UnityEngine.Object.DontDestroyOnLoad(fetcherObj);
            EveryplayVideoFetcher fetcher = fetcherObj.AddComponent<EveryplayVideoFetcher>();
            fetcher.LoadComplete += delegate (EveryplayVideoFetcher f)
            {
                loadedVideo = new PromotionVideo();
                loadedVideo.title = f.Title;
                loadedVideo.videoURL = f.VideoUrl;
                loadedVideo.thumbImage = f.Texture;
                UnityEngine.Object.Destroy(fetcherObj);
            };
            fetcher.LoadFailed += delegate (EveryplayVideoFetcher f)
            {
                UnityEngine.Object.Destroy(fetcherObj);
            };
            fetcher.FetchVideoWithFullQuery(video.QueryString(), false);
        }
    }
}
