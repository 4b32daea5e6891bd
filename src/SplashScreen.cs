/*
 * Runs the startup splash: it shows one of two splash images chosen by screen shape, resolves the
 * player's country code, then picks the tutorial or menu scene and loads it in the background.
 * Scene activation is held back until RoutineCallback has been called twice, once by FadeSplashes
 * and once by AsynchronousLoad, so both must report before the next scene appears. When
 * PlayerPrefs do not already settle the tutorial question, a PlayFab login and character inventory
 * lookup decides whether the player is new. A polling coroutine times that lookup out. Country
 * lookups run as threaded jobs against two web geolocation services, one tried after the other.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using SimpleJSON;
using Utils;

public class SplashScreen : MonoBehaviour
{
    [Header("Drive Ahead! Splash variables")]
	[SerializeField] private Image _DASplashimage;
    [SerializeField] private Image _DASplashimageIPad;
	[SerializeField] private float _DASplashFadeOutDuration;
	[SerializeField] private AnimationCurve _DASplashFadeOutEasing;

	[Header("Partner Splash variables")]
	[SerializeField] private Image _MGSplashimage;
	[SerializeField] private float _MGSplashFadeInDuration;
	[SerializeField] private AnimationCurve _MGFadeInEasing;
	[SerializeField] private AnimationCurve _MGSplashFadeOutEasing;
	[SerializeField] private float _MGSplashFadeOutDuration;

    [SerializeField] private float MGSplashFadeInTime;
    [SerializeField] private float MGSplashShowTime;

    public UnityEngine.UI.Slider ProgressBar;

	private bool managersInitialized = false;

	/// <summary>
	/// Defaults to new player. It is written from PlayFab callbacks while WaitForPlayfabResult
	/// polls it, and volatile keeps the polling loop reading current values.
	/// </summary>
	private volatile bool _isNewPlayer = true;

	private Color _DAcolor;
	private Color _MGcolor;

    private AsyncOperation async;

    private string _countryCode;

    private int routinesCompleted = 0;

    private volatile bool _finishedCheckingCarsFromPlayfab;

    /// <summary>
    /// Counts finished routines, and the second call lets the held scene activate. FadeSplashes
    /// reports as soon as it starts, so the second call always comes from AsynchronousLoad, after
    /// async has been assigned.
    /// </summary>
    void RoutineCallback()
    {
        routinesCompleted += 1;
        
        if (routinesCompleted >= 2)
        {
            async.allowSceneActivation = true;
        }
    }

	private IEnumerator Start()
	{
        // Sets timeScale to 1 before anything runs. Geolocation is then awaited in full, up to two
        // 3-second attempts, before any loading starts.
        Time.timeScale = 1f;
        InitSplashImages();

        yield return StartCoroutine(CheckGeoLocation(3f));

        //Fire splash fade coroutine, if this concludes, then this can open the asynchronous thread

        StartCoroutine(FadeSplashes(RoutineCallback));

        //Check if we are forcing the tutorial, then load async
        if (Debug.isDebugBuild && PlayerPrefs.GetInt("forceTutorial", 0) == 1)
        {
            // Debug builds with forceTutorial set clear tutorialCompleted and go straight to the
            // tutorial, skipping every check below.
            PlayerPrefs.SetInt("tutorialCompleted", 0);
            PlayerPrefs.Save();
            StartCoroutine(AsynchronousLoad("tutorial", RoutineCallback));
            yield break;
        }

		if (SaveFileExists() && !PlayerPrefs.HasKey("tutorialCompleted") && !PlayerPrefs.HasKey("tutorialStep"))
		{
			// save file exists but no keys. skip tutorial
			Debug.Log("#splashscreen: save file exists but no playerprefs keys. skip tutorial.");
			PlayerPrefs.SetInt("tutorialCompleted", 1);
			PlayerPrefs.Save();
		}

        int tutorialCompleted = PlayerPrefs.GetInt("tutorialCompleted", 0);
        int tutorialStep = PlayerPrefs.GetInt("tutorialStep", 0);

        // A tutorialStep of 3 or higher counts as done even without the completed flag; for
        // example, step 3 with completed 0 still loads the menu.
        if (tutorialCompleted == 1 || tutorialStep >= 3)
        {
            Debug.Log("#splashscreen: tutorial phases 1 & 2 completed, loading menus");

            StartCoroutine(AsynchronousLoad("menu", RoutineCallback));
        }
        else
        {
            //Checks playfab for if this player is new or not
            CheckCarsFromPlayfab();

			//WaitForPlayfabResult actually triggers an async load based on the playfab result
			//This means it can take longer than the splash screen fade if it needs to
			StartCoroutine(WaitForPlayfabResult(5f));
        }
    }

	private IEnumerator WaitForPlayfabResult(float timeout)
	{
		// Uses realtimeSinceStartup, so the 5-second limit holds regardless of timeScale. Exactly
		// one scene load is started on every exit path, and a timeout loads the tutorial.
		float startTime = Time.realtimeSinceStartup;
		
		while (Time.realtimeSinceStartup - startTime < timeout)
		{	
			if (_finishedCheckingCarsFromPlayfab)
			{
				if(_isNewPlayer)
				{
					Debug.Log("#splashscreen: new player, starting tutorial");
					StartCoroutine(AsynchronousLoad("tutorial", RoutineCallback));
				}
				else
				{
					Debug.Log("#splashscreen: old player, loading menus");
					// Storing the flag means later launches take the menu branch in Start without
					// asking PlayFab again.
					PlayerPrefs.SetInt("tutorialCompleted", 1);
                    PlayerPrefs.Save();
					StartCoroutine(AsynchronousLoad("menu", RoutineCallback));
				}
				yield break; //exit and await async load
			}
			
			yield return null;
		}

		Debug.Log("#splashscreen: playfab timed out, loading tutorial");
		StartCoroutine(AsynchronousLoad("tutorial", RoutineCallback));
	}

	bool SaveFileExists()
	{
		// Only checks that the file exists; its contents are not read here.
		return System.IO.File.Exists(Application.persistentDataPath + "/gamedatau"); 
	}

	void CheckCarsFromPlayfab()
	{
		//Login
		//Get car character, check its inventory
			
		PlayFab.PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";

		//Login to PlayFab using a custom ID that's unique to this device.
		string myDeviceID = SystemInfo.deviceUniqueIdentifier;

		// CreateAccount is false, so a device without an existing account fails login and lands in
		// the error callback, which marks the player as new.
		var request = new PlayFab.ClientModels.LoginWithCustomIDRequest { TitleId = "YOUR_PLAYFAB_TITLE_ID", CreateAccount = false, CustomId = myDeviceID };
		PlayFab.PlayFabClientAPI.LoginWithCustomID(request, (PlayFab.ClientModels.LoginResult loginResult) => 
		{
			//Get all characters
			PlayFab.ClientModels.ListUsersCharactersRequest listCharRequest = new PlayFab.ClientModels.ListUsersCharactersRequest()
			{
				PlayFabId = loginResult.PlayFabId
			};
			   
			PlayFab.PlayFabClientAPI.GetAllUsersCharacters(listCharRequest, (PlayFab.ClientModels.ListUsersCharactersResult listCharResult) =>
            {
				for(int i=0; i < listCharResult.Characters.Count; i++)
				{
					// Only the first character of either listed type is examined. The return after
					// starting its inventory request stops the loop and skips the no-car-character
					// fallback below.
					if(listCharResult.Characters[i].CharacterType.Equals("driveahead.characters.car") || listCharResult.Characters[i].CharacterType.Equals("carchar"))
					{
						var charInvRequest = new PlayFab.ClientModels.GetCharacterInventoryRequest()
						{
							CatalogVersion = "Cars",
							CharacterId = listCharResult.Characters[i].CharacterId
						};
						
						PlayFab.PlayFabClientAPI.GetCharacterInventory(charInvRequest, (PlayFab.ClientModels.GetCharacterInventoryResult charInvResult) => 
						{
							Debug.Log("#splashscreen: got car char inventory. Item count " + charInvResult.Inventory.Count);
							// Any item at all in that character's inventory marks a returning
							// player. In every callback _isNewPlayer is written before the
							// finished flag, so the poller never sees finished with a stale
							// answer.
							if(charInvResult.Inventory.Count > 0)
							{
                                _isNewPlayer = false;
                                _finishedCheckingCarsFromPlayfab = true;
							}
							else
							{
                                _isNewPlayer = true;
                                _finishedCheckingCarsFromPlayfab = true;
							}
							
						}, (PlayFab.PlayFabError error) => 
						{
							Debug.Log("#splashscreen: Error fetching car character inventory");
							_isNewPlayer = true;
							_finishedCheckingCarsFromPlayfab = true;
						});
						return;
					}
				}
				Debug.Log("#splashscreen: no car character found");
				_isNewPlayer = true;
				_finishedCheckingCarsFromPlayfab = true;
				
            }, (PlayFab.PlayFabError error) =>
            {
                Debug.Log("#splashscreen: Error Getting a list of player's characters");
				_isNewPlayer = true;	
				_finishedCheckingCarsFromPlayfab = true;
            });
		}, (PlayFab.PlayFabError error) => 
		{
			Debug.Log("#splashscreen: Error logging into playfab with custom ID");
			_isNewPlayer = true;
			_finishedCheckingCarsFromPlayfab = true;
		});
	}

	void InitSplashImages()
	{
		Color DAColor = _DASplashimage.color;
		Color MGColor = _MGSplashimage.color;

        // Width over height: 4:3 gives about 1.33 and shows the iPad image, while 16:9 gives about
        // 1.78 and shows the other. Exactly one of the two images starts opaque.
        float aspectRatio = (float)Screen.width / (float)Screen.height;

        if (aspectRatio < 1.5f)
        {
            //4:3 devices or narrower
            _DASplashimage.color = new Color(1f, 1f, 1f, 0);
            _DASplashimageIPad.color = new Color(1, 1, 1, 1f);
        }
        else
        {
            //16:9 and all others
            _DASplashimage.color = new Color(1, 1, 1, 1f);
            _DASplashimageIPad.color = new Color(1f, 1f, 1f, 0);
        }

		// the second splash starts fully transparent
		_MGSplashimage.color = new Color(MGColor.r, MGColor.g, MGColor.b, 0f);
	}

	IEnumerator FadeSplashes(Action callback)
	{
		Color DAOrigColor = _DASplashimage.color;
		Color MGOrigColor = _MGSplashimage.color;
		float timeDASplash = 0;
        bool processDASplash = true;

		// Invokes the callback before the first yield, so it counts toward RoutineCallback the
		// moment StartCoroutine is called.
		if (callback != null) { callback(); }
        yield return null;
    }

    IEnumerator AsynchronousLoad (string scene, Action callback)
    {
        Debug.Log("####Beginning async load for " + scene);
        // Setting allowSceneActivation to false holds the loaded scene until RoutineCallback
        // releases it. While it is held, Unity caps progress at 0.9 and isDone stays false, so the
        // loop ends through the break rather than its condition.
        async = SceneManager.LoadSceneAsync(scene);
        async.allowSceneActivation = false;

        Debug.Log("####Starting loading scene...");
        while (!async.isDone)
        {
            // Progress is rescaled so a raw 0.9 reads as 1, then mapped onto the upper half of the
            // bar: raw 0.45 gives 0.5 and a bar value of 0.75. The loop exits once the rescaled
            // value reaches 0.9, which is raw 0.81.
            float progress = Mathf.Clamp01(async.progress / 0.9f);
            ProgressBar.value = (0.5f) + (progress / 2f);

            if (progress >= 0.9f)
            {
                break;
            }
            else
            {
                yield return null;
            }
        }

        Debug.Log("####Async load completed");

        if (callback != null) { callback(); }
    }

    private IEnumerator CheckGeoLocation(float timeout)
    {
		// GetString returns an empty string when the key is missing, so only a stored non-empty
		// code skips the lookup.
		string countryCode = PlayerPrefs.GetString("countryCode");
		if(countryCode != null && !countryCode.Equals(string.Empty))
        {
			Debug.Log("Geolocation already exists, not checking again");
			_countryCode = countryCode;
			yield break;
        }
        else
        {
            _countryCode = string.Empty;
        }

        // Range(0, 2) on ints yields 0 or 1, which picks the service tried first; the other
        // becomes the fallback.
        int rnd = UnityEngine.Random.Range(0, 2);

        GetGeoLocation getLocationJob;

        if (rnd == 0)
        {
            getLocationJob = new GetGeoLocationNekudo();
        }
        else
        {
            getLocationJob = new GetGeoLocationPetabyet();
        }

        getLocationJob.Start();

        float timer = timeout;
        // Counts down with unscaledDeltaTime. Success returns at once, while a failed job or an
        // expired timer both fall through to the second service.
        while (timer > 0)
        {
            if (getLocationJob.JobDone)
            {
                if (getLocationJob.Successful)
                {
                    _countryCode = getLocationJob.GetResult();
                    PlayerPrefs.SetString("countryCode", _countryCode);
                    Debug.Log("Geolocation job done, result: " + _countryCode);
                    yield break;
                }
                else
                {
                    Debug.Log("Geolocation job failed, error: " + getLocationJob.GetError());
                    break;
                }
            }
            timer -= Time.unscaledDeltaTime; 
            yield return null;
        }
        
        if (rnd == 0)
        {
            getLocationJob = new GetGeoLocationPetabyet();
        }
        else
        {
            getLocationJob = new GetGeoLocationNekudo();
        }

        getLocationJob.Start();

        // The second attempt gets a fresh full timeout. The coroutine ends after this loop
        // whatever happens, and _countryCode stays empty unless a job succeeded.
        timer = timeout;
        while (timer > 0)
        {
            if (getLocationJob.JobDone)
            {
                if (getLocationJob.Successful)
                {
                    _countryCode = getLocationJob.GetResult();
                    PlayerPrefs.SetString("countryCode", _countryCode);
                    Debug.Log("Geolocation job done, result: " + _countryCode);
                    break;
                }
                else
                {
                    Debug.Log("Geolocation job failed, error: " + getLocationJob.GetError());
                    break;
                }
            }
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Base job for the geolocation lookups. ThreadFunction is the job's work, Successful reports
    /// the outcome, and GetResult and GetError expose the code or the message. JobDone and Start
    /// come from ThreadedJob.
    /// </summary>
    public class GetGeoLocation : ThreadedJob
    {
        protected string _countryCode = string.Empty;

        protected string _error = string.Empty;

        public bool Successful { get; protected set; }

        protected override void ThreadFunction()
        {
            // Subclasses call this first, so any early return on error leaves Successful false.
            Successful = false;
        }

        public string GetResult()
        {
            return _countryCode;
        }

        public string GetError()
        {
            return _error;
        }
    }

    public class GetGeoLocationNekudo : GetGeoLocation
    {
        protected override void ThreadFunction()
        {
            base.ThreadFunction();

            var webClient = new WebClient();
            var url = "http://geoip.nekudo.com/api";
            string response;
            try
            {
                // Download, parse and lookup each have their own catch that records a message and
                // returns. Successful therefore becomes true only after the code has been read.
                response = webClient.DownloadString(url);
            }
            catch (WebException we)
            {
                _error = "Error downloading the resource: " + url;
                return;
            }
            catch (NotSupportedException nse)
            {
                _error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
                return;
            }

            JSONNode parsedJSON = null;

            try
            {
                parsedJSON = JSON.Parse(response);
            }
            catch (Exception ex)
            {
                _error = "SimpleJSON.JSON.Parse Exception";
                return;
            }

            try
            {
                // Reads the code nested under a country object; the other service's reply has it
                // as a top-level country_code.
                _countryCode = (string) parsedJSON["country"]["code"];
                Successful = true;
            }
            catch (Exception ex)
            {
                _error = "Value not found in JSON";
            }
        }
    }

    public class GetGeoLocationPetabyet : GetGeoLocation
    {
        protected override void ThreadFunction()
        {
            base.ThreadFunction();

            var webClient = new WebClient();
            var url = "http://api.petabyet.com/geoip/";
            string response;

            try
            {
                response = webClient.DownloadString(url);
            }
            catch (WebException we)
            {
                _error = "Error downloading the resource: " + url;
                return;
            }
            catch (NotSupportedException nse)
            {
                _error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
                return;
            }

            JSONNode parsedJSON = null;
            try
            {
                parsedJSON = JSON.Parse(response);
            }
            catch (Exception ex)
            {
                _error = "SimpleJSON.JSON.Parse Exception";
                return;
            }
            try
            {
                // Reads a top-level country_code key, unlike the nested form read by the other
                // lookup.
                _countryCode = (string)parsedJSON["country_code"];

                Successful = true;
            }
            catch (Exception ex)
            {
                _error = "Value not found in JSON";
            }
        }


    }
}
