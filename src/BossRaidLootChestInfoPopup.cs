/*
 * Fills the boss raid loot chest popup each time it is enabled, from
 * PlayerDataManager.RaidBossInfo. It writes the coin amount, then runs the helmet step and then
 * the car step. Each step looks up its content info by id and fills whichever optional name and
 * thumbnail fields are assigned. Both steps rewrite the same description text, so when the raid
 * grants a helmet and a car, the car's description is the one shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRaidLootChestInfoPopup : Popup
{
    [SerializeField] private Text _lootCoinsText = null;
    [SerializeField] private Text _rewardDescription = null;
    [SerializeField] private Text _helmetName = null;
    [SerializeField] private Image _helmetThumb = null;
    [SerializeField] private Text _carName = null;
    [SerializeField] private Image _carThumb = null;
    
    protected override void OnEnable()
    {
        base.OnEnable();

        RaidBossInfo info = PlayerDataManager.Instance.RaidBossInfo;

        _lootCoinsText.text = PlayerDataManager.Instance.RaidBossInfo.LootCoins.ToString();

        SetRewardHelmetInfo(info);
        SetRewardCarInfo(info);
    }

    void SetRewardHelmetInfo(RaidBossInfo info)
    {
        // An id of zero or less skips this step entirely, leaving these widgets as they were.
        if (info.LootHelmet > 0)
        {
            HelmetContentInfoScriptable helmetInfo = ResourceManagerMono.Instance.GetHelmetContentInfo(info.LootHelmet);
            SetRewardDescription(helmetInfo.LocalizationKey);
            if (_helmetName != null)
            {
                _helmetName.text = LocalizationManager.Instance.GetString(helmetInfo.LocalizationKey);
            }
            if (_helmetThumb != null)
            {
                _helmetThumb.sprite = helmetInfo.Thumb;
            }
        }
    }
    void SetRewardCarInfo(RaidBossInfo info)
    {
        if (info.LootCar > 0)
        {
            CarContentInfoScriptable carInfo = ResourceManagerMono.Instance.GetCarContentInfo(info.LootCar);
            SetRewardDescription(carInfo.LocalizationKey);
            if (_carName != null)
            {
                _carName.text = LocalizationManager.Instance.GetString(carInfo.LocalizationKey);
            }
            if (_carThumb != null)
            {
                _carThumb.sprite = carInfo.Thumb;
                var rect = _carThumb.GetComponent<RectTransform>().rect;
                rect = carInfo.Thumb.rect;
            }
        }
    }
    void SetRewardDescription(string key)
    {
        if (_rewardDescription != null)
        {
            // The format argument is the item's localization key itself, not its translated name.
            _rewardDescription.text = LocalizationManager.Instance.GetFormattedString("defeat_all_four_boss_phases", key);
        }
    }
}
