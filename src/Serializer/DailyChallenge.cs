/*
 * Defines a daily challenge and tracks its progress during a match. Template challenges are built
 * with ChallengeWithAction and copied for each use with instantiatedChallenge, which makes a deep
 * copy through BinaryFormatter. Game code reports progress through SetConditionTypeUpTo or
 * IncreaseConditionTypeBy. Both ignore the report unless RequirementsMatched confirms the current
 * MatchSettings arena, cars and AI flags. They then update the matching end conditions and copy
 * victory progress into status. When a threshold is reached, a loss condition resets all progress,
 * while a victory condition calls Complete. Complete records the challenge in PlayerData, saves,
 * and refreshes any DailyChallengeUI in the scene.
 */
using Serializer;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


namespace Serializer
{
    [Serializable]
    public class DailyChallenge
    {
        public DateTime deadline;
        public string descriptionKey;
        public string[] descriptionReplaceStrings;
        /// <summary>
        /// status holds the latest amountComplete of a victory condition; while status is below
        /// requirement, the challenge is still open.
        /// </summary>
        public int requirement;
        public int status;
        public int itemId1;
        public int itemId2;
        public bool p1AIOn;
        /// <summary>
        /// This is compared for equality with MatchSettings in RequirementsMatched, so the default
        /// true means the challenge applies only when player two is AI-controlled.
        /// </summary>
        public bool p2AIOn = true;
        /// <summary>
        /// Zero means any arena. The two car IDs below follow the same wildcard rule.
        /// </summary>
        public int requiredArenaID;
        public int requiredP1CarID;
        public int requiredP2CarID;
        public bool allowMission;
        public Mission.Reward[] rewards;
        public Mission.EndCondition[] endConditions;
        public Action<DailyChallenge> instantiationAction;
        public Func<bool> allowed;
        /// <summary>
        /// OptionalField lets data saved before these fields existed still deserialize.
        /// BinaryFormatter runs no initializers, so missing fields come back as zero or false.
        /// </summary>
        [OptionalField]
        public int completedChallengesRequired;
        [OptionalField]
        public bool shootingCarRequired;

        /// <summary>
        /// The action runs once on the new instance and is not stored, unlike instantiationAction.
        /// </summary>
        public static DailyChallenge ChallengeWithAction(Action<DailyChallenge> action)
        {
            DailyChallenge challenge = new DailyChallenge();
            action(challenge);
            return challenge;        
        }

        /// <summary>
        /// Returns an independent copy, so progress made on the copy never changes the template.
        /// </summary>
        public DailyChallenge instantiatedChallenge()
        {
            var challenge = new DailyChallenge();

            var formatter = new BinaryFormatter();
            // Delegates can't be serialized on this runtime, so the copy is made without the
            // template's instantiationAction, which is then run on the copy.
            var action = instantiationAction;
            instantiationAction = null;
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                stream.Position = 0;
                challenge = (DailyChallenge)formatter.Deserialize(stream);
            }
            // Restoring the template's action means later copies still receive it.
            instantiationAction = action;

            if (challenge == null) return null;
            if (action != null) action(challenge);
            // Clearing the action on the copy keeps it from running again if the copy is itself
            // instantiated.
            challenge.instantiationAction = null;
            return challenge;
        }

        /// <summary>
        /// Joins the key and the three requirement IDs with "%". For example, descriptionKey "k",
        /// P1 car 3, P2 car 0 and arena 5 give "k%3%0%5". Complete stores this value in
        /// completedDailyChallenges.
        /// </summary>
        public string IdKey() {
            return descriptionKey + "%" + requiredP1CarID + "%" + requiredP2CarID + "%" + requiredArenaID;
        }

        /// <summary>
        /// Only Coins rewards are summed here; every other reward type adds nothing.
        /// </summary>
        public int CoinRewardAmount()
        {
            int amount = 0;
            foreach (var reward in rewards)
            {
                if (reward.type == Mission.RewardType.Coins)
                {
                    amount += reward.value;
                }
            }

            return amount;
        }

