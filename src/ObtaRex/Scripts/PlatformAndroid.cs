/*
 * Google Play Games version of Platform. Awake registers this component as Platform.Current and
 * assigns the leaderboard and achievement ids that both classes read. The overrides call
 * PlayGamesPlatform.Instance instead of Unity's Social API but keep the same flow: each request
 * opens a UILoading entry and closes it in its callback, and ReportScore chains an upload, a score
 * reload and rank achievements. ID and Name return an empty string while signed out.
 */
namespace ObtaRex.Scripts
{
    using GooglePlayGames;
    using GooglePlayGames.BasicApi;
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    public class PlatformAndroid : Platform
    {
        public void Awake()
        {
            // Registration happens in Awake, so any code that reads Platform.Current or the ids
            // needs this Awake to have run first.
            Platform.Current = this;

            Platform.LEADERBOARD = "LEADERBOARD_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_SCORE20 = "ACHIEVEMENT_SCORE20_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_SCORE50 = "ACHIEVEMENT_SCORE50_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_SCORE100 = "ACHIEVEMENT_SCORE100_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_SCORE200 = "ACHIEVEMENT_SCORE200_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_COMBO2 = "ACHIEVEMENT_COMBO2_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_COMBO5 = "ACHIEVEMENT_COMBO5_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_COMBO9 = "ACHIEVEMENT_COMBO9_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_COMBO14 = "ACHIEVEMENT_COMBO14_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_RANK1000 = "ACHIEVEMENT_RANK1000_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_RANK100 = "ACHIEVEMENT_RANK100_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_RANK10 = "ACHIEVEMENT_RANK10_ID_PLACEHOLDER";
            Platform.ACHIEVEMENT_RANK1 = "ACHIEVEMENT_RANK1_ID_PLACEHOLDER";
        }

        public override bool IsAuthenticated => PlayGamesPlatform.Instance.IsAuthenticated();

        public override string ID
        {
            get
            {
                // Returns an empty string instead of querying Play Games when signed out.
                var id = string.Empty;
                if (this.IsAuthenticated)
                {
                    id = PlayGamesPlatform.Instance.GetUserId();
                }
                return id;
            }
        }

        public override string Name
        {
            get
            {
                var name = string.Empty;
                // Same signed-out rule as ID: an empty name instead of a Play Games query.
                if (this.IsAuthenticated)
                {
                    name = PlayGamesPlatform.Instance.GetUserDisplayName();
                }
                return name;
            }
        }

        /// <summary>
        /// As in the base class, the callback also runs right away when already signed in.
        /// </summary>
        public override void Authenticate(Action callback)
        {
            if (!this.IsAuthenticated)
            {
                // The loading entry is opened before Play Games is set up, so it covers the whole
                // sign-in.
                var loadingID = UILoading.Current.LoadBegin();

                // On every sign-in attempt Play Games is configured with default options,
                // initialized and activated, then asked to authenticate; Activate makes it Unity's
                // Social.Active platform.
                var configuration = new PlayGamesClientConfiguration.Builder().Build();

                PlayGamesPlatform.InitializeInstance(configuration);
                PlayGamesPlatform.Activate();
                PlayGamesPlatform.Instance.Authenticate((x) =>
                {
                    UILoading.Current.LoadEnd(loadingID, () =>
                    {
                        // After the loading entry closes, a successful sign-in on the GameOver
                        // panel uploads the current stack score.
                        if (x == true && UI.Current.IPanel == UI.Panel.GameOver)
                        {
                            this.ReportScore(Stack.Current.Score);
                        }

                        // The debug line shows the sign-in state, ID and Name after the labels 1:,
                        // 2: and 3:, with no separators between them.
                        UIOverlay.DebugAdd("1:" + this.IsAuthenticated + "2:" + this.ID + "3:" + this.Name);

                        UIOverlay.Current.UpdateSocialButton();

                        // The callback runs whether sign-in succeeded or not.
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                });
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }

        public override void ShowLeaderboard()
        {
            if (this.IsAuthenticated)
            {
                // Opens the LEADERBOARD board directly instead of the general leaderboard list.
                PlayGamesPlatform.Instance.ShowLeaderboardUI(Platform.LEADERBOARD);
            }
        }

        public override void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            // When signed out, nothing is loaded and the callback is never called.
            if (this.IsAuthenticated)
            {
                var loadingID = UILoading.Current.LoadBegin();

                // Requests top scores from the public, all-time LEADERBOARD board, with
                // int.MaxValue as the row count.
                PlayGamesPlatform.Instance.LoadScores(
                    Platform.LEADERBOARD,
                    LeaderboardStart.TopScores,
                    int.MaxValue,
                    LeaderboardCollection.Public,
                    LeaderboardTimeSpan.AllTime,
                    (x) =>
                    {
                        // Unlike the base class, the callback runs without a status check and
                        // receives x.Scores directly.
                        UILoading.Current.LoadEnd(loadingID, () =>
                        {
                            UIOverlay.DebugAdd(x.Scores.GetLength(0) + " scores added to scorelist");
                            string scoresString = string.Empty;
                            foreach (var score in x.Scores)
                            {
                                scoresString += score.rank + ".";
                                scoresString += score.userID + ".";
                                scoresString += score.value + "-";
                            }
                            UIOverlay.DebugAdd(scoresString);
                            callback(x.Scores);
                        });
                    });
            }
        }

        public override void ReportScore(int points)
        {
            if (this.IsAuthenticated)
            {
                // When signed out, no score is sent and no loading entry is opened.
                var loadingID = UILoading.Current.LoadBegin();

                PlayGamesPlatform.Instance.ReportScore(
                    points,
                    Platform.LEADERBOARD,
                    (x) =>
                    {
                        UILoading.Current.LoadEnd(loadingID, () =>
                        {
                            if (x == true)
                            {
                                // A second loading entry spans the score reload, and LoadScores
                                // opens its own entry inside it. The inner entry closes first,
                                // then this one, whose continuation stores the scores.
                                var loadingID2 = UILoading.Current.LoadBegin();

                                this.LoadScores(Platform.LEADERBOARD, (scores) =>
                                {
                                    UILoading.Current.LoadEnd(loadingID2, () =>
                                    {
                                        // Scores is replaced, and then Rank reads this user's
                                        // entry from it; no matching entry gives int.MaxValue, so
                                        // no rank achievement is reported.
                                        this.Scores = scores.ToList();

                                        var rank = this.Rank;
                                        // The thresholds add up: rank 50 reports RANK1000 and
                                        // RANK100 only.
                                        if (rank <= 1000)
                                        {
                                            this.ReportAchievement(Platform.ACHIEVEMENT_RANK1000);
                                        }
                                        if (rank <= 100)
                                        {
                                            this.ReportAchievement(Platform.ACHIEVEMENT_RANK100);
                                        }
                                        if (rank <= 10)
                                        {
                                            this.ReportAchievement(Platform.ACHIEVEMENT_RANK10);
                                        }
                                        if (rank <= 1)
                                        {
                                            this.ReportAchievement(Platform.ACHIEVEMENT_RANK1);
                                        }
                                    });
                                });
                            }
                        });
                    });
            }
        }

        public override void ShowAchievements()
        {
            if (this.IsAuthenticated)
            {
                // Opens the Play Games achievements screen only when signed in.
                PlayGamesPlatform.Instance.ShowAchievementsUI();
            }
        }

        public override void ReportAchievement(string achievementID)
        {
            if (this.IsAuthenticated)
            {
                var loadingID = UILoading.Current.LoadBegin();

                // Reports 100 percent progress, which unlocks the achievement; success needs no
                // further action here.
                PlayGamesPlatform.Instance.ReportProgress(
                    achievementID,
                    100d,
                    (x) =>
                    {
                        UILoading.Current.LoadEnd(loadingID, () =>
                        {
                            if (x == true)
                            {
                            }
                        });
                    });
            }
        }
    }
}
