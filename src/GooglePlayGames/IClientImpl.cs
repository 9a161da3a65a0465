namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.OurUtils;
    using GooglePlayGames.Native.PInvoke;
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Defines the behavior of the Games clients wrapper. This interface should be implemented 
    /// by platform-specific code.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Creates the platform configuration that this client will use.
        /// </summary>
		Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        /// <summary>
        /// Creates the token client for resolving access to a player's identity.
        /// <param> If true, make this a reset event, which will cause the token to not be cached.
        /// </param>
        /// </summary>
		TokenClient CreateTokenClient(string playerId, bool reset);

        /// <summary>
        /// Returns additional information about the currently logged in player.  If the player's
        /// information is not already cached locally, this will cause the client to query the server
        /// to get this information.
        /// </summary>
        /// <param name="apiClientPtr">The native pointer to the API client.</param>
        /// <param name="callback">A callback to invoke which the result of this call will be
        /// placed into.</param>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }
}
