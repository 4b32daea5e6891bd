/*
 * Fills one daily challenge row with its texts and shows the checkmark only when the challenge is
 * completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeItem : MonoBehaviour {

    [SerializeField]
    private Text _missionName;
    [SerializeField]
    private Text _missionDescription;
    [SerializeField]
    private Text _progression;
    [SerializeField]
    private Text _prize;
    [SerializeField]
    private Image _checkmark;

    /// <summary>
    /// Expects all five serialized fields to be assigned in the prefab.
    /// </summary>
    public void Setup(string missionName, string missionDescription, string progression, string prize, bool completed)
    {
        _missionName.text = missionName;
        _missionDescription.text = missionDescription;
        _progression.text = progression;
        _prize.text = prize;
        _checkmark.enabled = completed;
    }
}
