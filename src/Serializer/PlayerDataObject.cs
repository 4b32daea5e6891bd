/*
 * Holds the player's entire save state as one [Serializable] object: currencies, unlocked car,
 * level and helmet IDs, mission, challenge and event progress, timestamps, and nested objects such
 * as statistics, profile, daily reward, sale offer and settings. Fields marked [OptionalField] may
 * be absent from older saves, and deserialization then leaves them at their type default rather
 * than their initializer. The three currency methods share one path: apply the delta to the field,
 * call PlayerDataManager.Instance.SaveGame() at once, then report the change to
 * AnalyticsController as a "virtual_payment" for spending or a "reward" for gains. Purchased SKUs
 * live in a private list reachable only through a read-only getter and an append method.
 */
using System;
using Serializer;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Utils;
using UnityEngine;
using System.Collections;

namespace Serializer
{
    [Serializable]
    public class PlayerDataObject
    {
        /// <summary>
        /// Coin balance; AddCoins adds to it, saves and reports the change.
        /// </summary>
        public int coins;
        /// <summary>
        /// Key balance, changed by AddKeys the same way, with analytics labelled "Keys".
        /// </summary>
        public int keys;
        public double nextMissionSummonTime;
        /// <summary>
        /// [OptionalField] lets a save without this field still deserialize; the DateTime is then
        /// left at DateTime.MinValue.
        /// </summary>
        [OptionalField]
        public DateTime nextMissionSkipTime;
        public double nextFreeGiftSummonTime;
        public int missionsCompleted;
        public int currentHelmetP1;
        public int currentHelmetP2;
        /// <summary>
        /// Unlocked car IDs checked by HasItem(ItemType.Car, id); openLevelIds and openHelmetIds
        /// below serve Level and Helmet the same way.
        /// </summary>
        public SerializableSet<int> openCarIds = new SerializableSet<int>();
        public SerializableSet<int> openLevelIds = new SerializableSet<int>();
        public SerializableSet<int> openHelmetIds = new SerializableSet<int>();
        public SerializableDictionary<int, int> kothHighScores = new SerializableDictionary<int, int>();
        /// <summary>
        /// Created by the constructor, as are dailyReward, saleIAP and settings, so these four are
        /// non-null on a freshly constructed object.
        /// </summary>
        public Statistics statistics;
        /// <summary>
        /// currentMission, like playerProfile and dailyChallenge, is not created by the constructor
        /// and starts null on a new object.
        /// </summary>
        public Mission currentMission;
        public SaleIAP saleIAP;
        public bool fbLikeRewardReclaimed;
        public int missionSkipTime;
        public string playerIdString;
        public ArrayList missionPools;
        public DateTime lastVungleShowDate;
        public DateTime networkDateTimeReference;
        public long processorTimeReference;
        public int actualSpaceBikeLimit;
        public int bossMissionLimit;
        public bool alienBossDefeated;
        public int gameDifficulty;
        public PlayerProfile playerProfile;
        public DailyReward dailyReward;
        public Settings settings;
        [OptionalField]
        public string saveVersion;

#region Serializable variables for savegame version 1.1

        /// <summary>
        /// From here down every field is [OptionalField]: a save missing them deserializes with
        /// references null, numbers 0, bools false and DateTimes at MinValue, because field
        /// initializers do not run then.
        /// </summary>
        [OptionalField]
        public DailyChallenge dailyChallenge;
        [OptionalField]
        public DateTime superstarStadiumLastVisitDate;
        [OptionalField]
        public int seenPromotionItemsCount;
        [OptionalField]
        public int contentState;
		[OptionalField]
		public string countryCode;
        [OptionalField]
        public string playfabID;
        [OptionalField]
        public string deviceID;
		[OptionalField]
		public bool rateUsPopupShown;
		[OptionalField]
		public int prizeMachineRolls;
		[OptionalField]
		public bool StarterPackPurchased;
		[OptionalField]
		public DateTime StarterPackStartTime;
		[OptionalField]
		public bool HotWheelsPackPurchased;
        [OptionalField]
        public DateTime iapStoreLastVisitDate;

        /// <summary>
        /// Private so outside code can only append through SaveBoughtIap and read through
        /// GetBoughtIaps; [SerializeField] is Unity's marker for serializing a private field. When
        /// an older save lacks it the initializer is skipped and it can be null, which both
        /// accessors handle.
        /// </summary>
        [SerializeField]
        [OptionalField]
        private List<string> boughtIaps = new List<string>();

        [OptionalField] public int eventCurrency;
        [OptionalField] public RaidBossInfo RaidBossInfo;

        [OptionalField]
        public ArrayList pendingAchievementPopups = new ArrayList();
        #endregion

