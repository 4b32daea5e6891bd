namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event visibility.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Corresponds directly to the Java Event.VISIBILITY_HIDDEN
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Corresponds directly to the Java Event.VISIBILITY_REVEALED
        /// </summary>
        Revealed = 2
    }
}
