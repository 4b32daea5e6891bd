/*
 * Builds two number selectors for each saved mission pool, one for normal progress and one for
 * hardcore progress. Their buttons edit the player's pool data and complete or erase mission saves
 * through MissionManager. The normal row's Value counts completed missions and the hardcore row's
 * Value counts unlocked hardcore missions. The button lambdas read the selector's Value at click
 * time. Reload destroys every row and builds them again from the current player data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsMissionPoolList : MonoBehaviour
{
    public DebugToolsNumberSelector template;

    private void Start()
    {
        Load();
    }

    private void Load()
    {
        foreach (Serializer.MissionPool mp in SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools)
        {
            // Each pass gets its own pool and selector, which the lambdas below capture, so each
            // row edits only its own pool.
            Serializer.MissionPool missionPool = mp;
            DebugToolsNumberSelector item = Instantiate(template, transform);
            item.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            item.LabelText = SingletonBase<LocalizationManager>.Instance.GetString(missionPool.nameKey);
            item.MinValue = 0;
            // The normal range runs from 0 to the pool's mission count, so 0 means none completed.
            item.MaxValue = missionPool.missions.Count;
            item.Value = missionPool.missionsCompleted;

            // With Value 3, missions[2] (the third mission) is completed and missionsUnlocked
            // becomes 4, one past the completed count.
            item.UpOnClick.AddListener(() => {
                missionPool.missionsCompleted = item.Value;
                SingletonBase<MissionManager>.Instance.CompleteMission(missionPool.missions[item.Value - 1].MissionID);
                missionPool.missionsUnlocked = item.Value + 1;
            });
            item.DownOnClick.AddListener(() => {
                missionPool.missionsCompleted = item.Value;
                // After a decrease, the mission at Value is the one just left, so it is erased.
                SingletonBase<MissionManager>.Instance.EraseMissionSave(missionPool.missions[item.Value].MissionID);
                missionPool.missionsUnlocked = item.Value + 1;
            });
            item.CloseAllOnClick.AddListener(() => {
                // Closing all resets to nothing completed with only the first mission unlocked. It
                // then erases the saves of the stadium missions looked up by the pool id, not the
                // pool's own list.
                item.Value = 0;
                missionPool.missionsCompleted = item.Value;
                missionPool.missionsUnlocked = 1;
                RuntimeMission[] missions = SingletonBase<MissionManager>.Instance.StadiumManager.GetStadiumMissions(missionPool.id);
                foreach (RuntimeMission r in missions)
                {
                    SingletonBase<MissionManager>.Instance.EraseMissionSave(r.MissionID);
                }
            });
            item.OpenAllOnClick.AddListener(() => {
                // Opening all sets both completed and unlocked to the mission count, e.g. 5 and 5,
                // whereas a single step leaves unlocked one above completed.
                item.Value = item.MaxValue;
                missionPool.missionsCompleted = item.Value;
                missionPool.missionsUnlocked = item.Value;
                foreach (RuntimeMission r in missionPool.missions)
                {
                    SingletonBase<MissionManager>.Instance.CompleteMission(r.MissionID);
                }
            });


            DebugToolsNumberSelector hcItem = Instantiate(template, transform);
            hcItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            hcItem.LabelText = SingletonBase<LocalizationManager>.Instance.GetString("hardcore") + " " + SingletonBase<LocalizationManager>.Instance.GetString(missionPool.nameKey);
            // The hardcore range starts at 1, so this row never takes the hardcore count below 1.
            hcItem.MinValue = 1;
            hcItem.MaxValue = missionPool.missions.Count;
            hcItem.Value = missionPool.hardcoreMissionsUnlocked;

            // Here Value is an unlocked count, so with Value 2 the hardcore version of missions[1]
            // is completed.
            hcItem.UpOnClick.AddListener(() => {
                // A mission with no hardcore version has nothing to complete.
                if (missionPool.missions[hcItem.Value - 1].HardcoreVersion != null)
                    SingletonBase<MissionManager>.Instance.CompleteMission(missionPool.missions[hcItem.Value - 1].HardcoreVersion.MissionID);
                missionPool.hardcoreMissionsUnlocked = hcItem.Value;
            });
            hcItem.DownOnClick.AddListener(() => {
                // With Value 2 after stepping down, the save of the hardcore version of
                // missions[1] is erased.
                if (missionPool.missions[hcItem.Value - 1].HardcoreVersion != null)
                    SingletonBase<MissionManager>.Instance.EraseMissionSave(missionPool.missions[hcItem.Value - 1].HardcoreVersion.MissionID);
                missionPool.hardcoreMissionsUnlocked = hcItem.Value;
            });
            hcItem.OpenAllOnClick.AddListener(() => {
                missionPool.hardcoreMissionsUnlocked = hcItem.MaxValue;
                hcItem.Value = hcItem.MaxValue;
                foreach (RuntimeMission r in missionPool.missions)
                {
                    if (r.HardcoreVersion != null)
                        SingletonBase<MissionManager>.Instance.CompleteMission(r.HardcoreVersion.MissionID);
                }
            });
            hcItem.CloseAllOnClick.AddListener(() =>
            {
                // Closing all returns to the minimum of 1 and erases the hardcore saves of every
                // stadium mission found by pool id.
                missionPool.hardcoreMissionsUnlocked = hcItem.MinValue;
                hcItem.Value = hcItem.MinValue;

                RuntimeMission[] missions = SingletonBase<MissionManager>.Instance.StadiumManager.GetStadiumMissions(missionPool.id);
                foreach (RuntimeMission r in missions)
                {
                    if (r.HardcoreVersion != null)
                        SingletonBase<MissionManager>.Instance.EraseMissionSave(r.HardcoreVersion.MissionID);
                }
            });
        }
    }

    public void Reload()
    {
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }

        Load();
    }

}
