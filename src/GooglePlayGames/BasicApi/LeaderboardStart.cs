namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Starting point of score loading.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// From top scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Centered on the signed in player.
        /// </summary>
        PlayerCentered = 2,
    }
}
