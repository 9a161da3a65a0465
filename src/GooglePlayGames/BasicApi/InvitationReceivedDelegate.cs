namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A delegate to get real-time match events for the game session.
    /// </summary>
    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation,
        bool shouldAutoAccept);
}
