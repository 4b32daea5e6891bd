/*
 * Menu screen that, on entry, marks the daily mission guide as seen and records the visit time in
 * player data. Its other overrides only call the base class.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SuperstarStadiumMenu : MenuScreenBase {

    public override void WillEnterMenu()
    {
        base.WillEnterMenu();

		PlayerDataManager.Instance.PlayerData.seenGuideItems.Add ("DailyMissionGuide");
        // Overwritten on every entry, so it holds the latest visit.
        PlayerDataManager.Instance.PlayerData.superstarStadiumLastVisitDate = GameManager.Instance.GetServerOrDeviceTime();
    }
    
    public override void TransitionToPreviousScreen()
    {
        base.TransitionToPreviousScreen ();
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu ();
    }
    
    protected override void Start ()
    {
        base.Start();
    }

    public override void Show ()
    {
        base.Show ();
    }
}
