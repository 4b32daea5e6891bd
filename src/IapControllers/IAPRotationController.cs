/*
 * Builds the ordered offer list for a store tab, rebuilding it from scratch on each GetIAPList
 * call. UpdateSetList first takes the default store's offers at priority 0, then offers from each
 * time-based set active on GameManager.Instance.today at that set's SetPriority. Offers the player
 * fully owns, or that fail a SKU-specific check, are swapped for a same-category fill offer.
 * CreateIapDictionary then groups the result by category, and OrderIapList sorts the requested
 * category by Priority descending, then WithinSetPriority ascending. Those priorities are written
 * onto the assets during UpdateSetList, so the calls must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IapControllers
{
    public class IAPRotationController : MonoBehaviour
    {
        /// <summary>
        /// Always-on offer set. Its offers get Priority 0 no matter what SetPriority the asset
        /// holds.
        /// </summary>
        [SerializeField] private IAPSetTimeTemplate DefaultStore;

        /// <summary>
        /// Null until the first GetIAPList call, then replaced by a new list on every call.
        /// </summary>
        private List<IAPContentInfo> CurrentlyActiveIaps = null;

        [SerializeField] private IAPSetTimeTemplate[] _setTemplates;

        /// <summary>
        /// Rebuilt on every GetIAPList call from CurrentlyActiveIaps.
        /// </summary>
        private Dictionary<Utils.IAPTabCategory, List<IAPContentInfo>> TabDictionary = null;

        /// <summary>
        /// Inspector switch that logs, for each day of the current month, which timed sets are
        /// active.
        /// </summary>
        [SerializeField] private bool PrintIapInformation;

        public IAPSetTimeTemplate[] SetTemplates
        {
            get { return _setTemplates; }
        }

        public IAPContentInfo[] GetIAPList(Utils.IAPTabCategory category)
        {
            // UpdateSetList must run first because CreateIapDictionary reads the list it builds.
            UpdateSetList();
            CreateIapDictionary();
            if (PrintIapInformation)
            {
                PrintIapInfo();
            }

            // A category with no offers gets an empty array. Present keys always hold at least one
            // offer, because entries are created with their first element.
            if (TabDictionary.ContainsKey(category))
            {
                // Sorts the dictionary's own list in place before copying it to an array.
                var iapList = OrderIapList(TabDictionary[category]);

                return iapList;
            }

            return new IAPContentInfo[0];
        }

        /// <summary>
        /// Groups offers by Category, keeping their insertion order within each group.
        /// </summary>
        private void CreateIapDictionary()
        {
            TabDictionary = new Dictionary<Utils.IAPTabCategory, List<IAPContentInfo>>();
            foreach (var iapContentInfo in CurrentlyActiveIaps)
            {
                if (TabDictionary.ContainsKey(iapContentInfo.Category))
                {
                    TabDictionary[iapContentInfo.Category].Add(iapContentInfo);
                }
                else
                {
                    TabDictionary.Add(iapContentInfo.Category, new List<IAPContentInfo>() {iapContentInfo});
                }
            }
        }

        /// <summary>
        /// Returns true if any non-empty content group has an item the player lacks, or if the
        /// offer grants no cars, helmets or arenas at all. Ownership is checked by looking up the
        /// enum's int value in the PlayerData id lists. Example: an offer with two cars of which
        /// one is owned gives 2 &gt; 1, so true. Owning both, with no helmets or arenas, gives
        /// false.
        /// </summary>
        private bool PlayerDoesNotOwnAllContent(IAPContentInfo iap)
        {
            var carsOwned = 0;
            var helmetsOwned = 0;
            var arenasOwned = 0;
            //Check if theres new content
            foreach (var car in iap.CarContent)
            {
                if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains((int) car))
                {
                    carsOwned++;
                }
            }

            foreach (var helmet in iap.HelmetContent)
            {
                if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains((int) helmet))
                {
                    helmetsOwned++;
                }
            }


            foreach (var arena in iap.ArenaContent)
            {
                if (PlayerDataManager.Instance.PlayerData.openLevelIds.Contains((int) arena))
                {
                    arenasOwned++;
                }
            }


            bool HasNewContent = false;
            if (iap.CarContent.Length > 0 && iap.CarContent.Length > carsOwned)
            {
                HasNewContent = true;
            }

            if (iap.HelmetContent.Length > 0 && iap.HelmetContent.Length > helmetsOwned)
            {
                HasNewContent = true;
            }

            if (iap.ArenaContent.Length > 0 && iap.ArenaContent.Length > arenasOwned)
            {
                HasNewContent = true;
            }

            // Offers granting only coins or event currency always count as new, so they are never
            // swapped out by this test.
            if (iap.CarContent.Length == 0 && iap.HelmetContent.Length == 0 && iap.ArenaContent.Length == 0)
            {
                HasNewContent = true;
            }


            if (HasNewContent)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Offers without the special flag always pass. Flagged offers are checked by SKU, and a
        /// flagged SKU not listed here also passes.
        /// </summary>
        private bool CheckSpecialConditions(IAPContentInfo iap)
        {
            if (iap.HasSpecialAvailabilityRequirement)
            {
                switch (iap.IAPSKUString)
                {
                    case "sku_starter_pack":
                        // While the starter pack is active, its first check stores the current
                        // server time converted to PST as the pack's start time. The default
                        // DateTime value means no time has been stored yet. Both branches show the
                        // offer, so a simple GetIAPList call stamps the start time.
                        if (DriveAheadStoreAssets.IsStarterPackActive())
                        {
                            if (PlayerDataManager.Instance.PlayerData.StarterPackStartTime.Equals(default(DateTime)))
                            {
                                DateTime networkNow = GameManager.Instance.GetRawServerTime();
                                DateTime nowPst = TimeManager.networkTimeToPst(networkNow);
                                PlayerDataManager.Instance.PlayerData.StarterPackStartTime = nowPst;
                                return true;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    case "sku_facebookButton" :
                        // The offer is hidden once fbLikeRewardReclaimed is set.
                        if (PlayerDataManager.Instance.PlayerData.fbLikeRewardReclaimed)
                        {
                            return false;
                        }
                        return true;
                    default:

                        return true;
                }
            }
            else
            {
                return true;
            }
        }


        private IAPContentInfo[] OrderIapList(List<IAPContentInfo> iaps)
        {
            // Example: A(Priority 5, Within 1), B(5, 0) and C(0, 0) sort as B, A, C. List.Sort is
            // not stable, so offers with equal keys can come out in any order.
            iaps.Sort((IAPContentInfo x, IAPContentInfo y) =>
            {
                if (x.Priority > y.Priority)
                {
                    return -1;
                }
                else if (x.Priority < y.Priority)
                {
                    return 1;
                }
                else if (x.WithinSetPriority < y.WithinSetPriority)
                {
                    return -1;
                }
                else if (x.WithinSetPriority > y.WithinSetPriority)
                {
                    return 1;
                }

                return 0;
            });

            // First() needs a non-empty list; GetIAPList only passes lists created with at least
            // one element.
            Debug.Log("Highest priority is: " + iaps.First().name, null);
            return iaps.ToArray();
        }


        private void UpdateSetList()
        {
            CurrentlyActiveIaps = new List<IAPContentInfo>();


            //Add default IAPContent:
            int defaultWithInSetPriority = 0;
            // Each default slot is either kept, getting Priority 0 and the next within-set index,
            // or replaced by the first fill offer that matches. A match has the same category, is
            // not already listed, is not fully owned and passes the special check. If no fill
            // offer matches, the slot is dropped.
            foreach (var iapContentInfo in DefaultStore.IapContent)
            {
                if (PlayerDoesNotOwnAllContent(iapContentInfo) && CheckSpecialConditions(iapContentInfo))
                {
                    iapContentInfo.Priority = 0;
                    iapContentInfo.WithinSetPriority = defaultWithInSetPriority;
                    defaultWithInSetPriority++;
                    CurrentlyActiveIaps.Add(iapContentInfo);
                }
                else
                {
                    foreach (var iapFillContentInfo in DefaultStore.FillContent)
                    {
                        // Contains uses the SKU-based equality, so a fill offer whose SKU is
                        // already listed is skipped.
                        if (iapFillContentInfo.Category == iapContentInfo.Category && !CurrentlyActiveIaps.Contains(iapFillContentInfo))
                        {
                            if (PlayerDoesNotOwnAllContent(iapFillContentInfo))
                            {
                                if (CheckSpecialConditions(iapFillContentInfo))
                                {
                                    Debug.Log("Changing " + iapContentInfo.name + " to " + iapFillContentInfo.name, null);
                                    iapFillContentInfo.Priority = 0;
                                    iapFillContentInfo.WithinSetPriority = defaultWithInSetPriority;
                                    defaultWithInSetPriority++;
                                    CurrentlyActiveIaps.Add(iapFillContentInfo);
                                    break;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
            }


            //Time based offerings
            foreach (var iapTemplate in SetTemplates)
            {
                // The within-set counter restarts for each template. It advances for every valid,
                // non-duplicate candidate, even a big offer that CanAddBigIAP then rejects, so
                // indices may have gaps. Only their relative order matters.
                int withInSetPriority = 0;
                if (iapTemplate.isActive(GameManager.Instance.today))
                {
                    for (int i = 0; i < iapTemplate.IapContent.Length; i++)
                    {
                        IAPContentInfo iapContentInfo = iapTemplate.IapContent[i];
                        bool isValid = true;
                        // A failing offer is swapped for the first same-category fill offer that
                        // is not fully owned and passes the special check. Unlike the default
                        // path, this search does not skip fill offers already listed; the
                        // duplicate test below catches those. With no match, isValid stays false
                        // and the slot is dropped.
                        if (!PlayerDoesNotOwnAllContent(iapContentInfo) || !CheckSpecialConditions(iapContentInfo))
                        {
                            isValid = false;
                            //First match wins (first the fill content)
                            foreach (var iapFillContentInfo in iapTemplate.FillContent)
                            {
                                if (iapFillContentInfo.Category == iapContentInfo.Category)
                                {
                                    if (PlayerDoesNotOwnAllContent(iapFillContentInfo))
                                    {
                                        if (CheckSpecialConditions(iapFillContentInfo))
                                        {
                                            Debug.Log("Changing " + iapContentInfo.name + " to " +
                                                      iapFillContentInfo.name, null);
                                            iapContentInfo = iapFillContentInfo;
                                            isValid = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        if (isValid)
                        {
                            // Duplicates are skipped before their priorities are rewritten, so an
                            // offer listed earlier keeps the priorities from its first placement,
                            // for example Priority 0 from the default store.
                            if (CurrentlyActiveIaps.Contains(iapContentInfo))
                            {
                                Debug.Log("Iap already added, not adding again", null);
                                continue;
                            }

                            // Writes onto the shared asset instance; OrderIapList later reads
                            // these values.
                            iapContentInfo.Priority = iapTemplate.SetPriority;
                            iapContentInfo.WithinSetPriority = withInSetPriority;
                            withInSetPriority++;
                            Debug.Log("Adding iap " + iapContentInfo.name, null);
                            // Big offers go through CanAddBigIAP, which may remove an existing big
                            // offer of lower priority.
                            if (iapContentInfo.IsBigIap)
                            {
                                //Replace current big IAP if it exists
                                if (CanAddBigIAP(iapContentInfo))
                                {
                                    CurrentlyActiveIaps.Add(iapContentInfo);
                                }
                            }
                            else
                            {
                                CurrentlyActiveIaps.Add(iapContentInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks through the current list for big offers in the candidate's category. If any has a
        /// lower Priority than the candidate, the last such one is removed and the method returns
        /// true. If none exist in that category, it returns true. Otherwise it returns false.
        /// Example: an existing big offer at Priority 0 and a candidate at 3 means the old one is
        /// removed. An existing one at 5, or at an equal 3, means the candidate is rejected.
        /// </summary>
        private bool CanAddBigIAP(IAPContentInfo iap)
        {
            int indexToReplace = -1;
            bool categoryInList = false;
            for (var i = 0; i < CurrentlyActiveIaps.Count; i++)
            {
                var iapContentInfo = CurrentlyActiveIaps[i];
                if (iapContentInfo.Category == iap.Category && iapContentInfo.IsBigIap)
                {
                    categoryInList = true;
                    if (iapContentInfo.Priority < iap.Priority)
                    {
                        Debug.Log("Replacing " + iapContentInfo.name + " priority  is: " + iapContentInfo.Priority, null);
                        Debug.Log("Replacee " + iap.name + " priority  is: " + iap.Priority, null);
                        indexToReplace = i;
                    }
                }
            }

            
            if (indexToReplace != -1)
            {
                CurrentlyActiveIaps.RemoveAt(indexToReplace);
                return true;
            }
            else
            {
                if (!categoryInList)
                    return true;
            }


            return false;
        }

        /// <summary>
        /// Builds a one-line-per-day calendar for the month of GameManager.Instance.today, listing
        /// the timed sets whose isActive is true at midnight of that day.
        /// </summary>
        private void PrintIapInfo()
        {
            var daysInMonth = DateTime.DaysInMonth(GameManager.Instance.today.Year, GameManager.Instance.today.Month);

            string dateInfoString = "Iaps Active this month\n";
            for (int i = 1; i <= daysInMonth; i++)
            {
                // Midnight of day i. Since a window opens at 00:00 on its start day, that start
                // day is listed as active.
                DateTime now = new DateTime(GameManager.Instance.today.Year, GameManager.Instance.today.Month, i);

                string calendarLine = now.ToShortDateString() + " ";
                foreach (var iapTemplate in SetTemplates)
                {
                    if (iapTemplate.isActive(now))
                    {
                        calendarLine += iapTemplate.name + ", ";
                    }
                }

                dateInfoString += (calendarLine + "\n");
            }

            Debug.Log(dateInfoString, null);
        }
    }
}
