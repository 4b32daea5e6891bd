/*
 * Shows a sliding card with a thumbnail, holder name and play button for an Everyplay replay of a
 * mission. ShowMissionReplay picks a query type, slides the card in, and either reuses the cached
 * VideoQueryEntry for the mission's Id or creates one with a new EveryplayVideoFetcher component,
 * which starts the query at once. The entry reports back through FetcherCallback or
 * FetcherCallbackFailed, and the card updates only if that mission is still the one in
 * _selectedReplay. The play button opens the selected entry's video URL and logs an analytics
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ReplayCard : MonoBehaviour
{
    /// <summary>
    /// Kinds of replay query. ShowMissionReplay may turn Featured into MostViews or MostLikes;
    /// otherwise Featured falls to the creation-time query in GetVideoForMission.
    /// </summary>
    public enum MissionReplayType
    {
        WorldRecord,
        Featured,
        MostLikes,
        MostViews,
    }

    public enum ItemReplayType
    {
        KothRecord,
        KothMonthlyRecord,
        Featured,
        MostLikes,
        MostViews,
        
    }

    public AnimationCurve movementEase;
    public float easeSpeed;
    public Vector3 startPos;
    public Vector3 endPos;
    public AnimationCurve viralityRatio;

    public AnimationCurve playIconAnimation;
    /// <summary>
    /// Id of the mission the card currently shows. Callbacks and the play button act only on the
    /// entry stored under this key, and DismissReplayCard sets it to -1.
    /// </summary>
    private int _selectedReplay = 0;
    IEnumerator _movementRoutine;
    /// <summary>
    /// One query entry per mission Id, kept across shows so a finished fetch is reused. Failed
    /// entries are removed, so the next show of that mission starts a new query.
    /// </summary>
    private Dictionary<int, VideoQueryEntry> _savedReplays = new Dictionary<int, VideoQueryEntry>();
    public Transform featuredReplayText;
    public Transform worldRecordText;
    public Image PlayIcon;
    public Image LoadingSpinner;
    public Text recordHolder;
    public RawImage thumb;
    public GameObject lightEffect;
    public GameObject glow;

    MissionReplayType currentMissionReplayType = MissionReplayType.WorldRecord;

    void Start()
    {
	    // With Everyplay off, the play button gets no listener and the card keeps its scene state.
	    if (!ResourceManagerMono.Instance.IsEveryplayEnabled())
	    {
		    return;
	    }
			_savedReplays = new Dictionary<int, VideoQueryEntry>();
			GetComponentInChildren<Button>().onClick.AddListener(() => { OnPlayButtonOnClick(); });
			ShowDownloadImage();
		}

    public void ShowMissionReplay(RuntimeMission mission, MissionReplayType replayType = MissionReplayType.WorldRecord)
    {
        // Stored before Featured may be switched below, so the analytics event reports the
        // requested type, not the one queried.
        currentMissionReplayType = replayType;

        if (replayType == MissionReplayType.Featured)
        {
            //calculate virality ratio
            System.DateTime targetTime = GameManager.Instance.GetServerOrDeviceTime();
            System.DateTime dayTomorow = targetTime.Date.AddDays(1);
            System.TimeSpan timeToEndOfDay = dayTomorow - targetTime;
            long secondsToTomorrow = timeToEndOfDay.Ticks / System.TimeSpan.TicksPerSecond;
            long secondsToEndOfDay = 24*60*60;

            // dayRatio is the share of the day still left. At 18:00, secondsToTomorrow is 21600
            // and dayRatio is 0.25, so the curve is read at 0.75, the share already gone.
            float dayRatio = (float)secondsToTomorrow / (float)secondsToEndOfDay;


            float steepness = viralityRatio.Evaluate(1 - dayRatio);

            // With steepness s, the type switches with chance s: MostViews with chance s*s and
            // MostLikes with s*(1-s); otherwise it stays Featured. For s = 0.5 that is 25% views,
            // 25% likes and 50% featured.
            if (Random.Range(0, 1.0f) < steepness)
            {
                if (Random.Range(0, 1.0f) < steepness)
                {
                    replayType = MissionReplayType.MostViews;
                }
                else
                {
                    replayType = MissionReplayType.MostLikes;
                }
            }
        }

        ShowReplayCard(1);

        // The replay type matters only on the first show of a mission; a cached entry is reused
        // whatever type is asked for later. An entry still in flight shows nothing here and relies
        // on FetcherCallback once it completes.
        if (_savedReplays.ContainsKey(mission.Id))
        {
            if (_savedReplays[mission.Id].isCompleted)
            {
                StartCoroutine(ChangeThumbnail(_savedReplays[mission.Id].fetcher.Texture));
                GetComponentInChildren<SoundButton>().enabled = true;
                recordHolder.text = _savedReplays[mission.Id].fetcher.Username;
            }
        }
        else
        {
            ShowDownloadImage();
            EveryplayVideoFetcher newFetcher = gameObject.AddComponent<EveryplayVideoFetcher>();
            _savedReplays.Add(mission.Id, new VideoQueryEntry(mission, replayType, newFetcher, this));
           
        }
        _selectedReplay = mission.Id;
    }

    void PlayReplay(string videoUrl)
    {
        Everyplay.PlayVideoWithURL(videoUrl);

        List<KeyValuePair<string, object>> analyticsValues = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("replay_type", currentMissionReplayType.ToString()),
        };
        AnalyticsController.GenericAnalyticsEvent("replay_watched", analyticsValues, 0f, true);
    }

    /// <summary>
    /// Fades the thumbnail in while fading the spinner out and growing the play icon. i rises by
    /// 6.6 per second until 2, about 0.3 seconds: the thumbnail alpha equals i, the spinner alpha 1
    /// - 2i reaches zero at i = 0.5, and the icon scale reads playIconAnimation from -1 to 1.
    /// </summary>
    public IEnumerator ChangeThumbnail(Texture texture)
    {
        thumb.texture = texture;

        Color fullColor = new Color(255, 255, 255, 0);
        Color finalColor = new Color(255, 255, 255, 1);
        float i = 0;
        while ((i) < 2)
        {
            i += Time.deltaTime * 6.6f;
            fullColor.a = i;
            finalColor.a = 1 - (i * 2);
            thumb.color = fullColor;
            PlayIcon.rectTransform.localScale = new Vector3(playIconAnimation.Evaluate(i - 1), playIconAnimation.Evaluate(i - 1), 1);
            LoadingSpinner.color = finalColor;
            yield return null;
        }
    }

    /// <summary>
    /// Stops any running slide before starting a new one, so a show and a dismiss never animate the
    /// card at the same time. Direction 1 slides in and -1 slides out.
    /// </summary>
    public void ShowReplayCard(int direction)
    {
        if (_movementRoutine != null)
        {
            StopCoroutine(_movementRoutine);
        }
        _movementRoutine = MovementRoutine(direction);
        StartCoroutine(_movementRoutine);
    }

    public void ShowDownloadImage()
    {
        thumb.color = UnityEngine.Color.clear;
        LoadingSpinner.color = UnityEngine.Color.white;
        PlayIcon.rectTransform.localScale = new Vector3(0,0,1);
        recordHolder.text = string.Empty;
        GetComponentInChildren<SoundButton>().enabled = false;
    }

    public void DismissReplayCard()
    {
        _selectedReplay = -1;
        ShowReplayCard(-1);
    }

    /// <summary>
    /// Called by a VideoQueryEntry when its fetch completes. A mission that is no longer selected
    /// is ignored here and gets its thumbnail from the cache on its next show.
    /// </summary>
    public void FetcherCallback(int missionID)
    {
        
        if (_selectedReplay == missionID)
        {
            StartCoroutine(ChangeThumbnail(_savedReplays[missionID].fetcher.Texture));
            GetComponentInChildren<SoundButton>().enabled = true;
            recordHolder.text = _savedReplays[missionID].fetcher.Username;
        }
    }

    public void FetcherCallbackFailed(int missionId)
    {
        if (_selectedReplay == missionId)
        {
            ShowDownloadImage();
            // The spinner is hidden as well, so a failed fetch leaves an empty card rather than
            // one that keeps loading.
            LoadingSpinner.color = UnityEngine.Color.clear;
        }
        _savedReplays.Remove(missionId);
    }

    /// <summary>
    /// Slides and scales the card together. Going in, the offset is endPos minus the current
    /// position and scale grows from 0; going out, the offset uses startPos and scale shrinks from
    /// 1. Both advance by easeSpeed per second, so with easeSpeed 2 the slide ends after about half
    /// a second, when timeMark is clamped to 1.
    /// </summary>
    IEnumerator MovementRoutine(int direction) 
    {
        bool continueEasing = true;
        Vector3 movementVector = endPos - transform.position;
        float scale = 0.0f;
        if (direction < 0)
        {
            movementVector = startPos - transform.position;
            scale = 1;
        }
        float timeMark = 0;
        while(continueEasing)
        {
            timeMark += Time.deltaTime * easeSpeed;
            timeMark = Mathf.Clamp01(timeMark);
            scale += direction * Time.deltaTime * easeSpeed;
            scale = Mathf.Clamp01(scale);

            float delta = movementEase.Evaluate(timeMark);
            transform.localPosition = movementVector * delta;
            transform.localScale = new Vector3(scale, scale, scale);
            if (timeMark >= 1)
            {
                continueEasing = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void OnPlayButtonOnClick()
    {
        // Nothing plays when no entry is cached for the selected mission, as after a dismissal or
        // a failed fetch.
        if (_savedReplays.ContainsKey(_selectedReplay))
        {
            PlayReplay(_savedReplays[_selectedReplay].fetcher.VideoUrl);
        }
    }
}


/// <summary>
/// Runs one replay query for a mission on its fetcher and passes the result to the owning
/// ReplayCard by mission Id.
/// </summary>
public class VideoQueryEntry
{
    public int id;
    public bool isCompleted;
    public EveryplayVideoFetcher fetcher;
    ReplayCard _replayCard;
    bool isWorldRecord;

    public VideoQueryEntry(RuntimeMission mission, ReplayCard.MissionReplayType replayType, EveryplayVideoFetcher fetcher, ReplayCard replayCard)
    {
        this.id = mission.Id;
        this.fetcher = fetcher;
        this._replayCard = replayCard;
        // Handlers are attached before the request is issued, so a completion raised during the
        // request still reaches this entry.
        SubscribeToFetcher(true);
        GetVideoForMission(mission, replayType);
    }

    public void SubscribeToFetcher(bool subscribe)
    {
        fetcher.DoOnFetchComplete -= OnQueryComplete;
        if (subscribe)
        {
            fetcher.DoOnFetchComplete += OnQueryComplete;
            fetcher.LoadFailed += OnQueryFailed;

        }
    }

    public void GetVideoForMission(RuntimeMission mission, ReplayCard.MissionReplayType replayType)
    {
        if (null == mission)
            return;

        //create a base request
        ReplayVideoRequest request = new ReplayVideoRequest();
        request.limit = 20;
        request.missionId = mission.MissionID;
        request.missionLocalizationKey = mission.MissionName;
        isWorldRecord = false;

        // WorldRecord picks the query by mission rules. Item-collecting missions, and Koth
        // missions not won by time or won by time with PlayerToWinByTime 2, take the fastest
        // completed run (GameTime ascending). Missions won by time with PlayerToWinByTime 1 and
        // enemies spawning take the highest KothScore. Any other mission sends no request, so the
        // card stays on its loading look.
        switch (replayType)
        {
                
            case ReplayCard.MissionReplayType.WorldRecord:
                isWorldRecord = true;
                //if its an item collecting mission, grab the replay with lowest time
                if (mission.WinByCollectingItems)
                {
                    request.missionCompletion = ReplayVideoRequest.MissionCompletionType.True;
                    request.sortElement = ReplayVideoRequest.SortElement.GameTime;
                    request.sortAscending = true;
                    GetVideoForRequest(request);
                    break;
                }
                else if (mission.GameMode == Utils.GameMode.Koth)
                {
                    if (!mission.WinByTime || (mission.WinByTime && mission.PlayerToWinByTime == 2))
                    {
                        request.missionCompletion = ReplayVideoRequest.MissionCompletionType.True;
                        request.sortElement = ReplayVideoRequest.SortElement.GameTime;
                        request.sortAscending = true;
                        GetVideoForRequest(request);
                        break;
                    }
                }
                if (mission.WinByTime && mission.PlayerToWinByTime == 1 && mission.SpawnEnemies != 0) //koth like mission
                {

                    request.missionCompletion = ReplayVideoRequest.MissionCompletionType.True;
                    request.sortElement = ReplayVideoRequest.SortElement.KothScore;
                    request.sortAscending = false;
                    GetVideoForRequest(request);
                    break;
                }
                break;
            case ReplayCard.MissionReplayType.MostViews:
                request.sortAscending = false;
                request.sortElement = ReplayVideoRequest.SortElement.Views;
                GetVideoForRequest(request);
                break;
            case ReplayCard.MissionReplayType.MostLikes:
                request.sortAscending = false;
                request.sortElement = ReplayVideoRequest.SortElement.Likes;
                GetVideoForRequest(request);
                break;

            default:
                // Featured that was not switched lands here and asks for replays ordered by
                // creation time.
                request.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
                GetVideoForRequest(request);
                break;

        }
    }

    public void GetVideoForRequest(ReplayVideoRequest request)
    {
        // For players in the CN region no query is sent, so neither callback arrives and the entry
        // never completes.
        if (GameManager.Instance.PlayerRegion != CountryCodes.CN)
        {
            fetcher.FetchVideoWithFullQuery(request.QueryString(), isWorldRecord);
        }
    }
    public void OnQueryComplete(EveryplayVideoFetcher fetcher)
    {
        isCompleted = true;
    }

    /// <summary>
    /// Marks the entry done so later shows reuse it, then lets the card update if the mission is
    /// still selected.
    /// </summary>
    public void OnQueryComplete()
    {
        isCompleted = true;
        _replayCard.FetcherCallback(id);
    }

    public void OnQueryFailed(EveryplayVideoFetcher fetcher)
    {
        _replayCard.FetcherCallbackFailed(id);
    }
}
