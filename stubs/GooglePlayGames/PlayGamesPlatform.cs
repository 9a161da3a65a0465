// Stand-in for the Google Play Games plugin's platform, whose service cannot be reached here. It runs on
// the same in-memory service as Unity's Social API (stubs/UnityEngine/Social.cs), so that once activated,
// Social.localUser is the plugin's player, as with the real plugin.
namespace GooglePlayGames
{
    using System;
    using System.Linq;
    using GooglePlayGames.BasicApi;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    public class PlayGamesPlatform : Local
    {
        /// <summary>
        /// Usable before InitializeInstance.
        /// </summary>
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>
        /// The service here needs no configuration.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        /// <summary>
        /// Makes the plugin Unity's social platform.
        /// </summary>
        public static void Activate()
        {
            Social.Active = Instance;
        }

        public void Authenticate(Action<bool> callback) => this.localUser.Authenticate(callback);

        public bool IsAuthenticated() => this.localUser.authenticated;

        public string GetUserId() => this.localUser.id;

        public string GetUserDisplayName() => this.localUser.userName;

        /// <summary>
        /// Loads up to rowCount entries from the top; the scores are empty when the load fails.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var leaderboard = this.CreateLeaderboard();
            leaderboard.id = leaderboardId;
            leaderboard.LoadScores((x) => callback(new LeaderboardScoreData { Scores = leaderboard.scores.Take(rowCount).ToArray() }));
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var achievement = this.CreateAchievement();
            achievement.id = achievementID;
            achievement.percentCompleted = progress;
            achievement.ReportProgress(callback);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Local.Write(leaderboardId);
        }
    }

    public class LeaderboardScoreData
    {
        public IScore[] Scores { get; internal set; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
