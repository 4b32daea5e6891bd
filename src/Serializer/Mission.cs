/*
 * Describes one mission. This covers its setup (players, car, helmet and level pools, spawn and
 * round overrides), its win and loss end conditions, its rewards and its completion flags.
 * Template missions are built with MissionWithAction. instantiatedMission,
 * instantiatedHardcoreMission and MissionWithEncodedString produce fresh copies through
 * BinaryFormatter and then run the copy's instantiationAction. EncodedMission turns a mission into
 * a Base64 string for that last path. During play, SetConditionTypeUpTo and
 * IncreaseConditionTypeBy update the matching end conditions. A reached loss threshold may Reset
 * the mission, while a reached victory threshold calls Complete.
 */
using Serializer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


namespace Serializer
{
    [Serializable]
    public class Mission
    {
        //----------------------------------------------------------
        //object related fields
        //----------------------------------------------------------
        public bool active;
        public bool allowsHighScore;
        public int id;
        public int players;
        /// <summary>
        /// OptionalField lets older saved data that lacks a field still deserialize.
        /// BinaryFormatter runs no initializers, so a missing field comes back at its type default,
        /// not its initializer; for example, availableInChina comes back false.
        /// </summary>
        [OptionalField]
        public System.DateTime date;
        public Utils.GameMode gameMode;
        [OptionalField]
        public bool availableInChina = true;
        [OptionalField]
        public bool isHardcoreVersion;
        public string missionName;
        public string missionDescription;
        public string[] missionDescriptionReplaceStrings;

        //car pools for player1 and player2 cars
        public ArrayList carPoolP1;
        public ArrayList carPoolP2;
        public ArrayList alternativeCarPoolP2;
        public bool useAlternativeCarPool;
        public float customSpawnInterval;
        public bool useCustomSpawnInterval;
        public bool summonP2CarsAndHelmetsInOrder;
        public int p2PoolIndex;

        //helmet pools for player 1 and player 2 helmets
        public ArrayList helmetPoolP1;
        public ArrayList helmetPoolP2;
        public bool useInvisibleHelmetForP1;
        public bool useInvisibleHelmetForP2;

        //car to kill in a mission
        public int specificCarToKill;
        public int specificHelmetToKill;
        [OptionalField]
        public bool completeMissionOnPlayerDead;

        //level pool for player 1 and in future player 2 levels (levelIDs)
        public ArrayList levelPool;

        [OptionalField]
        public string helpText = string.Empty;
        [OptionalField]
        public Rarity rarity = Rarity.Common;

        public EndCondition[] endConditions;
        /// <summary>
        /// Reward entries are read by CoinRewardAmount, CoinRewardAmountWithAd, KeyRewardAmount and
        /// HasGiftReward.
        /// </summary>
        public Reward[] rewards;
        public bool rewardCollected;
        /// <summary>
        /// When a loss condition is reached, the mission calls Reset only if this is set.
        /// </summary>
        public bool resetOnFail;
        public bool completed;
        public bool victoryScreenShown;
        public bool victoryPopUpShown;
        public bool useImmuneHelmetP1;
        public bool useImmuneHelmetP2;
        public int missionVersion;
        public string musicFile;
        public RoundSettings roundSettingsOverride;
        public MissionPoolType poolId;
        [OptionalField]
        public bool epic;
        //This contains the hardcore version of the mission, if any
        [OptionalField]
        public Mission hardcoreVersion;
        /// <summary>
        /// This field is NonSerialized, so every copy made by the copy and decode methods below
        /// starts with it false.
        /// </summary>
        [NonSerialized]
        public bool firstCompletion;

        public string[] collectableLayouts;
        public string collectableObject;
        [OptionalField]
        public string customItemSpawnerLayoutName;
        [OptionalField]
        public bool collectablesSpawnInOrder;

        public Action<Mission> instantiationAction;

        public static Mission MissionWithAction (Action<Mission> action)
        {
            Mission mission = new Mission();
            action(mission);
            return mission;
        }

        /// <summary>
        /// Makes a deep copy by serializing this mission and deserializing the result, so the
        /// copy's end conditions and pools are separate objects from the template's. The copy's
        /// instantiationAction, if set, then runs on the copy.
        /// </summary>
        public Mission instantiatedMission()
        {
            var mission = new Mission();

            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                stream.Position = 0;
                mission = (Mission)formatter.Deserialize(stream);
            }

