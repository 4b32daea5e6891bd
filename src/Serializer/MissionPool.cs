/*
 * Holds the serializable state of one mission pool. Only progress fields persist through binary
 * serialization: unlock counts, completions, used and finished mission IDs, boss wins, lock state
 * and the active mission. Fields marked NonSerialized, such as the runtime mission list and the
 * display and pricing settings, come back at their default values after deserialization.
 * PoolWithAction creates an empty pool and lets the caller's action fill it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


namespace Serializer
{
    [Serializable]
    public class MissionPool
    {
        public MissionPoolType id;
        [NonSerialized]
        public List<RuntimeMission> missions;
        public Mission activeMission;
        public int missionsUnlocked = 1;
        /// <summary>
        /// This is an OptionalField, so data saved without it deserializes to 0, not to the
        /// initializer's 1.
        /// </summary>
        [OptionalField]
        public int hardcoreMissionsUnlocked = 1;
        public int missionsCompleted;
        public int missionsUntilBoss;
        [NonSerialized]
        public string nameKey;
        [NonSerialized]
        public int bossBattleFrequency;
        [NonSerialized]
        public int limitToOpen;
        public List<int> usedMissionIds;
        public bool lockOpened;
        [NonSerialized]
        public string cardName;
        [NonSerialized]
        public bool locked;
        [NonSerialized]
        public string lockedScreenBg;
        [NonSerialized]
        public int usedMissionListLength;
        [NonSerialized]
        public string musicFile;
        public int bossMissionsWon;
        [NonSerialized]
        public string scrollViewItemPrefabName;
        [NonSerialized]
        public int menuBackgroundLevelID;
        [NonSerialized]
        public int unlockPrice;
        public Utils.SerializableSet<int> finishedMissionIds;

        /// <summary>
        /// The action runs once on a fresh pool and is not stored on it.
        /// </summary>
        public static MissionPool PoolWithAction(Action<MissionPool> action)
        {
            MissionPool pool = new MissionPool();
            action(pool);
            return pool;
        }
    }
}
