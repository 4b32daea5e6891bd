/*
 * Decides which cars, helmets, levels and rewards the game may offer, based on the player's saved
 * content state or country code. updateContentManager sets the normal-content and ads flags, saves
 * contentState through PlayerDataManager, turns the recording manager on or off, and then raises
 * onContentManagerUpdated at the end of the frame. The get and check methods rewrite the arrays,
 * ArrayLists and mission objects they are given in place. They swap any id found in carList,
 * helmetList or levelList for one from carReplacement, randomHelmets/randomLevels or the fallBack
 * arrays. The arrays they draw from are indexed with Random.Range(0, Length), so they must be
 * non-empty whenever a restricted id is found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ContentManager : SingletonBase<ContentManager>
{
	/// <summary>
	/// When true, updateContentManager(false) takes the CN branch whatever the player's country
	/// code is.
	/// </summary>
	private bool forceChina = false;
	
	public delegate void OnContentManagerUpdated(bool normalContentEnabled, bool adsEnabled);
    /// <summary>
    /// Raised with the current flags by fireUpdate and by debugContentManagement.
    /// </summary>
    public event OnContentManagerUpdated onContentManagerUpdated;
	
	/// <summary>
	/// Set at the end of OnAwake, once the default flags are in place.
	/// </summary>
	[HideInInspector]
	public bool initDone = false;
	
	/// <summary>
	/// When true, OnAwake adds one more helmet id to helmetList, and updateContentManager and
	/// debugContentManagement rebuild the mission pools.
	/// </summary>
	public bool disableMissionsWithRestrictedAchievements = false;
	public bool contentLock = true; 	//this indicates that we cannot play an item, but still want to use in mission text
	/// <summary>
	/// Every id in carList needs a key in carReplacement, because replacement uses the dictionary
	/// indexer, which throws KeyNotFoundException for a missing key.
	/// </summary>
	public HashSet<int> carList = new HashSet<int> {1, (int)CarID.nitropower, (int)CarID.fire, (int)CarID.cherry, (int)CarID.skandiacar, (int)CarID.turnip, (int)CarID.truck2, (int)CarID.army3, (int)CarID.godfather, (int)CarID.regan_car, (int)CarID.Santa };
	/// <summary>
	/// Restricted helmet ids: arrays replace them with a random randomHelmets entry, and mission
	/// pools replace them with the pool's first unrestricted entry or a fallBackHelmets entry.
	/// </summary>
	public HashSet<int> helmetList = new HashSet<int> {2, (int)HelmetID.hood, (int)HelmetID.whale, (int)HelmetID.wings, (int)HelmetID.pinkie, (int)HelmetID.lion, 
													(int)HelmetID.fist, (int)HelmetID.bunny, (int)HelmetID.tentacles, (int)HelmetID.skull, (int)HelmetID.clover, (int)HelmetID.clover2,
													(int)HelmetID.clover_math, (int)HelmetID.metal, (int)HelmetID.answer, (int)HelmetID.placehood, (int)HelmetID.raggamuffin, (int)HelmetID.zombie,
													(int)HelmetID.the_council, (int)HelmetID.kissaluukku, (int)HelmetID.patrick, (int)HelmetID.econhelmet, (int)HelmetID.spatula, (int)HelmetID.clownhead, (int)HelmetID.rsvphelmet };
	/// <summary>
	/// Restricted level ids, replaced from randomLevels in arrays or by getNewMissionLevel in
	/// mission pools.
	/// </summary>
	public HashSet<int> levelList = new HashSet<int> {(int)LevelID.dungeon, (int)LevelID.TrainingGroundGhostTrain, (int)LevelID.TrainingGroundRainbows, (int)LevelID.TrainingGroundNight, 
													 (int)LevelID.TrainingGroundMirror, (int)LevelID.TrainingGroundJungle, (int)LevelID.mysteryplace };
	public HashSet<int> bobbleHeadList = new HashSet<int> { 2, 5, 6, 17, 15, 19, 20, 25, 26, 27, 28, 30, 31, 32, 34, 37 };
	
	public HashSet<string> missionNamesList = new HashSet<string> { "bones", "monsters", "horror", "ghost_train", "monster"};
	public HashSet<int> calendarMissionList = new HashSet<int> {20214, 20215, 20216, 20217, 20218, 20220};
	
	/// <summary>
	/// Maps a BackgroundScene slot index to the id that updateBackgroundSceneItems writes into that
	/// slot; _replacedCars does the same for cars.
	/// </summary>
	private Dictionary<int, HelmetID> _replacedHelmets = new Dictionary<int, HelmetID>();
	private Dictionary<int, CarID> _replacedCars = new Dictionary<int, CarID>();
	/// <summary>
	/// Restricted car id to replacement car id. For example, an array entry 1, which is in carList,
	/// becomes 151.
	/// </summary>
	public Dictionary<int, int> carReplacement = new Dictionary<int, int>
	{
		{ 1, 151},
		{ 34, 150},
		{ 71, 46},
		{ 72, 66},
		{ 73, 169},
		{ 74, 61},
		{ 75, 96},
		{ 76, 124},
		{ 77, 68},
		{ 97, 131},
		{ 111, 124},
	};

	/// <summary>
	/// Source for random helmet and level replacements in getNewHelmetIDsAsInts, the ArrayList
	/// overload and getNewLevels.
	/// </summary>
	private int[] randomHelmets;
	private int[] randomLevels;
	public int[] fallBackCars;
	/// <summary>
	/// Used by getNewMissionHelmet when a pool has no unrestricted entry, and scanned in order by
	/// getNewKillOrderHelmet; fallBackCars and fallBackLevels play the same roles for cars and
	/// levels.
	/// </summary>
	public int[] fallBackHelmets;
	public int[] fallBackLevels; 

	/// <summary>
	/// Both flags start false, and they change only through the private setters or the toggle in
	/// debugContentManagement.
	/// </summary>
	private bool _normalContentEnabled = false;
	public bool normalContentEnabled 
	{ 
		get { return _normalContentEnabled; }
	}
	
	private bool _adsEnabled = false;
	public bool adsEnabled
	{ 
		get { return _adsEnabled;}
	}

	private GameManager _gameManager;

	/// <summary>
	/// Until updateContentManager runs, content starts restricted with ads on.
	/// </summary>
	protected override void OnAwake ()
	{
		setAdsEnabled(true);
		setNormalContentEnabled(false);

		if (disableMissionsWithRestrictedAchievements == true)
		{
			helmetList.Add( 137);
		}
		initDone = true;
	}

	/// <summary>
	/// With savedGeoData true, trusts the stored contentState. With false, decides from the country
	/// code and stores the result. Either way it then applies restricted-mode handling and
	/// schedules the event.
	/// </summary>
	public void updateContentManager(bool savedGeoData = false)
	{
		_gameManager = SingletonBase<GameManager>.Instance;

		// If savedGeoData is true but PlayerData is null, neither branch runs: the flags keep
		// their earlier values, but the tail below still runs.
		if (savedGeoData == true && SingletonBase<PlayerDataManager>.Instance.PlayerData != null)
		{
			switch(SingletonBase<PlayerDataManager>.Instance.PlayerData.contentState)
			{
                case 0://new users will be able to play normal arena content
				
					setAdsEnabled(true);
					setNormalContentEnabled(true);
					// Moving state 0 to 1 and saving means later calls land in case 1.
					SingletonBase<PlayerDataManager>.Instance.PlayerData.contentState = 1;
					SingletonBase<PlayerDataManager>.Instance.SaveGame ();
				break;
					
                case 1://old users will be able to play normal arena content
					setAdsEnabled(true);
					setNormalContentEnabled(true);
				break;
					
				case 2: //if called from china by this moment.
					setAdsEnabled(true);
					setNormalContentEnabled(false);
				break;
					
				default:
					// Any other state leaves both flags unchanged.
					print("<color=red>[DEBUG] This should not happen</color>");
				break;
			}
		}
		else if (savedGeoData == false)
		{
			//if we have pd and it is china || if it was pd:null but backend sent a wrong country 
			if ( (SingletonBase<PlayerDataManager>.Instance.PlayerData != null && SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode == "CN") || forceChina)
			{
				// Only state 2 is saved here and the flags are not touched, so the restricted
				// defaults from OnAwake stay in effect, and later savedGeoData calls will pick
				// case 2.
				Debug.Log("We are in 'china'");

				SingletonBase<PlayerDataManager>.Instance.PlayerData.contentState = 2;
				SingletonBase<PlayerDataManager>.Instance.SaveGame ();
			}
			else
			{
				setAdsEnabled(true);
				setNormalContentEnabled(true);
				// The flags are set first because updateEveryPlay reads _normalContentEnabled to
				// choose between initializing and disabling recording.
				_gameManager.PromotionManager.Initialize();
				updateEveryPlay ();
				updateResourceManagerItems ();
				updateBackgroundSceneItems ();
				
				if(disableMissionsWithRestrictedAchievements == true)
				{
					SingletonBase<PlayerDataManager>.Instance.SetupMissionPools();
				}
				
				// PlayerData can be null here when forceChina is false and no player data exists,
				// so state 1 is saved only when it is present.
				if (SingletonBase<PlayerDataManager>.Instance.PlayerData != null)
				{
					SingletonBase<PlayerDataManager>.Instance.PlayerData.contentState = 1;
					SingletonBase<PlayerDataManager>.Instance.SaveGame ();
				}
			}
		}

		// Runs after either branch: in restricted mode the recording manager's IsEnabled is
		// cleared as well.
		if(_normalContentEnabled == false)
		{
			generateRandoms();
			_gameManager.EveryplayManager.IsEnabled = false;
		}

		// Listeners are notified at the end of the frame, not inside this call; each call starts
		// its own coroutine and so produces its own notification.
		StartCoroutine(fireUpdate());
	}

	private IEnumerator fireUpdate()
	{
		yield return new WaitForEndOfFrame();
		if(onContentManagerUpdated != null)
		{
			onContentManagerUpdated (_normalContentEnabled, adsEnabled);
		}
	}
	
	//FOR SOFT DEBUG ONLY - NO SERIALIZE JUST ENABLED RUNTIME and not a real sweeping change
	public void debugContentManagement()
	{
		// Flips the mode; the setter call below writes back the same flipped value.
		_normalContentEnabled = !_normalContentEnabled;
		
		setAdsEnabled(true);
		setNormalContentEnabled(_normalContentEnabled);
		
		updateEveryPlay ();
		if (_normalContentEnabled)
		{
			updateResourceManagerItems ();
			updateBackgroundSceneItems ();
		}
		
		//update mission pools properly
		if(disableMissionsWithRestrictedAchievements == true)
		{
			SingletonBase<PlayerDataManager>.Instance.SetupMissionPools();
		}
		
		//update when in ads mode
		if (_normalContentEnabled == false)
		{
			// Switching to restricted stores state 0, so a later updateContentManager(true) goes
			// through case 0, re-enables normal content and moves the state to 1.
			SingletonBase<PlayerDataManager>.Instance.PlayerData.contentState = 0;
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
		}
		
		
		// Unlike updateContentManager, this notifies listeners immediately rather than at the end
		// of the frame.
		if(onContentManagerUpdated != null)
		{
			onContentManagerUpdated (_normalContentEnabled, adsEnabled);
		}
	}

	public HelmetID[] getNewHelmetIDs(HelmetID[] helmets)
	{
        // Ignores the input and returns a new one-element array.
        return new HelmetID[] { HelmetID.biker };
	}
	
	/// <summary>
	/// Mutates the given array and returns the same instance; restricted entries get a random
	/// randomHelmets value.
	/// </summary>
	public int[] getNewHelmetIDsAsInts(int[] helmets)
	{
		for (int i = 0;i < helmets.Length;i++)
		{
			if(helmetList.Contains(helmets[i]))
			{
				helmets[i] = randomHelmets[UnityEngine.Random.Range(0,randomHelmets.Length)];
			}
		}
		return helmets;
	}

	/// <summary>
	/// Takes an array of car ids and replaces any car id's that shouldn't be in the game with an existing car (or current version of that car).
	/// </summary>
	public CarID[] getNewCarIDs(CarID[] cars)
	{
		// Empties _replacedCars, so a later updateBackgroundSceneItems copies no cars until the
		// map is refilled.
		_replacedCars.Clear();
		for (int i = 0;i < cars.Length;i++)
		{
			if(carList.Contains((int)cars[i]))
			{
				// Entries not in carList keep their value.
				cars[i] = (CarID)carReplacement[(int)cars[i]];
			}
		}
		return cars;
	}

	/// <summary>
	/// Do the same as getNewCarIDs with the difference of not creating an array of 2, instead of this, will use/return the same array passed as the serializer will create it.
	/// </summary>
	public int[] getNewCarIDsAsInts(int[] cars)
	{
		// Same mapping as getNewCarIDs on raw ints, but leaves _replacedCars untouched.
		for (int i = 0;i < cars.Length;i++)
		{
			if(carList.Contains(cars[i]))
			{
				cars[i] = carReplacement[cars[i]];
			}
		}
		return cars;
	}

	/// <summary>
	/// Elements are unboxed as int to test them, and restricted ones are replaced by boxed HelmetID
	/// values.
	/// </summary>
	public ArrayList getNewHelmetIDs(ArrayList helmets)
	{
		for (int i = 0; i < helmets.Count; i++)
		{
			if (helmetList.Contains((int)helmets[i]))
			{
				helmets[i] = (HelmetID)randomHelmets[UnityEngine.Random.Range(0, randomHelmets.Length)];
			}
		}
		return helmets;
	}


	/// <summary>
	/// Same as getNewCarIDs, minus the clearing of _replacedCars.
	/// </summary>
	public CarID[] getNewCarIDsForMissionGenerator(CarID[] cars)
	{
		for (int i = 0;i < cars.Length;i++)
		{
			if(carList.Contains((int)cars[i]))
			{
				cars[i] =(CarID)carReplacement[(int)cars[i]];
			}
		}
		return cars;
	}
	
	public LevelID[] getNewLevels(LevelID[] levels)
	{
		for (int i = 0;i < levels.Length;i++)
		{
			if(levelList.Contains((int)levels[i]))
			{
				levels[i] = (LevelID)randomLevels[UnityEngine.Random.Range(0,randomLevels.Length)];
			}
		}
		return levels;
	}

	/// <summary>
	/// Returns the first pool entry that is not restricted; for a pool [restricted A, B, C] this
	/// gives B. Only an all-restricted pool falls back to a random fallBackHelmets entry.
	/// </summary>
	private HelmetID getNewMissionHelmet(ArrayList pool)
	{
		for (int i=0; i<pool.Count; i++) 
		{
			if(helmetList.Contains((int)pool[i]) == false)
			{
				return (HelmetID)pool[i];
			}
		}
		return (HelmetID)fallBackHelmets[UnityEngine.Random.Range(0, fallBackHelmets.Length)];
	}
	
	/// <summary>
	/// Level counterpart of getNewMissionHelmet.
	/// </summary>
	private LevelID getNewMissionLevel(ArrayList pool)
	{
		for (int i=0; i<pool.Count; i++) 
		{
			if(levelList.Contains((int)pool[i]) == false)
			{
				return (LevelID)pool[i];
			}
		}
		return (LevelID)fallBackLevels[UnityEngine.Random.Range(0, fallBackLevels.Length)];
	}
	
	/// <summary>
	/// Returns the first fallBackHelmets entry not already among the given enemies, so the kill
	/// target does not duplicate another slot.
	/// </summary>
	private HelmetID getNewKillOrderHelmet(ArrayList currentEnemies)
	{
		for (int i=0; i<fallBackHelmets.Length; i++) 
		{
			if(currentEnemies.Contains(fallBackHelmets[i]) == false)
			{
				return (HelmetID)fallBackHelmets[i];
			}
		}
		//should never happen
		return HelmetID.biker;
	}
	
	/// <summary>
	/// Car counterpart of getNewKillOrderHelmet, returning CarID.soccershoe if every fallback car
	/// is already present.
	/// </summary>
	private CarID getNewKillOrderCar(ArrayList currentEnemies)
	{
		for (int i=0; i<fallBackCars.Length; i++) 
		{
			if(currentEnemies.Contains(fallBackCars[i]) == false)
			{
				return (CarID)fallBackCars[i];
			}
		}
		//should never happen
		return CarID.soccershoe;
	}
	
	/// <summary>
	/// First records where a restricted kill target sits in the P2 pools, then rewrites every pool,
	/// then overwrites that slot with a fallback not already in the pool and updates the target id
	/// to match. The index has to be found before the pool pass, because that pass replaces the
	/// target's value.
	/// </summary>
	public Serializer.Mission checkMissionContent(Serializer.Mission mission)
	{
		int helmetIndex = -1;
		int carIndex = -1;

		for (int i=0; i<mission.endConditions.Length; i++) {
			if(mission.endConditions[i].type == Serializer.Mission.EndConditionType.KillSpecificEnemy)
			{
				// A target id of 0 or below means there is no specific helmet to kill.
				if(mission.specificHelmetToKill > 0 && helmetList.Contains(mission.specificHelmetToKill))
				{
					for (int j=0; j<mission.helmetPoolP2.Count; j++) 
					{
						if(mission.specificHelmetToKill == (int)mission.helmetPoolP2[j])
						{
							// If the target appears more than once, the last matching index is
							// kept.
							helmetIndex = j;
						}
					}
				}
				
				if(mission.specificCarToKill > 0 && carList.Contains(mission.specificCarToKill))
				{
					for (int k=0; k<mission.carPoolP2.Count; k++) 
					{
						if(mission.specificCarToKill == (int)mission.carPoolP2[k])
						{
							carIndex = k;
						}
					}
				}
			}
		}
		
		// Check alternativeCarPool
		if(mission.alternativeCarPoolP2 != null && mission.alternativeCarPoolP2.Count > 0)
		{
			for (int i=0; i<mission.alternativeCarPoolP2.Count; i++) 
			{
				if(carList.Contains((int)mission.alternativeCarPoolP2[i]))
				{
					// Car pools use the fixed carReplacement map; helmet and level pools below
					// draw from the pool itself.
					mission.alternativeCarPoolP2[i] = (CarID)carReplacement[(int)mission.alternativeCarPoolP2[i]];
				}
			}
		}
		
		// Check carPool P1
		if(mission.carPoolP1 != null && mission.carPoolP1.Count > 0)
		{
			for (int i=0; i<mission.carPoolP1.Count; i++) 
			{
				if(carList.Contains((int)mission.carPoolP1[i]))
				{
					mission.carPoolP1[i] = (CarID)carReplacement[(int)mission.carPoolP1[i]];
				}
			}
		}
		
		// Check carPool P2
		if(mission.carPoolP2 != null && mission.carPoolP2.Count > 0)
		{
			for (int i=0; i<mission.carPoolP2.Count; i++) 
			{
				if(carList.Contains((int)mission.carPoolP2[i]))
				{
					mission.carPoolP2[i] = (CarID)carReplacement[(int)mission.carPoolP2[i]];
				}
			}
		}
		
		// Check helmetPool P1
		if(mission.helmetPoolP1 != null && mission.helmetPoolP1.Count > 0)
		{
			for (int i=0; i<mission.helmetPoolP1.Count; i++) 
			{
				if(helmetList.Contains((int)mission.helmetPoolP1[i]))
				{
					// Replacement comes from the pool being rewritten, so [restricted A, B, C]
					// becomes [B, B, C].
					HelmetID replacement = getNewMissionHelmet(mission.helmetPoolP1);
					mission.helmetPoolP1[i] = replacement;
				}
			}
		}
		
		// Check helmetPool P2
		if(mission.helmetPoolP2 != null && mission.helmetPoolP2.Count > 0)
		{
			for (int i=0; i<mission.helmetPoolP2.Count; i++) 
			{
				if(helmetList.Contains((int)mission.helmetPoolP2[i]))
				{
					HelmetID replacement = getNewMissionHelmet(mission.helmetPoolP2);
					mission.helmetPoolP2[i] = replacement;
				}
			}
		}
		
		// Check levelPools
		if(mission.levelPool != null && mission.levelPool.Count > 0)
		{
			for (int i=0; i<mission.levelPool.Count; i++) 
			{
				if(levelList.Contains((int)mission.levelPool[i]))
				{
					LevelID replacement = getNewMissionLevel(mission.levelPool);
					mission.levelPool[i] = replacement;
				}
			}
		}
		
		//set kill order modifications
		if(helmetIndex != -1)
		{
			HelmetID replacement = getNewKillOrderHelmet(mission.helmetPoolP2);
			mission.helmetPoolP2[helmetIndex] = replacement;
			mission.specificHelmetToKill = (int)replacement;
		}
		
		if(carIndex != -1)
		{
			CarID replacement = getNewKillOrderCar(mission.carPoolP2);
			mission.carPoolP2[carIndex] = replacement;
			mission.specificCarToKill = (int)replacement;
		}
		
		return mission;
	}
	
	public void updateResourceManagerItems()
	{
	}
	
	/// <summary>
	/// bScene is only dereferenced inside the loops, so with both maps empty no BackgroundScene has
	/// to exist.
	/// </summary>
	public void updateBackgroundSceneItems()
	{
		BackgroundScene bScene = GameObject.FindObjectOfType<BackgroundScene> ();
		
		foreach(KeyValuePair<int,CarID> pair in _replacedCars){
			bScene.sceneCars[pair.Key] = pair.Value;
		}
		
		foreach(KeyValuePair<int,HelmetID> pair in _replacedHelmets){
			bScene.sceneHelmets[pair.Key] = pair.Value;
		}
	}
	
	/// <summary>
	/// In restricted mode, recording is shut down by unsubscribing the plugin events and clearing
	/// the ready flag, which makes IsEnabled false.
	/// </summary>
	public void updateEveryPlay()
	{
		if (_normalContentEnabled)
		{
			_gameManager.EveryplayManager.Initialize ();
		}
		else
		{
			_gameManager.EveryplayManager.disableDelegates ();
			_gameManager.EveryplayManager.disableRecording ();
		}
	}

	private void setNormalContentEnabled(bool enabled)
	{
		_normalContentEnabled = enabled;
	}

	private void setAdsEnabled(bool enabled)
	{
		_adsEnabled = enabled;
	}

	/// <summary>
	/// Only a few fixed ids are rewritten, and only when they are also in the restricted lists;
	/// other restricted cars and helmets pass through unchanged, and restricted levels are only
	/// logged.
	/// </summary>
	public Serializer.Mission.Reward[] checkRewards(Serializer.Mission.Reward[] rewards)
	{
		for (int i=0; i<rewards.Length; i++) {
			if(rewards[i].type == Serializer.Mission.RewardType.Car && carList.Contains(rewards[i].value))
			{
				if(rewards[i].value == 97)
				{
					rewards[i].value = 101;
				}
			}
			
			if(rewards[i].type == Serializer.Mission.RewardType.Helmet && helmetList.Contains(rewards[i].value))
			{
				if(rewards[i].value == 63)
				{
					rewards[i].value = 1;
				}
				
				if(rewards[i].value == 120)
				{
					rewards[i].value = 137;
				}
			}
			
			if(rewards[i].type == Serializer.Mission.RewardType.Level && levelList.Contains(rewards[i].value))
			{
				print("<color=red>[DEBUG] Bad level found: " + (LevelID)rewards[i].value + "</color>");
			}
		}
		return rewards;
	}

	private void generateRandoms()
	{

	}
}
