/*
 * Wraps the Everyplay recording plugin. Initialize sets frame-rate and length limits, subscribes
 * to plugin events and decides whether recording is enabled. IsEnabled needs both the stored
 * enabled flag and the ready state reported by the plugin's ReadyForRecording callback, and the
 * recording methods check it before any plugin call. Other code fills the public metadata object,
 * and SetMetaData turns it into a string-keyed dictionary just before the last recording is
 * played. Initialize must run before either SetMetaData overload, because both use the _gman it
 * sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class EveryplayManager
{
	/// <summary>
	/// Filled in by other code during a match; ResetMetaData replaces it with a fresh object.
	/// </summary>
	public EveryplayMetadata metadata = new EveryplayMetadata();
	
    bool _IsSupported = true; 
	
    private GameManager _gman;
    private bool _isReadyForRecording = false;
    private bool _isCurrentlyRecording = false;
    private bool _delegatesActive = false;
    /// <summary>
    /// Holds the id passed to the last UploadDidComplete.
    /// </summary>
    private int _videoIdForUploadedVideo = 0;
    private bool _isEnabled = false;
    /// <summary>
    /// Set true when a recording starts, by StartRecording or the plugin's RecordingStarted event,
    /// and false when StartRecording finds recording disabled; PlayLastRecording requires it.
    /// </summary>
    private bool _gotVideo = false;

    public bool GotVideo
    {
        get { return _gotVideo; }
        set { _gotVideo = value; }
    }

    /// <summary>
    /// Setting true is not enough on its own: with _isEnabled true but _isReadyForRecording false,
    /// the getter returns false.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return _isEnabled && _isReadyForRecording;
        }
        set
        {
            _isEnabled = value;
        }
    }

    public bool IsSupported
    {
        get { return false; }
        set { _IsSupported = value; }
    }

    /// <summary>
    /// When true, StartRecording returns before touching the plugin.
    /// </summary>
    public bool TutorialOn { get; set; }
  
	public void Initialize()
    {
        _gman = SingletonBase<GameManager>.Instance;
        if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled ()) 
		{
			// Devices whose year class is below 2014 are flagged low-memory and capped at 30 FPS;
			// for example 2013 gives 30 and 2014 gives 60.
			int yearClass = AndroidYearClass.GetAndroidYearClass();
			if(yearClass < 2014){
				//low memory device
				Everyplay.SetLowMemoryDevice(true);
				Everyplay.SetTargetFPS(30);
			}else{
				Everyplay.SetTargetFPS(60);
			}
			
			// Subscribes before reading the current ready state, so later ReadyForRecording events
			// keep the flag up to date.
			SetupDelegates(true);
			ReadyForRecording(Everyplay.IsReadyForRecording());
		
			// Sets only _isEnabled; real enablement still depends on the ready state fetched just
			// above.
			IsEnabled = true;
		    Debug.Log("Everyplay IsEnabled = true");
		
			//Limit recordings to 5 minutes
			Everyplay.SetMaxRecordingMinutesLength(5);

			//Hook to Everyplay.SingleCoreDeviceDetected method
			if (Everyplay.IsSingleCoreDevice()) {
				//Set DisableSingleCoreDevices to true in the Everyplay Android SDK configuration inside of the AndroidManifest.xml file
				Everyplay.SetDisableSingleCoreDevices(true);
				// Stores -1 under EveryplayEnabled, the same value the next branch treats as
				// turned off; GetInt returns 0 for a missing key, so a new install stays enabled.
				PlayerPrefs.SetInt("EveryplayEnabled", -1);
				IsEnabled = false;
				IsSupported = false;
				Debug.Log("Everyplay IsEnabled = false as singleCoreDevice");
			}
			else if (PlayerPrefs.GetInt("EveryplayEnabled") == -1) 
			{
				IsEnabled = false;
				Debug.Log("Everyplay IsEnabled = false as prefs off");
			}

		}		
		else {
		    // Recording is off here, and no plugin events are subscribed on this path.
		    IsEnabled = false;
		}
    }

    public void disableDelegates()
	{
		SetupDelegates (false);
	}
	
    /// <summary>
    /// The early return stops a second subscription, which would make each handler run twice per
    /// event, and stops removal when nothing is subscribed.
    /// </summary>
    private void SetupDelegates(bool activate)
    {
        if (activate == _delegatesActive) return;
		
		if(activate)
		{
			Everyplay.ReadyForRecording += ReadyForRecording;
			
			//Right before the recording recording will start and a 1-2 second delay for crunching
			Everyplay.RecordingStarted += RecordingStarted;
			
			//A demo is completed, but there is still some finishing to do, and its only then the video popup happens
			Everyplay.RecordingStopped += RecordingStopped;

			//Called when a video has been uploaded - the video object is returned
			Everyplay.UploadDidComplete += UploadDidComplete;

			_delegatesActive = true;
		}
		else
		{
			Everyplay.ReadyForRecording -= ReadyForRecording;
			Everyplay.RecordingStarted -= RecordingStarted;
			Everyplay.RecordingStopped -= RecordingStopped;
			Everyplay.UploadDidComplete -= UploadDidComplete;
			
			_delegatesActive = false;
		}
    }

	public void disableRecording()
	{
		// Clears the ready flag, so IsEnabled stays false until the plugin raises
		// ReadyForRecording(true), which only reaches this object while the events are subscribed.
		ReadyForRecording(false);		
	}
	
    /// <summary>
    /// A ready signal counts only if the plugin also reports that recording is supported.
    /// </summary>
    private void ReadyForRecording(bool ready)
    {
        _isReadyForRecording = ready;
		
		if (ready)
            _isReadyForRecording = _isReadyForRecording && Everyplay.IsRecordingSupported();
		
        Debug.Log("Everyplay: ReadyForRecording " + ready + ", " + _isReadyForRecording );
    }

    private void RecordingStarted()
    {
        _isCurrentlyRecording = true;
        Debug.Log("Everyplay: RecordingStarted");
        GotVideo = true;
    }

    private void RecordingStopped()
    {
        Debug.Log("Everyplay: RecordingStopped");
        if (_isCurrentlyRecording)
        {
            _isCurrentlyRecording = false;
        }
    }
	
	/// <summary>
	/// Stores the upload id, sets the ShareClips achievement value to 1 and sends an analytics
	/// event.
	/// </summary>
	private void UploadDidComplete(int id)
    {
        _videoIdForUploadedVideo = id;

		SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue( AchievementManager.AchievementType.ShareClips, 1);
        AnalyticsController.GenericAnalyticsEvent("replay_uploaded" , null ,0f, true);
    }
	
	/// <summary>
	/// Gives a fresh object so values from an earlier match are not carried over.
	/// </summary>
	public void ResetMetaData()
	{
		metadata = new EveryplayMetadata();
	}
	
	/// <summary>
	/// Copies live match state into metadata, then adds only the fields that hold meaningful values
	/// to the dictionary sent to the plugin.
	/// </summary>
	private void SetMetaData()
    {
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
        
        GameManager gameManager = SingletonBase<GameManager>.Instance;
		RuntimeMission currentMission = SingletonBase<MissionManager>.Instance.Mission;
		
		metadata.footballScore1 = gameManager.footballScore1;
		metadata.footballScore2 = gameManager.footballScore2;
		
		if (currentMission != null) { //not quick match
			metadata.missionId = currentMission.MissionID;
			metadata.missionNameKey = currentMission.MissionName;
			metadata.missionCompleted = SingletonBase<MissionManager>.Instance.IsCurrentlyComplete();
			metadata.headlightsOn = currentMission.HeadLightsOn;
			metadata.missionPool = (int)currentMission.MissionPoolType;
			
			// A spawn interval under 1.1 marks a mania mission. For example, SpawnInterval 2.0
			// with a custom interval of 1.0 in use gives isManiaMission true and a spawnInterval
			// of 1.0.
			if(currentMission.SpawnInterval <1.1f || (currentMission.UseCustomSpawnInterval && currentMission.CustomSpawnInterval <1.1f)){
				metadata.isManiaMission = true;
			}else{
				metadata.isManiaMission = false;
			}
			dictionary.Add("isManiaMission",metadata.isManiaMission);
            if(currentMission.UseCustomSpawnInterval)
			{
				metadata.spawnInterval = Mathf.Min(currentMission.SpawnInterval, currentMission.CustomSpawnInterval);
			}
			else
			{
				metadata.spawnInterval = currentMission.SpawnInterval;
			}
			dictionary.Add("spawnInterval", metadata.spawnInterval);
		}
		else {
            // Without a mission, missionId 0 keeps the missionCompleted key out further down.
            metadata.missionNameKey = null;
			metadata.missionId = 0;
		}
		
		if(gameManager.CurrentDailyChallenge != null)
		{
			metadata.dailyChallengeNameKey = gameManager.CurrentDailyChallenge.descriptionKey;
		}
		
		
		// Ids of 0 or below mean unset; the names are localized through _gman lookups.
		if(metadata.car1Id > 0)
        {
			string car = SingletonBase<LocalizationManager>.Instance.GetString(_gman.GetCar(metadata.car1Id).localizationKey);
            dictionary.Add("car", car);
            dictionary.Add("car1Id", metadata.car1Id.ToString());
		}

		if(metadata.car2Id > 0)
        {
            string opponent = SingletonBase<LocalizationManager>.Instance.GetString(_gman.GetCar(metadata.car2Id).localizationKey);
			dictionary.Add("opponent", opponent);
			dictionary.Add("car2Id", metadata.car2Id.ToString());
		}
		
		if(metadata.helmet1Id > 0)
        {
			dictionary.Add("helmet1Id", metadata.helmet1Id.ToString());
		}

		if(metadata.helmet2Id > 0)
        {
			dictionary.Add("helmet2Id", metadata.helmet2Id.ToString());
		}
		
		if(metadata.levelId > 0)
        {
			string arena = SingletonBase<LocalizationManager>.Instance.GetString(_gman.GetLevel(metadata.levelId).NameKey);
            dictionary.Add("arena", arena);
            dictionary.Add("levelId", metadata.levelId.ToString());
		}
		
		dictionary.Add("missionId", metadata.missionId.ToString());
		
		if (metadata.missionId > 0) {
			if(metadata.missionCompleted)
			{
            	dictionary.Add("missionCompleted", "true");
            }
			else {
            	dictionary.Add("missionCompleted", "false");	
			}
		}

        if (metadata.missionNameKey != null)
        {
            dictionary.Add("mission", SingletonBase<LocalizationManager>.Instance.GetString(metadata.missionNameKey));
            dictionary.Add("missionEN", metadata.missionNameKey);
        }
		
		if (metadata.dailyChallengeNameKey != null)
        {
            dictionary.Add("daily_challenge", SingletonBase<LocalizationManager>.Instance.GetString(metadata.dailyChallengeNameKey));
            dictionary.Add("dailyChallengeKey", metadata.dailyChallengeNameKey);
        }

		// Star, score and pool fields are sent only when zero or greater, so a negative value
		// leaves the key out.
		if (metadata.blueStars >= 0)
        {
            dictionary.Add("blueStars", metadata.blueStars.ToString());
        }
		
		if (metadata.redStars >= 0)
        {
            dictionary.Add("redStars", metadata.redStars.ToString());
        }
		
		if (metadata.kothScore >= 0)
        {
            dictionary.Add("kothScore", metadata.kothScore);
        }
        
        if (metadata.intKothScore >= 0)
        {
            dictionary.Add("intKothScore", metadata.kothScore);
        }
		
		if (metadata.minesOnField > 0)
        {
            dictionary.Add("minesOnField", metadata.minesOnField);			
			dictionary.Add("minesExploded", metadata.minesExploded);
        }

		if (metadata.cowMeteors)
        {
            dictionary.Add("cowMeteors", "true");			
        }
		
		if (metadata.footballScore1 >= 0)
        {
            dictionary.Add("footballScore1", metadata.footballScore1.ToString());			
        }
		
		if (metadata.footballScore2 >= 0)
        {
            dictionary.Add("footballScore2", metadata.footballScore2.ToString());			
        }
		
		// humanPlayers, winner and suddenDeathActivations are always sent, as strings.
		dictionary.Add("humanPlayers", metadata.humanPlayers.ToString());
		
		// Game modes other than these three add no gameMode key.
		if (metadata.gameMode == Utils.GameMode.Classic)
        {
            dictionary.Add("gameMode", "Classic");
        }
		else if (metadata.gameMode == Utils.GameMode.Koth)
		{
        	dictionary.Add("gameMode", "Koth");
		}
		else if (metadata.gameMode == Utils.GameMode.Football)
		{
        	dictionary.Add("gameMode", "Football");
		}
		
		if (metadata.headlightsOn)
        {
            dictionary.Add("headlightsOn", "true");
        }
		
		if (metadata.outsideScreen)
        {
            dictionary.Add("outsideScreen", "true");
        }
		
		if (metadata.missionPool >= 0)
        {
            dictionary.Add("missionPool", metadata.missionPool.ToString());
        }
		
		dictionary.Add("winner", metadata.winner.ToString());
		
		if (metadata.deathBy != null)
        {
            dictionary.Add("deathBy", metadata.deathBy);
        }
		
        dictionary.Add("suddenDeathActivations", metadata.suddenDeathActivations.ToString());
        
		if (metadata.helmetInsideCar)
        {
            dictionary.Add("helmetInsideCar", "true");
        }
		
		if (metadata.gotToParadiseIsland)
        {
            dictionary.Add("gotToParadiseIsland", "true");
        }
		
        dictionary.Add("asteroidsFallen", metadata.asteroidsFallen);
		dictionary.Add("wheelsLost", metadata.wheelsLost);
		
		// The game time is sent under both gameTime and intGameTime, and only when it is positive.
		if(metadata.gameTime > 0){
			dictionary.Add("gameTime", metadata.gameTime);
		}

        if (metadata.gameTime > 0)
        {
            dictionary.Add("intGameTime", metadata.gameTime);
        }
        
        // killStreak and massKill are sent only above 1, headShots only above 0.
        if (metadata.killStreak > 1)
        {
			dictionary.Add("killStreak", metadata.killStreak);
		}

		if (metadata.massKill > 1)
        {
			dictionary.Add("massKill", metadata.massKill);
		}

		if (metadata.headShots > 0)
        {
			dictionary.Add("headShots", metadata.headShots);
		}
		
		dictionary.Add("contentType", "normal");
		
        Everyplay.SetMetadata(dictionary);
    }

    /// <summary>
    /// Sends car and arena names; the opponent's car is added only in Classic mode, as read from
    /// MatchSettings.
    /// </summary>
    public void SetMetaData(int p1Car, int p2Car, int level)
    {
        if (IsEnabled)
        {
            string car = SingletonBase<LocalizationManager>.Instance.GetString(_gman.GetCar(p1Car).localizationKey);
            string arena = SingletonBase<LocalizationManager>.Instance.GetString(_gman.GetLevel(level).NameKey);

            Dictionary<string, object> dictionary = new Dictionary<string,object>();
            dictionary.Add("car", car);
            dictionary.Add("arena", arena);

            if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Classic)
            {
                string opponent = SingletonBase<LocalizationManager>.Instance.GetString(_gman.GetCar(p2Car).localizationKey);
                dictionary.Add("opponent", opponent);
            }

            Everyplay.SetMetadata(dictionary);
        }
    }

    /// <summary>
    /// Needs both a started recording and IsEnabled; sets metadata and stops any recording still
    /// running before opening the player.
    /// </summary>
    public void PlayLastRecording()
    {
        Debug.Log("Everyplay play last recording, _gotVideo = " + _gotVideo + " _isEnabled = " + _isEnabled + " _isReadyForRecording = " + _isReadyForRecording);
        if (_gotVideo && IsEnabled)
        {
			SetMetaData();
			
			if (Everyplay.IsRecording())
			{
            	// Stop the video from recording
            	Everyplay.StopRecording();
			}
            
			// Show the player with the latest replay every play recording
            Everyplay.PlayLastRecording();
        }
    }

    /// <summary>
    /// When recording is disabled, GotVideo is cleared so PlayLastRecording will not run.
    /// </summary>
    public void StartRecording()
    {
    	if(TutorialOn)
    	{
    		Debug.Log("Everyplay Will NOT Start Recording");
    		return;
    	}

        Debug.Log("Everyplay Start Recording :: _isEnabled = " + _isEnabled + " _isReadyForRecording = " + _isReadyForRecording);
        if (IsEnabled)
        {
			if (!Everyplay.IsRecording())
			{
            	GotVideo = true;
            	Debug.Log("Everyplay started recording");
            	// Start the video from recording
            	Everyplay.StartRecording();
			}
			else
			{
				Debug.Log("Everyplay already recording");
			}
        }
        else
        {
            GotVideo = false;
        }
    }

    public void StopRecording()
    {
        Debug.Log("Everyplay Stop Recording. GotVideo: " + GotVideo);
		if (IsEnabled)
        {
			if (Everyplay.IsRecording())
			{
            	// Stop the video from recording
            	Debug.Log("Everyplay stopped Recording");
            	Everyplay.StopRecording();
			}
			else
			{
				Debug.Log("Everyplay already stopped");
			}
        }
    }
	
	/// <summary>
	/// Hands the delayed stop to GameManager, and only if recording is enabled at the time of the
	/// call.
	/// </summary>
	public void StopRecording(float delay)
	{
        if (IsEnabled)
        {
            SingletonBase<GameManager>.Instance.StopEveryplayRecordingAfterDelay(delay);
            Debug.Log("Everyplay Stopping recording in" + delay);
        }
	}
	
    /// <summary>
    /// With pause true it pauses only an active recording, and with false it resumes only a paused
    /// one; nothing happens while disabled.
    /// </summary>
    public void PauseRecording(bool pause = true)
    {
        if (IsEnabled)
        {
            if (pause)
            {
                if (Everyplay.IsRecording())
                {
                    Everyplay.PauseRecording();
                }
            }
            else if (Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
        }
    }
}
