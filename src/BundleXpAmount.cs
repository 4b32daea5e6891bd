/*
 * Shows the XP a purchase bundle would grant as "+N" followed by the localized xp string, set once
 * in Start. N counts only cars, arenas and helmets the player doesn't own yet: 2 for Common, 3 for
 * Rare, 4 for Legendary, nothing for any other rarity.
 */
using IapControllers; 
using UnityEngine;
using UnityEngine.UI;

public class BundleXpAmount : MonoBehaviour
{
    public IAPContentInfo contentInfo;
    public Text xpText;

    private void Start()
    {
        // No space is inserted between the number and the localized text.
        xpText.text = "+" + GetXpAmount() + SingletonBase<LocalizationManager>.Instance.GetString ("xp");
    }

    private int GetXpAmount()
    {
        int xpAmout = 0;
        // For example, an unowned Rare car, an owned Legendary arena and an unowned Common helmet
        // give 3 + 0 + 2 = 5.
        foreach (CarID iapArticleData in contentInfo.CarContent)
        {
            CarBehavior car = SingletonBase<GameManager>.Instance.GetCar((int) iapArticleData);
            // Each ID is cast to int both to fetch the car and to test ownership in openCarIds.
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains((int)iapArticleData))
            {
                if (car.rarity == Rarity.Common)
                {
                    xpAmout += 2;
                }
                else if (car.rarity == Rarity.Rare)
                {
                    xpAmout += 3;
                }
                else if (car.rarity == Rarity.Legendary)
                {
                    xpAmout += 4;
                }
            }
        }

        foreach (LevelID iapArticleData in contentInfo.ArenaContent)
        {
            ArenaContentInfoScriptable level = SingletonBase<GameManager>.Instance.GetLevel((int)iapArticleData);
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains((int) iapArticleData))
            {
                if (level.Rarity == Rarity.Common)
                {
                    xpAmout += 2;
                }
                else if (level.Rarity == Rarity.Rare)
                {
                    xpAmout += 3;
                }
                else if (level.Rarity == Rarity.Legendary)
                {
                    xpAmout += 4;
                }
            }
        }

        foreach (HelmetID iapArticleData in contentInfo.HelmetContent)
        {
            // Helmets are fetched by their enum ID from ResourceManagerMono, unlike cars and
            // arenas.
            HelmetContentInfoScriptable helmet =
                SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(iapArticleData);
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains((int)iapArticleData))
            {
                if (helmet.Rarity == Rarity.Common)
                {
                    xpAmout += 2;
                }
                else if (helmet.Rarity == Rarity.Rare)
                {
                    xpAmout += 3;
                }
                else if (helmet.Rarity == Rarity.Legendary)
                {
                    xpAmout += 4;
                }
            }
        }

        return xpAmout;
    }
}
