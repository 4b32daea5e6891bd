/*
 * Drives a modal mission card for a calendar mission. Opening it stores the mission, fades in a
 * backdrop, fills the card's text, background and border from that mission, and sets up one or two
 * replay cards when Everyplay is enabled. It then scales the card in. Closing runs the same
 * animations in reverse order. Open and close share two coroutine handles, so each call stops
 * whatever animation is still running before it starts its own. Playing the mission configures the
 * match singletons, logs an analytics event and loads the game scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DailyMissionCard : MonoBehaviour
{
    /// <summary>
    /// Picks the daily or weekly overlay sprites when the mission theme is one of the
    /// calendar-defined ones.
    /// </summary>
    [SerializeField] private Utils.CalendarType type;
    [Header("Info Fields")] public Text title;
    public Text description;
    public Text prize;

    [Header("Spawning")] public AnimationCurve fadeEasingCurve;
    public float fadeEasingSpeed;
    public AnimationCurve cardEasingCurve;
    public float cardEasingSpeed;

    [Header("Swap cards")] public AnimationCurve swapEasingCurve;
    public float swapSpeed;

    [Header("Card Themes")] public DailyMissionCardTheme[] cardThemes;

    [Header("Card Element Graphics")] public Sprite rareBorder;
    public Sprite legendaryBorder;
    public Sprite achievementBorder;

    [Header("Card Components")] public Image fadeBackground;
    public GameObject cardObject;
    public Image cardBackground;
    public Image achievementIcon;
    public Button playButton;
    public GameObject switchButton;
    public ReplayCard replayCardRecord;
    public ReplayCard replayCardFeatured;
    public Image borderIcon;

    /// <summary>
    /// Set only by OpenDailyMissionCard. RefreshCardInfo and PlayMission read it without a null
    /// check, so the card must have been opened first.
    /// </summary>
    private RuntimeMission _mission;
    /// <summary>
    /// Outer spawn or despawn sequence, kept as the IEnumerator so that StopCoroutine can cancel
    /// that same instance later.
    /// </summary>
    private IEnumerator animationRoutine;
    /// <summary>
    /// Fade or scale step currently run by the outer sequence. It is started as a separate
    /// coroutine, so stopping the outer one alone would leave it running.
    /// </summary>
    private Coroutine innerAnimationRoutine;

    //0 - card world record
    //1 - card featured challenge
    private int cardOnTop;

    /// <summary>
    /// Blocks further swaps until swapAnimation has finished, so two swaps never move the same
    /// rects at once.
    /// </summary>
    private bool cardsAreMoving;

    /// <summary>
    /// Starts with an empty handler, so raising the event works even when nobody has subscribed.
    /// </summary>
    public event DoOnDailyMissionCardEvent OnDailyMissionCardEvent = (DailyMissionCardEvent dailyEvent) => { };

    public RuntimeMission Mission
    {
        get { return _mission; }
    }

    void NotifyDailyMissionCardEvent(DailyMissionCardEvent dailyEvent)
    {
        if (OnDailyMissionCardEvent != null)
            OnDailyMissionCardEvent(dailyEvent);
    }


    /// <summary>
    /// Hides the backdrop until the first open. It also hides the world-record replay card when
    /// Everyplay is off, because only the featured card is used in that mode.
    /// </summary>
    private void Start()
    {
        fadeBackground.gameObject.SetActive(false);

        if (!ResourceManagerMono.Instance.IsEveryplayEnabled() && replayCardRecord != null)
        {
            replayCardRecord.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activates this object and raises Open before anything animates. It then cancels any running
    /// open or close animation, so the new spawn sequence does not compete for the backdrop alpha
    /// or the card scale. A cancelled animation leaves its values mid-way, and the new one restarts
    /// its curve from 0.
    /// </summary>
    public void OpenDailyMissionCard(RuntimeMission mission)
    {
        Debug.Log("opening mission card");
        gameObject.SetActive(true);

        NotifyDailyMissionCardEvent(DailyMissionCardEvent.Open);

        _mission = mission;

        if (animationRoutine != null)
            StopCoroutine(animationRoutine);
        if (innerAnimationRoutine != null)
            StopCoroutine(innerAnimationRoutine);

        animationRoutine = SpawnMissionCardRoutine();

        StartCoroutine(animationRoutine);
    }

    /// <summary>
    /// Starts the despawn sequence, which deactivates the card and then the backdrop, but leaves
    /// this object itself active.
    /// </summary>
    public void CloseDailyMissionCard()
    {
        Debug.Log("closing mission card");

        NotifyDailyMissionCardEvent(DailyMissionCardEvent.Close);

        if (animationRoutine != null)
            StopCoroutine(animationRoutine);
        if (innerAnimationRoutine != null)
            StopCoroutine(innerAnimationRoutine);

        animationRoutine = DespawnMissionCardRoutine();

        StartCoroutine(animationRoutine);

        // Replay cards are only dismissed when Everyplay is enabled, matching the only case in
        // which the spawn sequence shows them.
        if (ResourceManagerMono.Instance.IsEveryplayEnabled())
        {
            replayCardRecord.DismissReplayCard();
            replayCardFeatured.DismissReplayCard();
        }
    }

    /// <summary>
    /// Fills the visible fields from _mission. The mission description is formatted with its
    /// replace strings only when at least one is present.
    /// </summary>
    private void RefreshCardInfo()
    {
        title.text = LocalizationManager.Instance.GetString(_mission.MissionName);;

        if (_mission.MissionDescriptionReplaceStrings != null && _mission.MissionDescriptionReplaceStrings.Length > 0)
        {
            description.text = LocalizationManager.Instance.GetFormattedString(_mission.MissionDescrption,
                _mission.MissionDescriptionReplaceStrings);
        }
        else
        {
            description.text = LocalizationManager.Instance.GetString(_mission.MissionDescrption);
        }

        prize.text = MissionManager.Instance.CoinRewardAmount(_mission).ToString();

        // Golden calendar missions get the urgent overlay, other calendar-defined missions the
        // normal one. If the theme manager returns null, the previous background stays.
        if (_mission.MissionTheme == Utils.MissionTheme.CalendarDefined)
        {
            var sprite = GameManager.Instance.ThemeManager.GetThemedSprite(type == Utils.CalendarType.Daily ? CalendarUIElementID.OverlayNormalDaily : CalendarUIElementID.OverlayNormalWeekly);
            
            if (sprite != null)
            {
                cardBackground.sprite = sprite;
            }
        }
        else if (_mission.MissionTheme == Utils.MissionTheme.CalendarDefinedGolden)
        {
            var sprite = GameManager.Instance.ThemeManager.GetThemedSprite(type == Utils.CalendarType.Daily ? CalendarUIElementID.OverlayUrgentDaily : CalendarUIElementID.OverlayUrgentWeekly);
            if (sprite != null)
            {
                cardBackground.sprite = sprite;
            }
        }
        else
        {
            // Any other theme is looked up in cardThemes. If several entries match, the last one
            // wins; if none match, the background is left unchanged. Only this branch resizes the
            // image to the sprite.
            for (int i = 0; i < cardThemes.Length; i++)
            {
                if (_mission.MissionTheme == cardThemes[i].missionTheme)
                {
                    cardBackground.sprite = _mission.EpicBorder
                        ? cardThemes[i].epicCardBackground
                        : cardThemes[i].cardBackground;

                    cardBackground.SetNativeSize();
                }
            }
        }

        if (_mission.Rarity == Rarity.Achievement)
        {
            achievementIcon.gameObject.SetActive(true);
        }
        else
        {
            achievementIcon.gameObject.SetActive(false);
        }

        // Common hides the border. A rarity not listed here leaves the border exactly as the
        // previous mission set it.
        switch (_mission.Rarity)
        {
            case Rarity.Common:
                borderIcon.gameObject.SetActive(false);
                break;
            case Rarity.Rare:
                borderIcon.gameObject.SetActive(true);
                borderIcon.sprite = rareBorder;
                break;
            case Rarity.Legendary:
                borderIcon.gameObject.SetActive(true);
                borderIcon.sprite = legendaryBorder;
                break;
            case Rarity.Achievement:
                borderIcon.gameObject.SetActive(true);
                borderIcon.sprite = achievementBorder;
                break;
        }
    }

    /// <summary>
    /// Records the mission as unlocked only once, and saves only when it was newly added. It then
    /// hands the mission to MissionManager and reads it back from there for the analytics payload.
    /// </summary>
    public void PlayMission()
    {
        var gm = GameManager.Instance;

        if (!PlayerDataManager.Instance.PlayerData.unlockedDailyMissions.Contains(_mission.MissionID))
        {
            PlayerDataManager.Instance.PlayerData.unlockedDailyMissions.Add(_mission.MissionID);
            PlayerDataManager.Instance.SaveGame();
        }

        MatchSettings.Instance.useMultipleCars = false;

        MissionManager.Instance.SetUp(_mission, default(DateTime));

        gm.currentMissionType = Utils.MissionType.Calendar;

        var currentMission = MissionManager.Instance.Mission;

        // mission_goal_target is the first description replace string, or "-" when there is none.
        var eventParams = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("game_id",
                SingletonBase<GameManager>.Instance.GenerateMatchID()),
            new KeyValuePair<string, object>("game_mode", "Calendar mission"),
            new KeyValuePair<string, object>("game_start_cause", "Menu"),
            new KeyValuePair<string, object>("last_game_mode", gm.lastGameMode.ToString()),
            new KeyValuePair<string, object>("mission_name", currentMission.MissionName),
            new KeyValuePair<string, object>("mission_goal_type", currentMission.MissionDescrption),
            new KeyValuePair<string, object>("mission_goal_target",
                (currentMission.MissionDescriptionReplaceStrings != null &&
                 currentMission.MissionDescriptionReplaceStrings.Length > 0)
                    ? currentMission.MissionDescriptionReplaceStrings[0]
                    : "-"),
        };

        AnalyticsController.GenericAnalyticsEvent("GameStarted", eventParams);

        // Player one is human and player two is AI, with demo mode off, for the match about to
        // load.
        MatchSettings.Instance.p1AIOn = false;
        MatchSettings.Instance.p2AIOn = true;
        MatchSettings.Instance.demoMode = false;

        // LoadScene takes effect at the end of the frame, so the activeScene assignment that
        // follows still runs.
        SceneManager.LoadScene("Game");
        gm.activeScene = Utils.Scenes.Main;
    }

    /// <summary>
    /// The backdrop fades in fully before the card info is refreshed and the replay cards are
    /// configured. Only after that does the card scale in.
    /// </summary>
    IEnumerator SpawnMissionCardRoutine()
    {
        innerAnimationRoutine = StartCoroutine(FadeBackgroundRoutine(1));
        yield return innerAnimationRoutine;

        RefreshCardInfo();
        if (ResourceManagerMono.Instance.IsEveryplayEnabled())
        {
            // Both replay cards are shown when the mission collects items, or is King of the Hill
            // without a time win or with player 2 winning by time, or is won by player 1 on time
            // while enemies spawn. In every other case only the featured card is shown.
            bool moreThanOneReplayOrWorldRecord = false;
            if (_mission.WinByCollectingItems)
            {
                moreThanOneReplayOrWorldRecord = true;
            }

            if (_mission.GameMode == Utils.GameMode.Koth)
            {
                if (_mission.WinByTime == false || (_mission.WinByTime && _mission.PlayerToWinByTime == 2))
                {
                    moreThanOneReplayOrWorldRecord = true;
                }
            }

            if (_mission.WinByTime && _mission.PlayerToWinByTime == 1 && _mission.SpawnEnemies != 0)
            {
                moreThanOneReplayOrWorldRecord = true;
            }

            if (moreThanOneReplayOrWorldRecord)
            {
                switchButton.gameObject.SetActive(true);

                // A later sibling draws on top in the UI. If featured currently sits above the
                // record card, their indices are exchanged so the record card is on top. For
                // example, record 2 and featured 3 become record 3 and featured 2, which matches
                // cardOnTop = 0.
                if (replayCardFeatured.transform.GetSiblingIndex() > replayCardRecord.transform.GetSiblingIndex())
                {
                    int replayCardFeaturedIndex = replayCardFeatured.transform.GetSiblingIndex();
                    int replayCardRecordIndex = replayCardRecord.transform.GetSiblingIndex();

                    replayCardRecord.transform.SetSiblingIndex(replayCardFeaturedIndex);
                    replayCardFeatured.transform.SetSiblingIndex(replayCardRecordIndex);
                }

                cardOnTop = 0;

                // Top card rests at (150, 0). The card behind is offset to (165, 45) so that its
                // edge stays visible.
                replayCardRecord.endPos = new Vector3(150, 0, 0);
                replayCardFeatured.endPos = new Vector3(165, 45, 0);

                replayCardRecord.worldRecordText.gameObject.SetActive(true);
                replayCardFeatured.featuredReplayText.gameObject.SetActive(false);

                replayCardFeatured.glow.SetActive(false);
                replayCardRecord.glow.SetActive(true);

                // Only the top card's light overlay is visible and enabled. swapAnimation fades
                // these two alphas against each other.
                replayCardRecord.lightEffect.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                replayCardRecord.lightEffect.GetComponent<Image>().enabled = true;
                
                replayCardFeatured.lightEffect.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                replayCardFeatured.lightEffect.GetComponent<Image>().enabled = false;
                
                replayCardRecord.ShowMissionReplay(_mission, ReplayCard.MissionReplayType.WorldRecord);
                replayCardFeatured.ShowMissionReplay(_mission, ReplayCard.MissionReplayType.Featured);

                


                //show cards swap button
            }
            else
            {
                switchButton.gameObject.SetActive(false);

                // With a single card, featured takes the top position, glow and light effect
                // itself.
                replayCardFeatured.endPos = new Vector3(150, 0, 0);

                replayCardFeatured.glow.SetActive(true);
                
                replayCardFeatured.lightEffect.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                replayCardFeatured.lightEffect.GetComponent<Image>().enabled = true;

                replayCardFeatured.featuredReplayText.gameObject.SetActive(true);
                replayCardFeatured.ShowMissionReplay(_mission, ReplayCard.MissionReplayType.Featured);

                //hide card swap button
            }
        }

        innerAnimationRoutine = StartCoroutine(ScaleRoutine(1));
        yield return innerAnimationRoutine;
    }

    /// <summary>
    /// Ignored while a swap is animating. cardOnTop flips first, and the card that should end up on
    /// top is passed as the second argument. For example, from 0 it becomes 1, record is passed
    /// first and featured second.
    /// </summary>
    public void swapReplayCards()
    {
        if (cardsAreMoving == true)
        {
            return;
        }

        cardOnTop = (1 - cardOnTop);

        if (cardOnTop == 0)
        {
            replayCardRecord.worldRecordText.gameObject.SetActive(true);
            replayCardFeatured.featuredReplayText.gameObject.SetActive(false);

            StartCoroutine(swapAnimation(replayCardFeatured, replayCardRecord));
        }
        else
        {
            replayCardRecord.worldRecordText.gameObject.SetActive(false);
            replayCardFeatured.featuredReplayText.gameObject.SetActive(true);

            StartCoroutine(swapAnimation(replayCardRecord, replayCardFeatured));
        }

        cardsAreMoving = true;


        //swap record and replay cards
    }

    /// <summary>
    /// Each card moves to the other's starting position along swapEasingCurve, while the first
    /// card's light alpha falls from 1 to 0 and the second's rises. At swapSpeed 2 this takes about
    /// half a second.
    /// </summary>
    IEnumerator swapAnimation(ReplayCard replayCard1, ReplayCard replayCard2)
    {
        float progress = 0;

        RectTransform replayCard1Rect = replayCard1.GetComponent<RectTransform>();
        RectTransform replayCard2Rect = replayCard2.GetComponent<RectTransform>();

        // End points are captured before the loop, so each card travels the full distance between
        // the two positions taken at the start.
        Vector3 replayCard1EndPos = replayCard2Rect.localPosition;
        Vector3 replayCard2EndPos = replayCard1Rect.localPosition;

        Vector3 replayCard1ToMove = replayCard1EndPos - replayCard1Rect.localPosition;
        Vector3 replayCard2ToMove = replayCard2EndPos - replayCard2Rect.localPosition;

        Vector3 replayCard1Pos = replayCard1Rect.localPosition;
        Vector3 replayCard2Pos = replayCard2Rect.localPosition;

        var OverlayEffectRecord = replayCard1.lightEffect.GetComponent<Image>();
        var OverlayEffectFeatured = replayCard2.lightEffect.GetComponent<Image>();

        var overlayRecordColor = OverlayEffectRecord.color;
        var overlayFeaturedcolor = OverlayEffectFeatured.color;

        bool siblingIndexed = false;

        OverlayEffectRecord.enabled = true;
        OverlayEffectFeatured.enabled = true;

        while (progress < 1)
        {
            progress += Time.deltaTime * swapSpeed;

            replayCard1Rect.localPosition =
                replayCard1Pos + replayCard1ToMove * swapEasingCurve.Evaluate(progress);
            replayCard2Rect.localPosition =
                replayCard2Pos + replayCard2ToMove * swapEasingCurve.Evaluate(progress);


            overlayRecordColor.a = 1 - progress;
            overlayFeaturedcolor.a = progress;

            OverlayEffectRecord.color = overlayRecordColor;
            OverlayEffectFeatured.color = overlayFeaturedcolor;

            // The draw order is exchanged once, at the half-way point, so the cards pass each
            // other visually mid-move. The glow moves to the card that is now on top at the same
            // moment.
            if (progress > 0.5f && siblingIndexed == false)
            {
                int replayCard1ReplaceSibling = replayCard2.transform.GetSiblingIndex();
                int replayCard2ReplaceSibling = replayCard1.transform.GetSiblingIndex();

                replayCard1.transform.SetSiblingIndex(replayCard1ReplaceSibling);
                replayCard2.transform.SetSiblingIndex(replayCard2ReplaceSibling);

                replayCard1.glow.gameObject.SetActive(false);
                replayCard2.glow.gameObject.SetActive(true);

                siblingIndexed = true;
            }

            yield return null;
        }


        // Only the first card's overlay is disabled at the end. The second card's overlay stays
        // enabled at full alpha.
        OverlayEffectRecord.enabled = false;
        cardsAreMoving = false;
        yield break;
    }

    /// <summary>
    /// Reverse of the spawn sequence: the card scales out first and the backdrop fades after it.
    /// Each finishes by deactivating its own object.
    /// </summary>
    IEnumerator DespawnMissionCardRoutine()
    {
        innerAnimationRoutine = StartCoroutine(ScaleRoutine(-1));
        yield return innerAnimationRoutine;
        innerAnimationRoutine = StartCoroutine(FadeBackgroundRoutine(-1));
        yield return innerAnimationRoutine;
    }

    /// <summary>
    /// Positive direction drives progress from 0 up to at least 1, and negative direction from 1
    /// down to at most 0. Each frame adds or removes deltaTime times fadeEasingSpeed, and the curve
    /// turns progress into alpha while the backdrop's RGB is kept. At speed 2 and 60 fps a step is
    /// about 0.033, so a fade takes about 30 frames. The last step can overshoot the end slightly,
    /// to around 1.02 for example.
    /// </summary>
    IEnumerator FadeBackgroundRoutine(int direction)
    {
        bool process = true;
        var origColor = fadeBackground.color;
        // Runs at least one frame even when progress is already at the end. The backdrop is only
        // deactivated after the fade-out loop ends.
        if (direction < 0)
        {
            float progress = 1;
            while (process)
            {
                progress -= Time.deltaTime * fadeEasingSpeed;
                var alpha = fadeEasingCurve.Evaluate(progress);

                fadeBackground.color = new Color(origColor.r, origColor.g, origColor.b, alpha);

                if (progress <= 0)
                    process = false;

                yield return new WaitForEndOfFrame();
            }

            fadeBackground.gameObject.SetActive(false);
        }
        else
        {
            // Activated before the first frame of the fade-in, so the rising alpha is visible.
            fadeBackground.gameObject.SetActive(true);
            float progress = 0;
            while (process)
            {
                progress += Time.deltaTime * fadeEasingSpeed;
                var alpha = fadeEasingCurve.Evaluate(progress);
                fadeBackground.color = new Color(origColor.r, origColor.g, origColor.b, alpha);

                if (progress >= 1)
                    process = false;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Same stepping as FadeBackgroundRoutine, but the curve value is applied as a uniform scale of
    /// cardObject. The scale-out uses cardEasingSpeed, while the scale-in steps by fadeEasingSpeed.
    /// </summary>
    IEnumerator ScaleRoutine(int direction)
    {
        bool process = true;
        if (direction < 0)
        {
            float progress = 1;
            while (process)
            {
                progress -= Time.deltaTime * cardEasingSpeed;
                var scale = cardEasingCurve.Evaluate(progress);

                cardObject.transform.localScale = new Vector3(scale, scale, scale);

                if (progress <= 0)
                    process = false;

                yield return new WaitForEndOfFrame();
            }

            cardObject.gameObject.SetActive(false);
        }
        else
        {
            cardObject.gameObject.SetActive(true);
            float progress = 0;
            while (process)
            {
                progress += Time.deltaTime * fadeEasingSpeed;
                var scale = cardEasingCurve.Evaluate(progress);

                cardObject.transform.localScale = new Vector3(scale, scale, scale);

                if (progress >= 1)
                    process = false;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    public enum DailyMissionCardEvent
    {
        Open,
        Close
    }

    public delegate void DoOnDailyMissionCardEvent(DailyMissionCardEvent dailyEvent);
}