        #region Serializable variables for savegame version 1.2
        /// <summary>
        /// string.Empty only on a newly constructed object; null when loaded from a save without
        /// it. gameTheme behaves the same way.
        /// </summary>
        [OptionalField]
        public string nickname = string.Empty;
        [OptionalField]
        public List<string> previousDailyChallenges = new List<string>();
        [OptionalField]
        public List<string> completedDailyChallenges = new List<string>();
        [OptionalField]
        public SerializableSet<string> seenGuideItems = new SerializableSet<string>();
        [OptionalField]
        public SerializableSet<int> completedDailyMissions = new SerializableSet<int>();
        [OptionalField]
        public SerializableDictionary<int, PromotionSeenData> seenPromotionItems = new SerializableDictionary<int, PromotionSeenData>();
        [OptionalField]
        public SerializableSet<int> unlockedDailyMissions = new SerializableSet<int>();
        [OptionalField]
        public SerializableSet<int> unlockedEventMissions = new SerializableSet<int>();
        #endregion

        #region Bolt Hunt version 1.4
        /// <summary>
        /// A new player starts with 50 bolts, but a save read without this field gets 0, since the
        /// initializer is not applied during deserialization.
        /// </summary>
        [OptionalField]
        public int bolts = 50;
        #endregion

        #region Serializable variables for savegame version 1.5
        /// <summary>
        /// Session-based scheduler for a popup (see PopupShowSequence); null on a new object
        /// because nothing here creates it.
        /// </summary>
        [OptionalField]
        public PopupShowSequence coinpackPopupSequence;
        [OptionalField]
        public int consentAsked;
        #endregion

        [OptionalField] public DateTime eventTicketAdAvailableTime;
        [OptionalField] public DateTime eventInitialTicketsAvailableTime;
        [OptionalField] public DateTime startedPlayingTime;
        [OptionalField] public string gameTheme = string.Empty;
        [OptionalField] public int interstitialCounter;

        [OptionalField] public SerializableDictionary<int, MissionDataObject> MissionSaves = new SerializableDictionary<int, MissionDataObject>();
        [OptionalField] public SerializableSet<int> CompletedChestMissions = new SerializableSet<int>();
        /// <summary>
        /// Four int slots, all 0 on a new object; null after loading a save that lacks the field.
        /// </summary>
        [OptionalField] public int[] selectedBossCars = new int[4];
        
        /// <summary>
        /// Only these four nested objects are created here; the rest rely on field initializers or
        /// stay null. Formatter-based deserialization does not run this constructor.
        /// </summary>
        public PlayerDataObject()
        {
            statistics = new Statistics();
            dailyReward = new DailyReward();
            saleIAP = new SaleIAP();
            settings = new Settings();
        }

        /// <summary>
        /// Replaces a null list with an empty one first, so callers never get null. AsReadOnly
        /// returns a wrapper, not a copy: callers cannot add through it, yet later SaveBoughtIap
        /// calls show up in it.
        /// </summary>
        public IList<string> GetBoughtIaps()
        {
            if (boughtIaps == null)
            {
                boughtIaps = new List<string>();
            }
            return boughtIaps.AsReadOnly();
        }

        /// <summary>
        /// Appends without checking for duplicates, so the same sku recorded twice appears twice.
        /// It does not call SaveGame, so the entry is persisted only by a later save.
        /// </summary>
        public void SaveBoughtIap(string sku)
        {
            if (boughtIaps == null)
            {
                boughtIaps = new List<string>();
            }
            boughtIaps.Add(sku);
        }

        /// <summary>
        /// Any ItemType other than Car, Helmet or Level falls through and returns false.
        /// </summary>
        public bool HasItem(ItemType itemType, int id)
        {
            switch (itemType)
            {
                case ItemType.Car:
                    return openCarIds.Contains(id);
                case ItemType.Helmet:
                    return openHelmetIds.Contains(id);
                case ItemType.Level:
                    return openLevelIds.Contains(id);
            }

            return false;
        }

