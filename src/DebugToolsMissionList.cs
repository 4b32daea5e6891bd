/*
 * Fills this container with one localized label per mission of every available stadium. When a
 * mission has a hardcore version, a second label prefixed with the localized "hardcore" word is
 * added. Reload rebuilds the list from scratch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsMissionList : MonoBehaviour
{
    public Text missionNameLabel;

    private void Start()
    {
        Load();
    }

    private void Load()
    {
        foreach (Serializer.MissionPoolType stadium in SingletonBase<MissionManager>.Instance.StadiumManager.availableStadiums)
        {
            foreach (RuntimeMission mission in SingletonBase<MissionManager>.Instance.StadiumManager.GetStadiumMissions(stadium))
            {
                Text t = Instantiate(missionNameLabel, transform);
                t.text = SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName);
                t.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                // Labels follow stadium order, then mission order, with each hardcore label right
                // after its normal one.
                if (mission.HardcoreVersion != null)
                {
                    t = Instantiate(missionNameLabel, transform);
                    t.text = SingletonBase<LocalizationManager>.Instance.GetString("hardcore") + " " + SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName);
                    t.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                }

            }
        }
    }

    public void Reload()
    {
        // Old labels are only removed at the end of the frame, so for that frame the new ones sit
        // after them.
        foreach(Transform t in transform)
        {
            Destroy(t.gameObject);
        }

        Load();
    }
}
