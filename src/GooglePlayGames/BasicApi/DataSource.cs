namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The Data source for any data that is loaded from the Games SDK.
    /// This is used when loading all games data.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read the device's cache, if its out of date,
        /// it will read from the server.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Read from the server directly.  This is significantly
        /// slower than getting data from the cache.
        /// </summary>
        ReadNetworkOnly
    }
}
