/*
 * Keeps a player's lifetime counters and per-car tallies in a serializable object, and pushes many
 * changes outward as they happen. Most int property setters store the new total and then hand it
 * to the GameManager singleton's AchievementManager. Several also advance the current daily
 * challenge when one exists. Two dictionaries map car IDs to counts, one for cars played and one
 * for kills by a nemesis car. Each increment recomputes a cached string holding the leading car's
 * localization key. These setters therefore need GameManager.Instance and its AchievementManager
 * to be available whenever they run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Utils;

namespace Serializer
{
	[System.Serializable]
	public class Statistics
	{	
		public int gamesPlayed1PScore;
		public int gamesPlayed2PScore;
		public int gamesPlayed1PKot;
        public float kotAverageScore;
		public int gamesWon1PScore;
		public int helmetSmashed;
		public int missionCompleted;
		/// <summary>
		/// OptionalField lets serialized data that lacks these fields still load, leaving them at
		/// 0.
		/// </summary>
		[OptionalField]
		public int superstarMissionCompleted;
		[OptionalField]
		public int hardcoreMissionCompleted;
		public int killedByMeteor;
		public int killedByWater;
		public int flawlessVictories;
		public int unicornsKilled;
		[OptionalField]
		public int headshots;
		[OptionalField]
		public int dailyChallengesCompleted;
		public float openCarsPercentage;
		public float openArenasPercentage;
		public float openHelmetsPercentage;
		public float totalPlayTimeHours;
		public string favoriteCar;
		public string deadliestNemesis;

        /// <summary>
        /// Keyed by car ID, with a count as the value. The constructor creates both, and several
        /// methods below re-create them when they are null.
        /// </summary>
        public SerializableDictionary<int, int> favoriteCarDict;
        public SerializableDictionary<int, int> deadliestNemesisDict;

        /// <summary>
        /// Private and reached only through GetSessionCount and IncreaseSessionCount.
        /// SerializeField keeps it in Unity serialization, and OptionalField tolerates data that
        /// lacks it.
        /// </summary>
        [SerializeField][OptionalField]
		private int _sessionCount;

		public Statistics()
		{	
            deadliestNemesisDict = new  SerializableDictionary<int, int>();
            favoriteCarDict      = new  SerializableDictionary<int, int>(); 	
		}

		public int GetSessionCount(){
			return _sessionCount;
		}

		public void IncreaseSessionCount(){
			_sessionCount++;
		}

		public int GamesPlayed1PScore
		{
			get{ return gamesPlayed1PScore; }
			set{ gamesPlayed1PScore = value; }
		}

		/// <summary>
		/// Pushes the new total, not a delta, to the achievement; most setters below repeat this
		/// pattern.
		/// </summary>
		public int GamesPlayed2PScore
		{
			get{ return gamesPlayed2PScore; }
			set
			{
				gamesPlayed2PScore = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.LocalMultiplayerGames, gamesPlayed2PScore);
			}
		}

		public int GamesPlayed1PKot
		{
			get{ return gamesPlayed1PKot; }
			set{ gamesPlayed1PKot = value; }
		}

        public float KotAverageScore
        {
            get { return kotAverageScore; }
            set { kotAverageScore = value; }
        }

        public int GamesWon1PScore
		{
			get{ return gamesWon1PScore; }
			set
			{
				gamesWon1PScore = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinGame, gamesWon1PScore);
			}
		}

		public int HelmetSmashed
		{
			get{ return helmetSmashed; }
			set
			{
				// The delta is taken before the field is overwritten. Only a positive change
				// reaches the daily challenge, so going from 10 to 13 adds 3, while lowering or
				// re-setting the value adds nothing. The achievement still gets the absolute total
				// either way.
				int deltaSmashes = value - helmetSmashed;
				helmetSmashed = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.SmashHelmets, helmetSmashed);

				if(gameManager.CurrentDailyChallenge != null && deltaSmashes > 0)
				{
					gameManager.CurrentDailyChallenge.IncreaseConditionTypeBy(Mission.EndConditionType.SmashHelmets, deltaSmashes);
				}
			}
		}

		public int MissionCompleted
		{
			get{ return missionCompleted; }
			set
			{
				missionCompleted = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.MissionsCompleted, missionCompleted);

				// Unlike HelmetSmashed, the daily challenge is advanced by exactly 1 per set
				// whatever the difference, so setting this from 4 to 6 in one step counts as a
				// single mission there.
				if(gameManager.CurrentDailyChallenge != null)
				{
					gameManager.CurrentDailyChallenge.IncreaseConditionTypeBy(Mission.EndConditionType.CompleteMissions, 1);
				}
			}
		}

		public int SuperStarMissionCompleted
		{
			get{ return superstarMissionCompleted; }
			set
			{
				superstarMissionCompleted = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.SuperStarMissionsCompleted, superstarMissionCompleted);
			}
		}

		public int HardcoreMissionCompleted
		{
			get{ return hardcoreMissionCompleted; }
			set
			{
				hardcoreMissionCompleted = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HardcoreMissionsCompleted, hardcoreMissionCompleted);
			}
		}

		public int KilledByMeteor
		{
			get{ return killedByMeteor; }
			set
			{
				killedByMeteor = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HitByAsteroid, killedByMeteor);
			}
		}

		public int KilledByWater
		{
			get{ return killedByWater; }
			// Plain store: water deaths update no achievement or challenge.
			set{ killedByWater = value; }
		}

		public int FlawlessVictories
		{
			get{ return flawlessVictories; }
			set
			{
				flawlessVictories = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.FlawlessVictory, flawlessVictories);
			
				// Uses the same fixed +1 per set as MissionCompleted; Headshots below follows it
				// too.
				if(gameManager.CurrentDailyChallenge != null)
				{
					gameManager.CurrentDailyChallenge.IncreaseConditionTypeBy(Mission.EndConditionType.FlawlessVictories, 1);
				}
			}
		}

		public int UnicornsKilled
		{
			get{ return unicornsKilled; }
			set
			{
				unicornsKilled = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.KillUnicorns, unicornsKilled);
			}
		}

		public int Headshots
		{
			get{ return headshots; }
			set
			{
				headshots = value;
				GameManager gameManager = SingletonBase<GameManager>.Instance;
				gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HeadShots, headshots);

				if(gameManager.CurrentDailyChallenge != null)
				{
					gameManager.CurrentDailyChallenge.IncreaseConditionTypeBy(Mission.EndConditionType.HeadShots, 1);
				}
			}
		}

		/// <summary>
		/// These remaining properties only store and return their field.
		/// </summary>
		public int DailyChallengesCompleted
		{
			get{ return dailyChallengesCompleted; }
			set{ dailyChallengesCompleted = value; }
		}

		public float OpenCarsPercentage
		{
			get{ return openCarsPercentage; }
			set{ openCarsPercentage = value; }
		}

		public float OpenArenasPercentage
		{
			get{ return openArenasPercentage; }
			set{ openArenasPercentage = value; }
		}

		public float OpenHelmetsPercentage
		{
			get{ return openHelmetsPercentage; }
			set{ openHelmetsPercentage = value; }
		}

		public float TotalPlayTimeHours
		{
			get{ return totalPlayTimeHours; }
			set{ totalPlayTimeHours = value; }
		}

		/// <summary>
		/// Counts one more play of carID, creating the entry at 1 on first play. It then refreshes
		/// favoriteCar, so the cached key stays in step with the dictionary.
		/// </summary>
		public void IncreasePlayTimesToCar(int carID)
		{
            if (favoriteCarDict == null)
            {
                favoriteCarDict = new SerializableDictionary<int, int>();
            }

            if (favoriteCarDict.ContainsKey(carID)){
                favoriteCarDict[carID]++;
			}else{
                favoriteCarDict.Add(carID, 1);
			}

			favoriteCar = FavoriteCar();
		}

		/// <summary>
		/// Returns the car ID with the highest count, or -1 when the dictionary is empty. The
		/// strict &gt; keeps the first key reached in enumeration order when counts tie.
		/// </summary>
		public int WhichCarIsFavorite()
		{
			int max = -1;
			int idOfMaxSoFar = -1;
            foreach (var thisPair in favoriteCarDict)
            {
                if (favoriteCarDict[thisPair.Key] > max)
                {
                    max = favoriteCarDict[thisPair.Key];
                    idOfMaxSoFar = thisPair.Key;
                }
			}
			return idOfMaxSoFar;
		}

		/// <summary>
		/// Runs the same scan as WhichCarIsFavorite, then maps the winner to its car's localization
		/// key through GameManager.GetCar. Only IDs above 0 are looked up, so an empty or null
		/// dictionary, or a winner of 0 or below, gives an empty string. Example: {2:4, 5:7} picks
		/// 5 and returns car 5's key.
		/// </summary>
		public string FavoriteCar()
		{
            if (favoriteCarDict != null)
            {
				int max = -1;
				int idOfMaxSoFar = -1;
                foreach (var thisPair in favoriteCarDict)
                {
                    if (favoriteCarDict[thisPair.Key] > max)
                    {
                        max = favoriteCarDict[thisPair.Key];
                        idOfMaxSoFar = thisPair.Key;
                    }
                }
                if(idOfMaxSoFar > 0)
                {
                    return SingletonBase<GameManager>.Instance.GetCar(idOfMaxSoFar).localizationKey;
                }
                else
                {
                    return string.Empty;
                }
            }else
            {
				return string.Empty;
            }
        }

		public string NemesisCar()
		{
            if (deadliestNemesisDict != null)
            {
                // Key 0 is dropped before the scan, so kills recorded against ID 0 never make a
                // nemesis. With {0:9, 3:2, 7:5}, the 0 entry is removed and car 7 wins. This
                // removal changes the stored dictionary, not just this result.
                if (deadliestNemesisDict.ContainsKey(0))
                {
                    deadliestNemesisDict.Remove(0);
                }
                
                int max = -1;
                int idOfMaxSoFar = -1;
                foreach (var thisPair in deadliestNemesisDict)
                {
                    if (deadliestNemesisDict[thisPair.Key] > max)
                    {
                        max = deadliestNemesisDict[thisPair.Key];
                        idOfMaxSoFar = thisPair.Key;
                    }
                }

                if(idOfMaxSoFar > 0)
                {
                    return SingletonBase<GameManager>.Instance.GetCar(idOfMaxSoFar).localizationKey;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                Debug.Log("nemesis dictionary null");
                return string.Empty;
            }
		}

		/// <summary>
		/// Mirrors IncreasePlayTimesToCar: adds one kill for carID, then refreshes
		/// deadliestNemesis, which also purges key 0 through NemesisCar.
		/// </summary>
		public void AddKillToNemesis(int carID)
		{ 
            if (deadliestNemesisDict == null)
            {
                deadliestNemesisDict = new SerializableDictionary<int, int>();
            }

            if (deadliestNemesisDict.ContainsKey(carID)){
                deadliestNemesisDict[carID]++;
			}
			else
            {
                deadliestNemesisDict.Add(carID, 1);
			}

			deadliestNemesis = NemesisCar();
		}

		/// <summary>
		/// Returns the raw winning ID, or -1 when empty. It does not remove key 0 itself, though
		/// AddKillToNemesis already purges it on every kill.
		/// </summary>
		public int WhoIsYourNemesis()
        {
            if (deadliestNemesisDict == null)
            {
                deadliestNemesisDict = new SerializableDictionary<int, int>();
            }

            int max = -1;
            int idOfMaxSoFar = -1;

            foreach (var thisPair in deadliestNemesisDict)
            {
                if (deadliestNemesisDict[thisPair.Key] > max)
                {
                    max = deadliestNemesisDict[thisPair.Key];
                    idOfMaxSoFar = thisPair.Key;
                }
            }
           
            return idOfMaxSoFar;
		}
	}
}
