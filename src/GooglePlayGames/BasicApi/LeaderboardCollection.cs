namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The collection where a leaderboards lives.
    /// Corersponds directory to the Android LeaderboardVariant's collection argument.
    /// </summary>
    public enum LeaderboardCollection
    {
        // Corresponds to com.google.android.gms.games.leaderboard.LeaderboardVariant.COLLECTION_PUBLIC
        Public = 1,
        // Corresponds to com.google.android.gms.games.leaderboard.LeaderboardVariant.COLLECTION_SOCIAL
        Social = 2,
    }
}
