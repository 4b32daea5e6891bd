namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies how a leaderboard will be initialized.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Start with the top scores on the leaderboard.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Start with the leaderboard centered on the player.
        /// </summary>
        PlayerCentered = 2,
    }
}
