namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The time span to query scores for.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Daily based scores.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Weekly based scores.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// All time based scores.
        /// </summary>
        AllTime = 3,
    }
}