            if (mission == null) return null;
            if (mission.instantiationAction != null) mission.instantiationAction(mission);
            return mission;
        }

        [OptionalField]
        public int dayOffset;
        [OptionalField]
        public Utils.MissionTheme missionTheme;
        [OptionalField]
        public bool isRandomMission;

        [OptionalField]
        public bool useInvisibleCarP1;
        public bool useInvisibleCarP2;

        /// <summary>
        /// Makes the same kind of deep copy as instantiatedMission, but of hardcoreVersion rather
        /// than of this mission.
        /// </summary>
        public Mission instantiatedHardcoreMission()
        {
            var mission = new Mission();

            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, hardcoreVersion);
                stream.Position = 0;
                mission = (Mission)formatter.Deserialize(stream);
            }

            if (mission == null) return null;
            if (mission.instantiationAction != null) mission.instantiationAction(mission);
            return mission;
        }

        /// <summary>
        /// Serializes the whole mission and Base64-encodes the bytes; MissionWithEncodedString
        /// reverses this.
        /// </summary>
        public string EncodedMission()
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                // The stream is rewound so that ReadBytes returns everything that was written.
                stream.Position = 0;
                byte[] buff = null;
                BinaryReader reader = new BinaryReader(stream);
                buff = reader.ReadBytes((int)stream.Length);
                return Convert.ToBase64String(buff);
            }
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException for text that is not valid Base64. The
        /// decoded mission runs its own instantiationAction if it carries one.
        /// </summary>
        public static Mission MissionWithEncodedString(string encodedString, bool initialize)
        {
            byte[] buff = Convert.FromBase64String(encodedString);
            BinaryFormatter formatter = new BinaryFormatter();
            Mission decodedMission = null;
            using (var stream = new MemoryStream())
            {
                stream.Write(buff, 0, buff.Length);
                stream.Position = 0;
                decodedMission = (Mission)formatter.Deserialize(stream);
            }

            if (decodedMission == null) return null;
            if (decodedMission.instantiationAction != null) decodedMission.instantiationAction(decodedMission);

            return decodedMission;
        }

        /// <summary>
        /// Clears progress on every end condition, win and loss alike, and turns off the
        /// alternative car pool and the custom spawn interval. The completed flag is left as it is.
        /// </summary>
        public void Reset() {
            Debug.LogError("resersetst");
            foreach (var condition in endConditions) {
                condition.amountComplete = 0;
            }
            useAlternativeCarPool = false;
            useCustomSpawnInterval = false;
        }

        /// <summary>
        /// Adds up Coins rewards, plus CoinsByRarity looked up in RewardValues. The grind rates
        /// apply if MissionManager already counts this mission as completed; otherwise the
        /// first-time rates apply.
        /// </summary>
        public int CoinRewardAmount()
        {
            bool missionCompleted = MissionManager.Instance.IsMissionCompleted(id);
            int amount = 0;

            foreach (var reward in rewards)
            {
                if (reward.type == RewardType.Coins)
                {
                    amount += reward.value;
                }
                else if (reward.type == RewardType.CoinsByRarity)
                {
                    amount += GetCoinRewardByRarity(rarity, missionCompleted ? CoinRewardType.grind : CoinRewardType.firstTime);
                }
            }

            // Missions with an id above 20100 get 25 extra coins until they are completed. For
            // example, a Coins reward of 50 on id 20101 that is not yet completed gives 75.
            if (id > 20100 && !missionCompleted)
            {
                amount += 25;
            }

            return amount;
        }

        /// <summary>
        /// Mirrors CoinRewardAmount, but counts CoinsWithAdReward instead of Coins and uses the ad
        /// variants of the rarity rates.
        /// </summary>
        public int CoinRewardAmountWithAd()
        {
            bool missionCompleted = MissionManager.Instance.IsMissionCompleted(id);
            int amount = 0;

            foreach (var reward in rewards)
            {
                if (reward.type == RewardType.CoinsWithAdReward)
                {
                    amount += reward.value;
                }
                else if (reward.type == RewardType.CoinsByRarity)
                {
                    amount += GetCoinRewardByRarity(rarity, missionCompleted ? CoinRewardType.grindAd : CoinRewardType.firstTimeAd);
                }
            }

            if (id > 20100 && !missionCompleted)
            {
                amount += 25;
            }

            return amount;
        }

        /// <summary>
        /// Returns a quarter of CoinRewardAmount, rounded up to a multiple of 5. For example, 100
        /// gives 100/5=20, 20/4=5, ceil 5, times 5 = 25, while 30 gives 6/4=1.5, ceil 2, times 5 =
        /// 10.
        /// </summary>
        public int CoinRewardAmountForCompletedMission()
        {
            int coinReward = CoinRewardAmount();            
            float nextTenCoins = coinReward / 5.0f;
            return ((int)(Mathf.Ceil(nextTenCoins / 4f) * 5f));
        }

        public int KeyRewardAmount()
        {
            int amount = 0;

            foreach (var reward in rewards)
            {
                if (reward.type == RewardType.Keys)
                {
                    amount += reward.value;
                }
            }

            return amount;
        }

        /// <summary>
        /// Only car, helmet and level rewards, fixed or random, count as gifts; coins, keys and
        /// boss achievements do not.
        /// </summary>
        public bool HasGiftReward()
        {
            foreach (var reward in rewards)
            {
                if (reward.type == RewardType.Car ||
                    reward.type == RewardType.Helmet ||
                    reward.type == RewardType.Level ||
                    reward.type == RewardType.RandomCar ||
                    reward.type == RewardType.RandomHelmet ||
                    reward.type == RewardType.RandomLevel)
                {
                    return true;
                }
                
            }

            return false;
        }
        
        public enum RewardType
        {
            Coins,
            Car,
            Level,
            Helmet,
            Keys,
            BossAchievement,
            CoinsWithAdReward,
            CoinsByRarity,
            RandomCar,
            RandomHelmet,
            RandomLevel
        }

        /// <summary>
        /// Raises each matching condition to at least amount; a lower report never lowers progress.
        /// </summary>
        public void SetConditionTypeUpTo(EndConditionType type, int amount)
        {
            foreach (var condition in endConditions)
            {
                if (condition.type == type || (type == EndConditionType.AllWinConditions && condition.victoryCondition == true) ||
                    (type == EndConditionType.AllLossConditions && condition.victoryCondition == false) ||
                    (type == EndConditionType.AllConditions))
                {
                    condition.amountComplete = Math.Max(condition.amountComplete, amount);

                    if (condition.amountComplete >= condition.amountRequired)
                    {
                        // Without resetOnFail, a reached loss condition keeps its progress, so
                        // HasFailed reports true afterwards.
                        if (!completed && !condition.victoryCondition)
                        {
                            Debug.Log("SetConditionTypeTo: fail condition met");
                            if (resetOnFail)
                            {
                                Reset();
                            }
                        }
                        else if (!completed && condition.victoryCondition)
                        {
                            // Complete checks every condition itself, so one reached victory
                            // condition does not by itself finish the mission.
                            Complete();
                        }
                    }
                }
            }
        }

        public void IncreaseConditionTypeBy(EndConditionType type, int amount)
        {
            foreach (var condition in endConditions)
            {
                if (condition.type == type || (type == EndConditionType.AllWinConditions && condition.victoryCondition == true) ||
                    (type == EndConditionType.AllLossConditions && condition.victoryCondition == false) ||
                    (type == EndConditionType.AllConditions))
                {
                    // Adds to the running total, so repeated reports accumulate, unlike
                    // SetConditionTypeUpTo.
                    condition.amountComplete += amount;

                    if (condition.amountComplete >= condition.amountRequired)
                    {
                        if (!completed && !condition.victoryCondition)
                        {
                            string missionName = string.Empty;
                            // Generated missions are named from their date as year-month-day, with
                            // no zero padding.
                            if (isRandomMission)
                            {
                                //generated mission
                                missionName = "GeneratedMission_" + date.Year + "-" + date.Month + "-" + date.Day;
                            }
                            else
                            {
                                //normal mission
                                missionName = this.missionName;
                            }

                            List<System.Collections.Generic.KeyValuePair<string, object>> parameters = new List<System.Collections.Generic.KeyValuePair<string, object>>
                        {
                        new System.Collections.Generic.KeyValuePair<string, object>("Mission_name", missionName),
                        };

                            AnalyticsController.GenericAnalyticsEvent("MissionFailed", parameters);

                            if (resetOnFail)
                            {
                                Reset();
                            }
                        }
                        else if (!completed && condition.victoryCondition)
                        {
                            Complete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets completed only when every victory condition has reached its required amount and no
        /// loss condition has. For example, with WinRounds 3 met but CollectItems at 2 of 5, it
        /// returns early and leaves completed false.
        /// </summary>
        protected void Complete()
        {
            if (completed) return;

            //we need to check all of the complete conditions -if there is no failure one, just check if they're all finished
            foreach (var condition in endConditions)
            {
                if (condition.victoryCondition)
                {
                    if (condition.amountComplete < condition.amountRequired)
                    {
                        Debug.Log("Completed: Not all victory condition met");
                        return;
                    }
                }
                else
                {
                    if (condition.amountComplete >= condition.amountRequired)
                    {
                        Debug.Log("Completed: fail condition met");
                        return;
                    }
                }
            }
            
            completed = true;
            Debug.Log("Mission completed: " + missionName);
        }

        /// <summary>
        /// Reports true as soon as any loss condition has reached its required amount; victory
        /// conditions are not consulted.
        /// </summary>
        public bool HasFailed()
        {
            foreach (var condition in endConditions)
            {
                if (!condition.victoryCondition && condition.amountComplete >= condition.amountRequired)
                {
                    return  true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// The ad variants add the video bonus on top of the base rate. A value not listed in
        /// CoinRewardType returns 0.
        /// </summary>
        private int GetCoinRewardByRarity(Rarity rarity, CoinRewardType coinRewardType)
        {
            int amount = 0;
            if (coinRewardType == CoinRewardType.firstTime)
            {
                amount = RewardValues.Get1TimeCoinRewardForRarity(rarity);
            }
            else if (coinRewardType == CoinRewardType.firstTimeAd)
            {
                amount = RewardValues.Get1TimeCoinRewardForRarity(rarity) + RewardValues.Get1TimeVideoBonusForRarity(rarity);
            }
            else if (coinRewardType == CoinRewardType.grind)
            {
                amount = RewardValues.GetGrindCoinRewardForRarity(rarity);
            }
            else if (coinRewardType == CoinRewardType.grindAd)
            {
                amount = RewardValues.GetGrindCoinRewardForRarity(rarity) + RewardValues.GetGrindVideoBonusForRarity(rarity);
            }

            return amount;
        }

        public enum CoinRewardType
        {
            firstTime,
            firstTimeAd,
            grind,
            grindAd,
        }

        [Serializable]
        public class Reward
        {
            public RewardType type;
            public int value;

            public Reward( )
            {
            }

            public Reward(RewardType type, int value)
            {
                this.type = type;
                this.value = value;
            }
        }

        [Serializable]
        public class EndCondition
        {
            public EndConditionType type;
            /// <summary>
            /// Defaults to true, so a condition built with the parameterless constructor counts as
            /// a win condition.
            /// </summary>
            public bool victoryCondition = true;
            public int amountRequired;
            public int amountComplete;

            public EndCondition() { }

            public EndCondition(bool victoryCondition, EndConditionType type, int requiredAmount)
            {
                this.victoryCondition = victoryCondition;
                this.type = type;
                this.amountRequired = requiredAmount;
            }
        }

        /// <summary>
        /// The first three values are selectors that the update methods use to match groups of
        /// conditions, not types tracked on a condition.
        /// </summary>
        public enum EndConditionType
        {
            AllWinConditions,
            AllLossConditions,
            AllConditions,
            WinRounds,
            LoseRounds,
            WinGames,
            LoseGames,
            CollectItems,
            KothScore,
            KillBoss, //using traditional boss
            KillSpecificEnemy, //using car ID associated to it
            SmashHelmets,
            HeadShots,
            WaterKills,
            SawbladeKills,
            FlawlessVictories,
            CompleteMissions,
            LoseItems,
            FootballGoals,
            FootballOpponentGoals,
        }
    }
}
