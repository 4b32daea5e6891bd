/*
 * Drives one reward chest on the calendar: whether it is locked, how many of its month's missions
 * are done, and what a tap does. Setup gives it a month, a threshold and a chest mission. Start
 * then counts completed missions in that month and unlocks the chest once the count reaches the
 * threshold. The Unlocked setter switches the lock, chest, star and particle visuals, and plays
 * the unlock animation while the chest mission is not yet completed. Tapping an unlocked chest
 * opens the shared daily mission card with the chest mission, and the card's open and close events
 * toggle this chest's open sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Utils;

public class CalendarSlotChest : MonoBehaviour
{
    [SerializeField] private Image OpenChest;
    [SerializeField] private Image ClosedChest;
    [SerializeField] private Image LockImage;
    [SerializeField] private Image PulsingStar;
    [SerializeField] private Image checkMark;
    [SerializeField] private ParticleSystem[] TouchEffects;
    [SerializeField] private ParticleSystem[] ClosedChestEffects;
    [SerializeField] private ParticleSystem[] OpeningEffects;
    [SerializeField] private ParticleSystem[] FinishOpeneningEffects;
    [SerializeField] private GameObject UnlockMoreMissionsBubble;

    [SerializeField] private string UnlockMoreLocalizationKey;
    [SerializeField] private Text CurrentlyUnlockedText;

    [SerializeField] private AnimationCurve openingShakeCurve;
    [SerializeField] private AnimationCurve openingSizeCurve;
    [SerializeField] private float shakeTime;

    [SerializeField] private float InfoShowTimeMax = 5f;

    private CalendarType type;

    private RuntimeMission _mission;
    public RuntimeMission Mission
    {
        get { return _mission; }
        set { _mission = value; }
    }

    /// <summary>
    /// The number of completed missions in the month needed to unlock; Setup overwrites the
    /// serialized value.
    /// </summary>
    [SerializeField] private int UnlockThreshold;
    /// <summary>
    /// The count from the last threshold check, used for the x/y label and the still-needed bubble.
    /// </summary>
    private int MissionsAlreadyCompleted;

    private DateTime _date;

    private bool _unlocked;

    public bool Unlocked
    {
        get { return _unlocked; }
        // Both branches call IsMissionCompleted, so _mission must be set before assigning. Locking
        // shows the lock, hides both chest sprites and turns the closed-chest particles on.
        // Unlocking animates the lock away when the chest mission is still open to claim.
        // Otherwise it shows the closed chest with a check mark, and the pulsing star appears only
        // for completed chests.
        set
        {
            _unlocked = value;
            if (_unlocked)
            {
                if (!IsMissionCompleted())
                {
                    StartCoroutine(OpenBox());
                }
                else
                {
                    LockImage.gameObject.SetActive(false);
                    ClosedChest.gameObject.SetActive(true);
                    CurrentlyUnlockedText.gameObject.SetActive(false);
                    if (checkMark != null)
                    {
                        checkMark.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                LockImage.gameObject.SetActive(true);
                ClosedChest.gameObject.SetActive(false);
            }
            foreach (ParticleSystem effect in ClosedChestEffects)
            {
                effect.gameObject.SetActive(!_unlocked);
            }
            if (IsMissionCompleted() && PulsingStar != null)
            {
                PulsingStar.gameObject.SetActive(_unlocked);
            }
            if (!_unlocked)
            {
                OpenChest.gameObject.SetActive(false);
                ClosedChest.enabled = true;
            }
        }
    }

    /// <summary>
    /// Becomes true only after this chest has opened the mission card, so card Open events show the
    /// open sprite on this chest alone. Any Close event clears it.
    /// </summary>
    private bool _active = false;

    private DailyMissionCard _dailyMissionCard;

    /// <summary>
    /// Holds the running info-bubble coroutine so a new tap or CloseBubble can stop its pending
    /// hide.
    /// </summary>
    private IEnumerator _routine;

    private void OnDailyCardEvent(DailyMissionCard.DailyMissionCardEvent dailyEvent)
    {
        switch (dailyEvent)
        {
            // Only the chest that opened the card reacts to the card opening.
            case DailyMissionCard.DailyMissionCardEvent.Open:
                if (_active)
                {
                    if (OpenChest != null)
                    {
                        OpenChest.gameObject.SetActive(true);
                    }
                    if (ClosedChest != null)
                    {
                        ClosedChest.enabled = false;
                    }
                }
                break;
            case DailyMissionCard.DailyMissionCardEvent.Close:
                _active = false;
                if (OpenChest != null)
                {
                    OpenChest.gameObject.SetActive(false);
                }
                if (ClosedChest != null)
                {
                    ClosedChest.enabled = true;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlock animation. After half a second it shakes the lock sideways, flipping direction every
    /// frame, with amplitude openingShakeCurve(t) × 0.15 and scale openingSizeCurve(t). The value t
    /// runs from 0 to 1 over shakeTime seconds. The lock's position and scale are then restored
    /// before it is hidden and the closed chest is shown.
    /// </summary>
    private IEnumerator OpenBox()
    {
        // run effects checklist
        yield return new WaitForSeconds(0.5f);

        foreach (ParticleSystem effect in OpeningEffects)
        {
            effect.Play();
        }

        var t = 0f;
        var shakeDir = 1f;

        var lock_t = LockImage.transform;

        var basePos = lock_t.position;
        var baseSize = lock_t.localScale;

        while (t < 1)
        {
            t += Time.deltaTime / shakeTime;
            shakeDir = -shakeDir;
            lock_t.position = basePos + new Vector3(shakeDir * openingShakeCurve.Evaluate(t) * 0.15f, 0, 0);
            lock_t.localScale = baseSize * openingSizeCurve.Evaluate(t);

            yield return null;
        }

        lock_t.position = basePos;
        lock_t.localScale = baseSize;
        

        LockImage.gameObject.SetActive(false);
        ClosedChest.gameObject.SetActive(true);

        // run open effects
        foreach (ParticleSystem effect in FinishOpeneningEffects)
        {
            effect.Play();
        }
    }

    // Use this for initialization
    void Start()
    {
        // The threshold check runs only here, so Setup must supply the date, threshold and mission
        // before the first frame. Later Setup calls only relock the chest without recounting.
        CheckIfReachedThreshold();
        SubscribeDailyCardEvents(true);
    }

    /// <summary>
    /// Assigning Unlocked runs the lock visuals and needs _mission set.
    /// </summary>
    public void ResetChest()
    {
        Unlocked = false;
        UnlockMoreMissionsBubble.SetActive(false);
    }

    private void SubscribeDailyCardEvents(bool subscribe)
    {
        // The mission card comes from the parent CalendarController. Removing the handler before
        // adding it means repeated calls never subscribe twice, and passing false only
        // unsubscribes.
        _dailyMissionCard = GetComponentInParent<CalendarController>().dailyMissionCard;

        if (_dailyMissionCard != null)
        {
            _dailyMissionCard.OnDailyMissionCardEvent -= OnDailyCardEvent;
            if (subscribe)
            {
                _dailyMissionCard.OnDailyMissionCardEvent += OnDailyCardEvent;
            }
        }
        else
        {
            Debug.LogError("Daily mission card not found!");
        }
    }

    public void Open()
    {
        // An unlocked tap opens the card. A locked tap plays a back sound, restarts the
        // info-bubble timer, shakes the lock and plays the touch effects.
        if (Unlocked)
        {
            StartCoroutine(openBox());
        }
        else
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("ButtonBack", true);
            if (_routine != null)
            {
                StopCoroutine(_routine);
            }
            _routine = ShowInfoPopUp();
            StartCoroutine(_routine);

            StartCoroutine(ShakeBox());

            foreach (ParticleSystem effect in TouchEffects)
            {
                effect.Play();
            }
        }
    }

    /// <summary>
    /// Shows the open sprite and raises the star's alpha from 0.25 to 1 at 5 per second, which
    /// takes about 0.15 seconds. It then marks this chest active and opens the mission card with
    /// the chest mission.
    /// </summary>
    IEnumerator openBox()
    {
        if (OpenChest != null)
        {
            OpenChest.gameObject.SetActive(true);
        }
        if (ClosedChest != null)
        {
            ClosedChest.enabled = false;
        }

        // Pulsating star effect
        Color col = new Color(255f, 255f, 255f, 0.25f);
        PulsingStar.color = col;

        while (col.a < 1)
        {
            col.a += Time.deltaTime * 5;
            PulsingStar.color = col;
            yield return null;
        }

        _active = true;

        // Open mission card
        _dailyMissionCard = GetComponentInParent<CalendarController>().dailyMissionCard;
        _dailyMissionCard.OpenDailyMissionCard(_mission);
    }

    public void CloseBubble()
    {
        // Stopping the routine prevents a pending hide from running after the bubble has already
        // been closed.
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }
        UnlockMoreMissionsBubble.SetActive(false);
    }

    public void Setup(DateTime month, int unlockThreshold, RuntimeMission mission)
    {
        _date = month;
        UnlockThreshold = unlockThreshold;
        _mission = mission;
        // Locks the chest; this relies on _mission, which is stored just above.
        Unlocked = false;
        if (UnlockMoreMissionsBubble != null)
        {
            SetUnlockMoreBubbleText();
        }

    }

    private void SetUnlockMoreBubbleText()
    {
        // With a threshold of 10 and 7 done, the localized format receives "3".
        int amountStillNeeded = UnlockThreshold - MissionsAlreadyCompleted;

        string loc = SingletonBase<LocalizationManager>.Instance.GetFormattedString(UnlockMoreLocalizationKey, new string[] { amountStillNeeded.ToString() });

        Text toTxt = UnlockMoreMissionsBubble.GetComponentInChildren<Text>();
        toTxt.text = loc;
    }

    private void SetChestUnlockText()
    {
        if (CurrentlyUnlockedText != null)
        {
            // The label is capped at the threshold: 12 done of 10 shows "10/10".
            if (MissionsAlreadyCompleted <= UnlockThreshold)
            {
                CurrentlyUnlockedText.text = MissionsAlreadyCompleted + "/" + UnlockThreshold;
            }
            else
            {
                CurrentlyUnlockedText.text = UnlockThreshold + "/" + UnlockThreshold;
            }
        }
    }

    /// <summary>
    /// Returns true if already reached Unlocking Threshold
    /// </summary>
    /// <returns></returns>
    private bool CheckIfReachedThreshold()
    {
        // An already unlocked chest returns early without recounting. The calendar type comes from
        // the parent CalendarController.
        type = GetComponentInParent<CalendarController>().Type;

        if (Unlocked)
        {
            return true;
        }
            
        int maxDays = DateTime.DaysInMonth(_date.Year, _date.Month);

        int missionCount= 0;

        for (int i = 1; i <= maxDays; i++)
        {
            // Each day's mission ID is MissionOffsetForDate plus 10000 for Daily or plus 50000 for
            // Event, and every completed ID adds one to the count.
            int chestOffset = SingletonBase<MissionManager>.Instance.MissionOffsetForDate(new DateTime(_date.Year, _date.Month, i));
            if (type == CalendarType.Daily)
            {
                chestOffset += 10000;
            }

            if(type == CalendarType.Event)
            {
                chestOffset += 50000;
            }

            var isCompleted = SingletonBase<MissionManager>.Instance.IsMissionCompleted(chestOffset);

            if(isCompleted)
            {
                missionCount++;
            }
        }

        MissionsAlreadyCompleted = missionCount;

        // A threshold of 0 unlocks the chest even when no missions are done.
        if (missionCount >= UnlockThreshold)
        {
            Debug.Log("Unlock Threshold reached. Unlocking StarChest!");
            Unlocked = true;
            SetChestUnlockText();
            return Unlocked;
        }
        else
        {
            Debug.Log("Not quite there yet. Current situation: " + missionCount + "/" + UnlockThreshold);
            SetChestUnlockText();
            SetUnlockMoreBubbleText();
            return Unlocked;
        }
    }


    /// <summary>
    /// Shows the bubble for InfoShowTimeMax seconds, 5 by default, then hides it.
    /// </summary>
    IEnumerator ShowInfoPopUp()
    {
        UnlockMoreMissionsBubble.SetActive(true);
        yield return new WaitForSeconds(InfoShowTimeMax);
        UnlockMoreMissionsBubble.SetActive(false);
    }

    /// <summary>
    /// Runs five rounds of left, left, right, right by 0.15 units, one frame apart, so each round
    /// ends where it began.
    /// </summary>
    IEnumerator ShakeBox()
    {
        int shakeTimes = 5;

        // Shake shake one...
        while (shakeTimes > 0)
        {
            shakeTimes = shakeTimes - 1;

            LockImage.transform.position = (LockImage.transform.position + new Vector3(-0.15f, 0, 0));
            yield return null;
            LockImage.transform.position = (LockImage.transform.position + new Vector3(-0.15f, 0, 0));
            yield return null;
            LockImage.transform.position = (LockImage.transform.position + new Vector3(0.15f, 0, 0));
            yield return null;
            LockImage.transform.position = (LockImage.transform.position + new Vector3(0.15f, 0, 0));
        }
    }

    bool IsMissionCompleted()
    {

        // Creates an empty CompletedChestMissions set in player data when it is missing, so the
        // lookup never reads null. It also requires _mission to be set.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.CompletedChestMissions == null)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.CompletedChestMissions = new SerializableSet<int>();
        }

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.CompletedChestMissions.Contains(_mission.MissionID))
        {
            return true;
        }
        return false;
    }
}
