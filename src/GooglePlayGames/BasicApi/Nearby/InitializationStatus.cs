namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Status codes returned when initializing the Nearby API.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// returned if the Nearby API setup is successful and discovery and advertising can be started.
        /// </summary>
        Success,

        /// <summary>
        /// returned if Google Play Services is telling the user to install a newer version of Play Service.
        /// </summary>
        VersionUpdateRequired,

        /// <summary>
        /// returned if the Android env is out of memory or otherwise unable to initialize the Nearby API
        /// </summary>
        InternalError
    }
}
