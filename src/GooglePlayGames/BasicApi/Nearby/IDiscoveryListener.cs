namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Receive notification when a discovered endpoint is found or lost.
    /// Corresponds to the Android EndpointDiscoveryCallback class
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Called when an endpoint is discovered.
        /// </summary>
        /// <param name="discoveredEndpoint">Discovered endpoint info.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Called when an endpoint can no longer be connected to
        /// because it is out of range or no longer available.
        /// </summary>
        /// <param name='lostEndpointId'></param>
        void OnEndpointLost(string lostEndpointId);
    }
}
