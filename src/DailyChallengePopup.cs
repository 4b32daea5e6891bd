/*
 * Builds the daily challenge popup on start by instantiating one DailyChallengeItem row and
 * filling it from GameManager's current challenge. Both button handlers hide the popup, and while
 * the tutorial sits at the daily challenge step they also complete that step. In that case Play
 * also sets up a human-versus-AI Classic match and goes to car selection; otherwise it goes to
 * mode selection.
 */
using UnityEngine;

public class DailyChallengePopup : MonoBehaviour {

    [SerializeField]
    private GameObject _dailyChallengeItemPrefab;

    private void Start ()
    {
        this.transform.localScale = Vector3.one;
        this.transform.localPosition = Vector3.zero;

        GameObject dailyChallenge = GameObject.Instantiate(_dailyChallengeItemPrefab);
        RectTransform rt = dailyChallenge.GetComponent<RectTransform>();

        // Setting the parent keeps the world position, so local scale and position are reset right
        // after to place the row at the popup's center.
        rt.SetParent(this.transform);
        rt.localScale = Vector3.one;
        rt.localPosition = Vector3.zero;

        string missionName = string.Empty;
        string missionDescription = string.Empty;
        string progression = string.Empty;
        string prize = string.Empty;
        missionName = SingletonBase<LocalizationManager>.Instance.GetString("daily_challenge");

        Serializer.DailyChallenge currentDailyChallengeData = SingletonBase<GameManager>.Instance.CurrentDailyChallenge;

        // When replacement keys are present, each is localized and inserted into the formatted
        // description; otherwise the key is looked up as plain text.
        if (currentDailyChallengeData.descriptionReplaceStrings != null)
        {
            string[] descriptionReplaceStrings = currentDailyChallengeData.descriptionReplaceStrings;
            string[] replaceWith = new string[descriptionReplaceStrings.Length];

            for (int i = 0; i < descriptionReplaceStrings.Length; i++)
            {
                replaceWith[i] = SingletonBase<LocalizationManager>.Instance.GetString(descriptionReplaceStrings[i]);
            }

            missionDescription = SingletonBase<LocalizationManager>.Instance.GetFormattedString(currentDailyChallengeData.descriptionKey, replaceWith);
        }
        else
        {
            missionDescription = SingletonBase<LocalizationManager>.Instance.GetString(currentDailyChallengeData.descriptionKey);
        }

        // The shown prize includes the reward multiplier: 50 coins at a multiplier of 2 shows 100.
        prize = (currentDailyChallengeData.CoinRewardAmount() * SingletonBase<GameManager>.Instance.GetRewardMultiplier()).ToString();
        // Shown as status over requirement, for example 3/5; the challenge counts as completed
        // once status reaches requirement.
        progression = currentDailyChallengeData.status + "/" + currentDailyChallengeData.requirement;

        bool completed = currentDailyChallengeData.status >= currentDailyChallengeData.requirement;
        rt.GetComponent<DailyChallengeItem>().Setup(missionName, missionDescription, progression, prize, completed);
    }

    public void OnClickPlay()
    {
        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted() && TutorialSteps.CurrentStep is TutorialStepDailyChallenge)
        {
            SingletonBase<MatchSettings>.Instance.p1AIOn = false; // Force Human vs AI
            SingletonBase<MatchSettings>.Instance.p2AIOn = true;
            SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.Classic;
            GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.CarSelection);
            TutorialSteps.CurrentStep.Complete();
        }
        else
        {
            GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.ModeSelection);
        }
        GetComponent<Popup>().Hide();
    }

    public void OnClickExit()
    {
        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted() && TutorialSteps.CurrentStep is TutorialStepDailyChallenge)
        {
            TutorialSteps.CurrentStep.Complete();
        }
        GetComponent<Popup>().Hide();
    }
}
