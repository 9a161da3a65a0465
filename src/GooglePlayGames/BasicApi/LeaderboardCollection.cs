namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Collection modes.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Public, world wide scores.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Score of just a player's friends.
        /// </summary>
        Social = 2,
    }
}
