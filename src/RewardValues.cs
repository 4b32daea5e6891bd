/*
 * Holds fixed coin, video-bonus and bolt amounts per rarity and maps a Rarity to them through
 * switch lookups. The coin and video lookups cover Common, Rare, Legendary, Achievement and Boss,
 * while bolt price and duplicate reward cover only Common, Rare and Legendary. A rarity without a
 * case logs an error and returns 0. Bolt price is the one value that reads runtime state: it is
 * multiplied by the active theme's cost multiplier when that theme uses multiplied cost and its
 * weighted theme matches the requested one.
 */
using UnityEngine;

public static class RewardValues
{
	public const int AD_REWARD = 50;
	public const int NEW_PLAYER_START_COINS = 1500;


    //ONE TIME COIN REWARD
    public const int COMMON_1_TIME_COIN_REWARD = 20;
    public const int RARE_1_TIME_COIN_REWARD = 40;
    public const int LEGENDARY_1_TIME_COIN_REWARD = 75;
    public const int ACHIEVEMENT_1_TIME_COIN_REWARD = 40;
    public const int BOSS_1_TIME_COIN_REWARD = 100;

    //GRIND COIN REWARD
    public const int COMMON_GRIND_COIN_REWARD = 10;
    public const int RARE_GRIND_COIN_REWARD = 15;
    public const int LEGENDARY_GRIND_COIN_REWARD = 25;
    public const int ACHIEVEMENT_GRIND_COIN_REWARD = 30;
    public const int BOSS_GRIND_COIN_REWARD = 40;

    //ONE TIME Video Bonus
    public const int COMMON_1_TIME_VIDEO_BONUS = 55;
    public const int RARE_1_TIME_VIDEO_BONUS = 60;
    public const int LEGENDARY_1_TIME_VIDEO_BONUS = 75;
    public const int ACHIEVEMENT_1_TIME_VIDEO_BONUS = 60;
    public const int BOSS_1_TIME_BASIC_VIDEO_BONUS = 75;

    //GRIND Video Bonus
    public const int COMMON_GRIND_VIDEO_BONUS = 50;
    public const int RARE_GRIND_VIDEO_BONUS = 55;
    public const int LEGENDARY_GRIND_VIDEO_BONUS = 55;
    public const int ACHIEVEMENT_GRIND_VIDEO_BONUS = 60;
    public const int BOSS_GRIND_VIDEO_BONUS = 60;

    public const int SUPER_STAR_BONUS = 25;

    //BOLT PRICES
    public const int COMMON_BOLTS_PRICE = 35;
    public const int RARE_BOLTS_PRICE = 250;
    public const int LEGENDARY_BOLTS_PRICE = 750;

    //BOLT REWARDS
    public const int COMMON_BOLTS_REWARD = 10;
    public const int RARE_BOLTS_REWARD = 30;
    public const int LEGENDARY_BOLTS_REWARD = 175;


    /// <summary>
    /// Returns the one-time coin amount, e.g. Legendary yields 75; a rarity outside the five cases
    /// falls through to the error log and 0.
    /// </summary>
    public static int Get1TimeCoinRewardForRarity(Rarity rarity)
	{
        switch (rarity)
        {
            case Rarity.Common:
                return COMMON_1_TIME_COIN_REWARD;
            case Rarity.Rare:
                return RARE_1_TIME_COIN_REWARD;
            case Rarity.Legendary:
                return LEGENDARY_1_TIME_COIN_REWARD;
            case Rarity.Achievement:
                return ACHIEVEMENT_1_TIME_COIN_REWARD;
            case Rarity.Boss:
                return BOSS_1_TIME_COIN_REWARD;
        }

        Debug.LogError("ERROR! coin reward not set for " + rarity);
		return 0;
	}

	/// <summary>
	/// The grind counterpart is smaller for every rarity, e.g. Legendary gives 25 instead of 75.
	/// </summary>
	public static int GetGrindCoinRewardForRarity(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.Common:
                return COMMON_GRIND_COIN_REWARD;
            case Rarity.Rare:
                return RARE_GRIND_COIN_REWARD;
            case Rarity.Legendary:
                return LEGENDARY_GRIND_COIN_REWARD;
            case Rarity.Achievement:
                return ACHIEVEMENT_GRIND_COIN_REWARD;
            case Rarity.Boss:
                return BOSS_GRIND_COIN_REWARD;
        }

        Debug.LogError("ERROR! Grind coin reward not set for " + rarity);
        return 0;
    }

    /// <summary>
    /// Boss maps to BOSS_1_TIME_BASIC_VIDEO_BONUS, so it gives 75.
    /// </summary>
    public static int Get1TimeVideoBonusForRarity(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.Common:
                return COMMON_1_TIME_VIDEO_BONUS;
            case Rarity.Rare:
                return RARE_1_TIME_VIDEO_BONUS;
            case Rarity.Legendary:
                return LEGENDARY_1_TIME_VIDEO_BONUS;
            case Rarity.Achievement:
                return ACHIEVEMENT_1_TIME_VIDEO_BONUS;
            case Rarity.Boss:
                return BOSS_1_TIME_BASIC_VIDEO_BONUS;

        }

        Debug.LogError("ERROR! 1st time video bonus not set for " + rarity);
        return 0;
    }

    /// <summary>
    /// Same shape as the one-time bonus, with repeat amounts, e.g. Common gives 50.
    /// </summary>
    public static int GetGrindVideoBonusForRarity(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.Common:
                return COMMON_GRIND_VIDEO_BONUS;
            case Rarity.Rare:
                return RARE_GRIND_VIDEO_BONUS;
            case Rarity.Legendary:
                return LEGENDARY_GRIND_VIDEO_BONUS;
            case Rarity.Achievement:
                return ACHIEVEMENT_GRIND_VIDEO_BONUS;
            case Rarity.Boss:
                return BOSS_GRIND_VIDEO_BONUS;
        }

        Debug.LogError("ERROR! Grind video bonus not set for " + rarity);
        return 0;
    }

    /// <summary>
    /// The multiplier starts at 1, so prices are unchanged without a matching theme; e.g. Rare
    /// under a matching theme with costMultiplier 3 costs 250 × 3 = 750.
    /// </summary>
    public static int GetRarityBoltPrice(Rarity rarity, Utils.LevelTheme theme)
    {

        int themeMultpiler = 1;

        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;

        // All three conditions must hold; a theme that uses multiplied cost but weights a
        // different theme leaves the price at base.
        if (themeManager.HasTheme && themeManager.Theme.useMultipliedCost && themeManager.Theme.weightedTheme == theme)
        {
            themeMultpiler = themeManager.Theme.costMultiplier;
        }

        switch (rarity)
        {
            case Rarity.Common:
                return COMMON_BOLTS_PRICE * themeMultpiler;
            case Rarity.Rare:
                return RARE_BOLTS_PRICE * themeMultpiler;
            case Rarity.Legendary:
                return LEGENDARY_BOLTS_PRICE * themeMultpiler;

        }

        Debug.LogError("ERROR! bolt price not set for " + rarity);
        return 0;
    }

    /// <summary>
    /// Bolts granted for a duplicate, e.g. Rare gives 30; Achievement and Boss log an error and
    /// return 0.
    /// </summary>
    public static int GetDuplicateBoltReward(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.Common:
                return COMMON_BOLTS_REWARD;
            case Rarity.Rare:
                return RARE_BOLTS_REWARD;
            case Rarity.Legendary:
                return LEGENDARY_BOLTS_REWARD;

        }

        Debug.LogError("ERROR! bolt gift not set for " + rarity);
        return 0;
    }
}
