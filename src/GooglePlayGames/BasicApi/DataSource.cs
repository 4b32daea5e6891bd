namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Used to specify the data source for loading data. Slower data sources
    /// provide more up to date data. The `ReadCacheOrNetwork` data source allows
    /// the SDK to decide which data source will have the fastest response whereas
    /// `ReadNetworkOnly` guarantees the data is up to date, but waits for a response.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Reads from cache if possible, otherwise goes to the network.
        /// This should be the recommended default and allows the SDK
        /// to optimize the reads.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Load from the network, don't check the cache
        /// </summary>
        ReadNetworkOnly,
    }
}
