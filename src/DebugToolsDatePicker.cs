/*
 * Debug date picker that edits GameManager.today through three number selectors. Start loads the
 * current game date into them, SetDate builds a date from them, and ResetDate goes back to the
 * real system date. Both setters also point SelectedDailyMission at the new day and then reload
 * the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugToolsDatePicker : MonoBehaviour {
    public DebugToolsNumberSelector day, month, year;

    void Start () {
        System.DateTime today = SingletonBase<GameManager>.Instance.today.Date;
        day.Value = today.Day;
        month.Value = today.Month;
        year.Value = today.Year;
    }

    public void SetDate() {
        // The DateTime constructor throws for an impossible combination, such as day 31 in a
        // 30-day month, so the selectors must hold a valid date.
        System.DateTime selectedDate = new System.DateTime(year.Value, month.Value, day.Value);
        SingletonBase<GameManager>.Instance.today = selectedDate;
        SingletonBase<GameManager>.Instance.SelectedDailyMission = selectedDate;
        
        SceneManager.LoadScene("Menu");
    }

    public void ResetDate() {
        SingletonBase<GameManager>.Instance.today = System.DateTime.Today;
        SingletonBase<GameManager>.Instance.SelectedDailyMission = SingletonBase<GameManager>.Instance.today;

        day.Value = System.DateTime.Today.Day;
        month.Value = System.DateTime.Today.Month;
        year.Value = System.DateTime.Today.Year;
        SceneManager.LoadScene("Menu");

    }



}
