/*
 * Chooses which promotion item the bobblehead shows next and records every showing in the player's
 * save data. The setup methods store one pick in nextItem. The caller checks
 * IsNextPromotionItemAvailable, GetNextPromotionItem marks the pick as seen, and
 * ConsumeNextPromotionItem clears it. Items restricted for the player's region are neither
 * preloaded nor chosen by the weighted pick.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Utils
{
    public class PromotionManager
    {
        private PromotionItem nextItem = null;

        public PromotionManager()
        {
        }

        public void Initialize()
        {
            PreloadItems();
        }

        public void PreloadItems()
        {
            foreach (PromotionItem item in PromotionData.PromotionItems)
            {
                if (!IsRestricted(item))
                {
                    item.Preload();
                }
            }
        }

        /// <summary>
        /// An item is restricted when any of its entries has a country code equal to the player's
        /// region. Null restrictions mean the item is unrestricted.
        /// </summary>
        private bool IsRestricted(PromotionItem item)
        {
            bool restricted = false;
            RestrictedPromotionItemEntry[] restrictions = item.Restrictions;
            CountryCodes code = GameManager.Instance.PlayerRegion;
            if (restrictions != null)
            {
                for (int i = 0; i < restrictions.Length; i++)
                {
                    if (restrictions[i].CountryCode == code)
                    {
                        restricted = true;
                        break;
                    }
                }
            }

            return restricted;
        }

        public void DismissPromotionItem()
        {
            UnityEngine.Object.FindObjectOfType<BobbleheadController>().Hide();
        }

        public bool IsNextPromotionItemAvailable()
        {
            return !(nextItem == null);
        }

        public void ConsumeNextPromotionItem()
        {
            nextItem = null;
        }

        /// <summary>
        /// Only the first item with a matching id is checked. If its canShow rejects it, nextItem
        /// keeps its previous value.
        /// </summary>
        public void SetupSpecificPromotionItem(int id)
        {
            foreach (PromotionItem item in PromotionData.PromotionItems)
            {
                if (item.id == id)
                {
                    if (item.canShow == null || item.canShow() == true)
                    {
                        nextItem = item;
                    }
                    break;
                }
            }
        }

        public void SetupNextPromotionItem()
        {
            // seenPromotionItemsCount counts showings so far and acts as the current position for
            // the minIndex and minShowDelay checks.
            int currentIndex = SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItemsCount;
            int accumulatedFrequency = 0;
            PromotionItem highDominanceItem = null;

            List<PromotionItem> candidates = new List<PromotionItem>();

            foreach (PromotionItem item in PromotionData.PromotionItems)
            {
                PromotionSeenData seenData = null;
                if (SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItems.ContainsKey(item.id))
                {
                    seenData = SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItems[item.id];
                }

                //Filtering out non valid items
                if (IsRestricted(item))
                {
                    continue;
                }

                int timesSeen = 0;
                int lastIndex = -1;
                // An item that has never been seen starts with 0 views, lastIndex -1 and a fixed
                // default date.
                DateTime lastShowDateTime = DateTime.Parse("2016-05-05");
                if (seenData != null)
                {
                    timesSeen = seenData.times;
                    lastIndex = seenData.lastIndex;
                    lastShowDateTime = seenData.lastDateTime;
                }

                if (item.maxViewCount > 0 && timesSeen >= item.maxViewCount)
                {
                    continue;
                }

                if (currentIndex < item.minIndex)
                {
                    continue;
                }

                // At current index 10 with the item last shown at 7, two showings lie between, so
                // a minShowDelay of 3 skips the item. A lastIndex of -1 bypasses this check.
                int encountersSinceLast = currentIndex - lastIndex - 1;
                if (lastIndex >= 0 && encountersSinceLast < item.minShowDelay)
                {
                    continue;
                }

                int secondsSinceLast = (int)(GameManager.Instance.GetServerOrDeviceTime() - lastShowDateTime).TotalSeconds;
                if (secondsSinceLast < item.minTimeBetweenShows)
                {
                    continue;
                }

                // A video item is skipped until its video has loaded.
                if ((item.video != null) && (item.loadedVideo == null))
                {
                    continue;
                }

                if (item.canShow != null && !item.canShow())
                {
                    continue;
                }

                // The first eligible item with a priority of 10000 or more wins outright and stops
                // the scan.
                if (item.priority >= 10000)
                {
                    highDominanceItem = item;
                    break;
                }
                else
                {
                    candidates.Add(item);
                    accumulatedFrequency += item.priority;
                }

            }

            if (highDominanceItem != null)
            {
                nextItem = highDominanceItem;
                return;
            }

            // This is a weighted draw. With priorities 2 and 3, the draw is 1 to 5; values 1 to 2
            // pick the first item and 3 to 5 pick the second. With no candidates, the draw is 1,
            // the loop picks nothing, and nextItem is left unchanged.
            int randomValue = UnityEngine.Random.Range(1, accumulatedFrequency + 1);
            int frequencyAccumulation = 0;
            for (int i = 0; i < candidates.Count; i++)
            {
                PromotionItem item = candidates[i];
                frequencyAccumulation += item.priority;
                if (randomValue <= frequencyAccumulation)
                {
                    nextItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Each call records a showing and saves the game, so call it only once per display.
        /// </summary>
        public PromotionItem GetNextPromotionItem()
        {
            ShowItem();
            return nextItem;
        }

        void ShowItem()
        {
            PromotionSeenData seenData = null;
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItems.ContainsKey(nextItem.id))
            {
                seenData = SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItems[nextItem.id];
            }

            if (seenData == null)
            {
                seenData = new PromotionSeenData();
                SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItems.Add(nextItem.id, seenData);
            }

            // The item's lastIndex takes the count before the increment, so a count of 4 stores 4
            // and leaves the count at 5.
            seenData.lastDateTime = GameManager.Instance.GetServerOrDeviceTime();
            seenData.lastIndex = SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItemsCount++;
            seenData.times++;

            // Saving here stores the new showing before the bubble displays the item.
            SingletonBase<PlayerDataManager>.Instance.SaveGame();
        }
    }
}
