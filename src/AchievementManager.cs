/*
 * Reports achievement progress to Google Play Games through Unity's Social API. Initialize
 * configures and activates the Play Games platform and starts sign-in. Only a successful sign-in
 * callback sets _initialized. Until then, both reporting methods return at once, so calls made
 * before sign-in finishes are dropped rather than queued. Each entry in the fixed table pairs a
 * key with an event type and a threshold. SetAchievementValue reports a percentage to every entry
 * of the given type, while CompleteAchievementType marks done only the entry whose threshold
 * equals the given value.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class AchievementManager
{
    /// <summary>
    /// Event kinds that callers report. HitByPenguin, OutsideLevel, LoseWheel and HitByCow have no
    /// entry in _achievements, so reports for them match nothing and send nothing.
    /// </summary>
    public enum AchievementType
    {
        SmashHelmets,
        KillUnicorns,
        HitByPenguin,
        HitByUfo,
        HeadShots,
        MissionsCompleted,
        OutsideLevel,
        ShootSelf,
        SurviveTime,
        ShareClips,
        LocalMultiplayerGames,
        ShareStats,
        LoseWheel,
        LoseAllWheels,
        WinGame,
        FlawlessVictory,
        UnlockStadium,
        HitByAsteroid,
        WinItemsFromCasino,
        WinArenasFromCasino,
        WinHelmetsFromCasino,
        WinCarsFromCasino,
        HitByCow,
        HitByMine,
        DefeatBoss,
        SuperStarMissionsCompleted,
        HardcoreMissionsCompleted,
    }

    /// <summary>
    /// One table row. requiredAmount is the threshold: it is the denominator of the percentage in
    /// SetAchievementValue and the exact value CompleteAchievementType looks for.
    /// </summary>
    private class Achievement
    {
        internal string achievementKey;
        internal AchievementType type;
        internal int requiredAmount;

        internal Achievement(string achievementKey, AchievementType type, int requiredAmount)
        {
            this.achievementKey = achievementKey;
            this.type = type;
            this.requiredAmount = requiredAmount;
        }
    }

    /// <summary>
    /// Set only in the successful authentication callback and never reset afterwards.
    /// </summary>
    bool _initialized = false;

    /// <summary>
    /// Several rows share a type with rising thresholds, so one progress value yields a different
    /// percentage per tier. Row order does not matter (UnlockStadium rows are out of order) because
    /// every matching row is reported.
    /// </summary>
    private Achievement[] _achievements = new Achievement[]
    {
        new Achievement("YOUR_ACHIEVEMENT_ID_01", AchievementType.KillUnicorns, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_02", AchievementType.WinGame, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_03", AchievementType.SmashHelmets, 10),
        new Achievement("YOUR_ACHIEVEMENT_ID_04", AchievementType.SmashHelmets, 100),
        new Achievement("YOUR_ACHIEVEMENT_ID_05", AchievementType.SmashHelmets, 1000),
        new Achievement("YOUR_ACHIEVEMENT_ID_06", AchievementType.SmashHelmets, 10000),
        new Achievement("YOUR_ACHIEVEMENT_ID_07", AchievementType.MissionsCompleted, 10),
        new Achievement("YOUR_ACHIEVEMENT_ID_08", AchievementType.MissionsCompleted, 20),
        new Achievement("YOUR_ACHIEVEMENT_ID_09", AchievementType.MissionsCompleted, 50),
        new Achievement("YOUR_ACHIEVEMENT_ID_10", AchievementType.MissionsCompleted, 100),

        new Achievement("", AchievementType.HardcoreMissionsCompleted, 10),
        new Achievement("", AchievementType.HardcoreMissionsCompleted, 50),
        new Achievement("", AchievementType.HardcoreMissionsCompleted, 100),

        new Achievement("", AchievementType.SuperStarMissionsCompleted, 10),
        new Achievement("", AchievementType.SuperStarMissionsCompleted, 50),
        new Achievement("", AchievementType.SuperStarMissionsCompleted, 100),

        new Achievement("YOUR_ACHIEVEMENT_ID_11", AchievementType.HeadShots, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_12", AchievementType.HeadShots, 10),

        new Achievement("YOUR_ACHIEVEMENT_ID_13", AchievementType.SurviveTime, 60),
        new Achievement("YOUR_ACHIEVEMENT_ID_14", AchievementType.SurviveTime, 300),
        new Achievement("YOUR_ACHIEVEMENT_ID_15", AchievementType.SurviveTime, 600),

        new Achievement("YOUR_ACHIEVEMENT_ID_16", AchievementType.FlawlessVictory, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_17", AchievementType.ShareStats, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_18", AchievementType.LocalMultiplayerGames, 10),
        new Achievement("YOUR_ACHIEVEMENT_ID_19", AchievementType.ShareClips, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_20", AchievementType.UnlockStadium, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_21", AchievementType.UnlockStadium, 2),
        new Achievement("YOUR_ACHIEVEMENT_ID_22", AchievementType.UnlockStadium, 4),
        new Achievement("YOUR_ACHIEVEMENT_ID_23", AchievementType.UnlockStadium, 3),


        new Achievement("", AchievementType.UnlockStadium, 7),
        new Achievement("", AchievementType.UnlockStadium, 6),
        new Achievement("", AchievementType.UnlockStadium, 5),

        new Achievement("YOUR_ACHIEVEMENT_ID_24", AchievementType.HitByUfo, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_25", AchievementType.ShootSelf, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_26", AchievementType.LoseAllWheels, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_27", AchievementType.HitByAsteroid, 1),


        new Achievement("YOUR_ACHIEVEMENT_ID_28", AchievementType.WinItemsFromCasino, 50),
        new Achievement("", AchievementType.WinItemsFromCasino, 150),
        new Achievement("", AchievementType.WinItemsFromCasino, 300),

        new Achievement("YOUR_ACHIEVEMENT_ID_29", AchievementType.WinArenasFromCasino, 50),
        new Achievement("YOUR_ACHIEVEMENT_ID_30", AchievementType.WinHelmetsFromCasino, 50),
        new Achievement("YOUR_ACHIEVEMENT_ID_31", AchievementType.WinCarsFromCasino, 50),

        new Achievement("YOUR_ACHIEVEMENT_ID_32", AchievementType.HitByMine, 1),


        new Achievement("YOUR_ACHIEVEMENT_ID_33", AchievementType.DefeatBoss, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_34", AchievementType.DefeatBoss, 2),
        new Achievement("YOUR_ACHIEVEMENT_ID_35", AchievementType.DefeatBoss, 3),
        new Achievement("", AchievementType.DefeatBoss, 4),
        new Achievement("", AchievementType.DefeatBoss, 5),
        new Achievement("", AchievementType.DefeatBoss, 6),
        new Achievement("", AchievementType.DefeatBoss, 7),
    };

    public void Initialize()
    {
        // After a successful sign-in, repeat calls do nothing. A failed sign-in leaves the flag
        // false, so a later call goes through setup and authentication again.
        if (_initialized)
            return;

        // LogInEnabled is set to 1 before sign-in. The callback then writes 0 on success or 1 on
        // failure.
        PlayerPrefs.SetInt("LogInEnabled", 1);

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
            .Builder()
            .Build();

        // InitializeInstance must come before Activate, which makes Play Games the Social.Active
        // implementation behind Social.localUser and Social.ReportProgress.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        // Authentication is asynchronous: Initialize returns before this callback runs, and
        // _initialized stays false until it does.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Social auth succesful", null);
                _initialized = true;
                PlayerPrefs.SetInt("LogInEnabled", 0);
            }
            else
            {
                Debug.Log("Social auth failed", null);
                PlayerPrefs.SetInt("LogInEnabled", 1);
            }
        });
    }

    public void SetAchievementValue(AchievementType type, int progress)
    {
        if (!_initialized)
            return;

        foreach (var achievement in _achievements)
        {
            if (achievement.type == type)
            {
                // The double cast avoids integer division. Example for SmashHelmets with progress
                // 50: the rows report 500, 50, 5 and 0.5 percent for thresholds 10, 100, 1000 and
                // 10000. Without the cast, 50/1000 would be 0. Values above 100 are passed on
                // unchanged, and the result callback is ignored.
                Social.ReportProgress(achievement.achievementKey,
                    (double) progress / achievement.requiredAmount * 100,
                    (bool success) => { });
                Debug.Log("Report achievement " + type + " progress: " + progress + " / " +
                          achievement.requiredAmount, null);
            }
        }
    }

    public void CompleteAchievementType(AchievementType type, int value)
    {
        if (!_initialized)
            return;

        foreach (var achievement in _achievements)
        {
            // Exact match only. For example, (UnlockStadium, 3) completes just the row with
            // threshold 3, and (UnlockStadium, 8) matches no row.
            if (achievement.type == type && achievement.requiredAmount == value)
            {
                // A progress of 100 marks the achievement complete.
                Social.ReportProgress(achievement.achievementKey, 100, (bool success) => { });
                Debug.Log("Report achievement " + type + " progress: done", null);
            }
        }
    }
}
