namespace GooglePlayGames
{
    using System;

    /// <summary>
    /// A delegate for reporting progress of achievements.
    /// </summary>
    /// <param name="id">The achievement identifier.</param>
    /// <param name="progress">The progress as a percentage.</param>
    /// <param name="callback">The callback with whether the progress succeeded.</param>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);              
}