        public void SetConditionTypeUpTo(Mission.EndConditionType type, int amount)
        {
            GameManager gameManager = GameManager.Instance;
            if (RequirementsMatched() == false) return;

            foreach (var condition in endConditions)
            {
                // The three group selectors match by the win/loss flag, or match every condition.
                // Any other type matches only conditions of exactly that type.
                if (condition.type == type || (type == Mission.EndConditionType.AllWinConditions && condition.victoryCondition == true) ||
                    (type == Mission.EndConditionType.AllLossConditions && condition.victoryCondition == false) ||
                    (type == Mission.EndConditionType.AllConditions))
                {
                    // Math.Max keeps progress from going down, so a report lower than the current
                    // total has no effect.
                    condition.amountComplete = Math.Max(condition.amountComplete, amount);

                    if (condition.amountComplete >= condition.amountRequired)
                    {
                        // status is compared before it is updated below, so Complete fires only on
                        // the report that first crosses the threshold. For example, with
                        // requirement 3 and status 2, a win raised to 3 calls Complete, status
                        // then becomes 3, and later reports skip it.
                        if (status < requirement && !condition.victoryCondition)
                        {
                            Reset();
                        }
                        else if (status < requirement && condition.victoryCondition)
                        {
                            Complete();
                        }
                    }

                    if (condition.victoryCondition)
                        status = condition.amountComplete;
                }
            }
        }

        public void IncreaseConditionTypeBy(Mission.EndConditionType type, int amount)
        {
            GameManager gameManager = GameManager.Instance;
            if (RequirementsMatched() == false) return;

            foreach (var condition in endConditions)
            {
                if (condition.type == type || (type == Mission.EndConditionType.AllWinConditions && condition.victoryCondition == true) ||
                    (type == Mission.EndConditionType.AllLossConditions && condition.victoryCondition == false) ||
                    (type == Mission.EndConditionType.AllConditions))
                {
                    // Unlike SetConditionTypeUpTo, this adds amount to the running total, so
                    // repeated reports accumulate.
                    condition.amountComplete += amount;

                    if (condition.amountComplete >= condition.amountRequired)
                    {
                        if (status < requirement && !condition.victoryCondition )
                        {
                            Reset();
                        }
                        else if (status < requirement && condition.victoryCondition)
                        {
                            Complete();
                        }
                    }

                    if (condition.victoryCondition)
                        status = condition.amountComplete;
                }
            }
        }

        /// <summary>
        /// Every check reads the current MatchSettings. A challenge whose allowMission is false is
        /// ignored whenever MissionManager has an active mission.
        /// </summary>
        bool RequirementsMatched() {
            GameManager gameManager = GameManager.Instance;
            if (requiredArenaID != 0 && requiredArenaID != MatchSettings.Instance.level) return false;

            if (requiredP1CarID != 0 && requiredP1CarID != MatchSettings.Instance.P1Car) return false;

            if (requiredP2CarID != 0 && requiredP2CarID != MatchSettings.Instance.P2Car) return false;

            if (MatchSettings.Instance.p1AIOn == p1AIOn && MatchSettings.Instance.p2AIOn == p2AIOn && (MissionManager.Instance.Mission == null || allowMission == true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A triggered loss clears victory progress as well, so the challenge restarts from zero.
        /// </summary>
        void Reset() {
            status = 0;
            foreach (var condition in endConditions) {
                condition.amountComplete = 0;
            }
        }

        void Complete()
        {
            // Records the completion in PlayerData and saves it before touching any UI.
            PlayerDataManager.Instance.PlayerData.pendingAchievementPopups.Add(this);
            PlayerDataManager.Instance.PlayerData.statistics.DailyChallengesCompleted++;
            PlayerDataManager.Instance.PlayerData.completedDailyChallenges.Add(IdKey());
            PlayerDataManager.Instance.SaveGame();

            // The UI is optional; when none exists in the scene, only the saved data changes.
            DailyChallengeUI dailyChallengeUI = GameObject.FindObjectOfType<DailyChallengeUI>();
            if (dailyChallengeUI != null) {
                dailyChallengeUI.ShowCompleted();
            }

            Debug.Log("Daily challenge " + descriptionKey + " completed");
        }
    }
}