        /// <summary>
        /// Unlike AddCoins, no reason value suppresses analytics here: every non-zero amount is
        /// reported. The string reason goes out as item_name when spending and as reward_source
        /// when gaining, and is empty by default.
        /// </summary>
        public void AddKeys(int amount, string reason = "")
        {
            keys += amount;
            // Saves on every call, zero included, and before any analytics call, so the new
            // balance is persisted first.
            PlayerDataManager.Instance.SaveGame();
            // Spending is reported with amount_spent as the absolute value: AddKeys(-5, "unlock")
            // sends amount_spent 5 and item_name "unlock".
            if (amount < 0)
            {
                List<KeyValuePair<string, object>> virtualPaymentParameters = new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("xp_gained", "0"),
                    new KeyValuePair<string, object>("special_event_item", string.Empty),
                    new KeyValuePair<string, object>("amount_spent", amount * -1),
                    new KeyValuePair<string, object>("type_currency", "Keys"),
                    new KeyValuePair<string, object>("item_name", reason.ToString()),
                    new KeyValuePair<string, object>("item_rarity", string.Empty),
                    new KeyValuePair<string, object>("item_type", string.Empty)

                };
                AnalyticsController.GenericAnalyticsEvent("virtual_payment", virtualPaymentParameters);
            }
            else if(amount > 0)
            {
                // Gains send the raw amount; an amount of 0 matches neither branch, so it is saved
                // but not reported.
                List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("type", "Keys"),
                    new KeyValuePair<string, object>("name", "Keys"),
                    new KeyValuePair<string, object>("amount", amount),
                    new KeyValuePair<string, object>("reward_source", reason.ToString()),
                    new KeyValuePair<string, object>("reward_source_product_id", string.Empty),
                    new KeyValuePair<string, object>("was_duplicate", "false"),
                    new KeyValuePair<string, object>("rarity", string.Empty),
                    new KeyValuePair<string, object>("unlock_percentage", string.Empty)
                };
                AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
            }
        }

        /// <summary>
        /// Method for adding/substracting coins.
        /// </summary>
        /// <param name="amount">
        /// Can be negative if player spends coins.
        /// </param>
        /// <param name="reason">Enum explaining why coin was added or substracted.</param>
        /// <param name="IAPId">ID for IAP if reaosn is coinsource.iapPurchase</param>
        public void AddCoins(int amount, CoinSinkOrSource reason, string IAPId = "")
        {
            coins += amount;
            PlayerDataManager.Instance.SaveGame();
            // A change with reason InitialCoins updates the balance and saves but sends no
            // analytics event in either direction.
            if (reason != CoinSinkOrSource.InitialCoins)
            {
                if (amount < 0)
                {
                    // item_name carries the enum member's name from reason.ToString(), and
                    // amount_spent flips the sign, so -100 is sent as 100.
                    List<KeyValuePair<string, object>> virtualPaymentParameters = new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("xp_gained", "0"),
                    new KeyValuePair<string, object>("special_event_item", string.Empty),
                    new KeyValuePair<string, object>("amount_spent", amount * -1),
                    new KeyValuePair<string, object>("type_currency", "Coins"),
                    new KeyValuePair<string, object>("item_name", reason.ToString()),
                    new KeyValuePair<string, object>("item_rarity", string.Empty),
                    new KeyValuePair<string, object>("item_type", string.Empty)

                };
                    AnalyticsController.GenericAnalyticsEvent("virtual_payment", virtualPaymentParameters);
                }
                else if (amount > 0)
                {
                    // reward_source_product_id carries IAPId, which stays empty unless the caller
                    // passes one.
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("type", "Coins"),
                    new KeyValuePair<string, object>("name", "Coins"),
                    new KeyValuePair<string, object>("amount", amount),
                    new KeyValuePair<string, object>("reward_source", reason.ToString()),
                    new KeyValuePair<string, object>("reward_source_product_id", IAPId),
                    new KeyValuePair<string, object>("was_duplicate", "false"),
                    new KeyValuePair<string, object>("rarity", string.Empty),
                    new KeyValuePair<string, object>("unlock_percentage", string.Empty)
                };
                    AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
                }
            }
        }

        /// <summary>
        /// Same flow as AddCoins, with the currency labelled "Tickets" and InitialEventCurrency as
        /// the unreported reason, plus a TicketsChanged notification.
        /// </summary>
        public void AddEventCurrency(int amount, EventCurrencySinkOrSource reason, string IAPId = "")
        {
            eventCurrency += amount;
            PlayerDataManager.Instance.SaveGame();
            // TicketsChanged fires after the save with the delta, not the new total, for every
            // reason and amount including 0; the null check skips the call when nothing is
            // subscribed.
            if (PlayerDataManager.TicketsChanged != null)
            {
                PlayerDataManager.TicketsChanged(amount);
            }
            if (reason != EventCurrencySinkOrSource.InitialEventCurrency)
            {
                if (amount < 0)
                {
                    List<KeyValuePair<string, object>> virtualPaymentParameters = new List<KeyValuePair<string, object>>
                    {
                        new KeyValuePair<string, object>("xp_gained", "0"),
                        new KeyValuePair<string, object>("special_event_item", string.Empty),
                        new KeyValuePair<string, object>("amount_spent", amount * -1),
                        new KeyValuePair<string, object>("type_currency", "Tickets"),
                        new KeyValuePair<string, object>("item_name", reason.ToString()),
                        new KeyValuePair<string, object>("item_rarity", string.Empty),
                        new KeyValuePair<string, object>("item_type", string.Empty)

                    };
                    AnalyticsController.GenericAnalyticsEvent("virtual_payment", virtualPaymentParameters);
                }
                else if (amount > 0)
                {
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        new KeyValuePair<string, object>("type", "Tickets"),
                        new KeyValuePair<string, object>("name", "Tickets"),
                        new KeyValuePair<string, object>("amount", amount),
                        new KeyValuePair<string, object>("reward_source", reason.ToString()),
                        new KeyValuePair<string, object>("reward_source_product_id", IAPId),
                        new KeyValuePair<string, object>("was_duplicate", "false"),
                        new KeyValuePair<string, object>("rarity", string.Empty),
                        new KeyValuePair<string, object>("unlock_percentage", string.Empty)
                    };
                    AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
                }
            }
        }
    }
}
