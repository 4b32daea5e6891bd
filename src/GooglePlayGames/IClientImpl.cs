namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native;
    using GooglePlayGames.Native.PInvoke;
    using UnityEngine;

    /// <summary>
    /// Specifies an interface for all implementation layers for the plugin.
    /// </summary>
    interface IClientImpl
    {
        /// <summary>
        /// Sets the gravity for popups. Windows Phone specific
        /// </summary>
        /// <param name="apiClient">API client.</param>
        /// <param name="gravity">Gravity of notification popups.</param>
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        /// <summary>
        /// Gets information about the player
        /// </summary>
        /// <param name="apiClientPtr">API client.</param>
        /// <param name="callback">Callback on operation completion.</param>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        /// <summary>
        /// The reset flag is the only input. How the token client is built is left to each
        /// implementation layer.
        /// </summary>
        TokenClient CreateTokenClient(bool reset);

        /// <summary>
        /// Each implementation layer turns the shared client configuration into its own platform
        /// configuration, so this is the one place that mapping happens.
        /// </summary>
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
    }
}
