/*
 * Wraps Unity's Social API for sign-in, a single leaderboard and achievements, with virtual
 * members that a subclass may override per platform. Static Current and the leaderboard and
 * achievement ids are set by subclasses, here by PlatformAndroid in its Awake. Each sign-in, score
 * or achievement request opens a UILoading entry, closes it from its result callback and runs the
 * follow-up inside LoadEnd. ReportScore chains a score upload, a reload into Scores and rank
 * achievement reports; Score and Rank then read the signed-in user's entry from Scores.
 */
namespace ObtaRex.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    public class Platform : MonoBehaviour
    {
        /// <summary>
        /// Assigned by PlatformAndroid.Awake; the base class never assigns it.
        /// </summary>
        public static Platform Current { get; protected set; }

        /// <summary>
        /// Leaderboard and achievement ids; they are null until a subclass assigns them.
        /// </summary>
        public static string LEADERBOARD { get; protected set; }
        public static string ACHIEVEMENT_SCORE20 { get; protected set; }
        public static string ACHIEVEMENT_SCORE50 { get; protected set; }
        public static string ACHIEVEMENT_SCORE100 { get; protected set; }
        public static string ACHIEVEMENT_SCORE200 { get; protected set; }
        public static string ACHIEVEMENT_COMBO2 { get; protected set; }
        public static string ACHIEVEMENT_COMBO5 { get; protected set; }
        public static string ACHIEVEMENT_COMBO9 { get; protected set; }
        public static string ACHIEVEMENT_COMBO14 { get; protected set; }
        public static string ACHIEVEMENT_RANK1000 { get; protected set; }
        public static string ACHIEVEMENT_RANK100 { get; protected set; }
        public static string ACHIEVEMENT_RANK10 { get; protected set; }
        public static string ACHIEVEMENT_RANK1 { get; protected set; }

        /// <summary>
        /// Set in ReportScore after the scores are reloaded; null before that.
        /// </summary>
        public List<IScore> Scores { get; protected set; }

        public int Score
        {
            get
            {
                // Finds the entry whose userID matches ID; with no sign-in, no scores or no match
                // it returns 0. The long value is cast to int.
                if (this.IsAuthenticated && this.Scores != null && this.Scores.Count > 0)
                {
                    var score = this.Scores.Where(x => x.userID == this.ID).FirstOrDefault();
                    if (score != null)
                    {
                        return (int)score.value;
                    }
                }
                return 0;
            }
        }

        public int Rank
        {
            get
            {
                if (this.IsAuthenticated && this.Scores != null && this.Scores.Count > 0)
                {
                    var score = this.Scores.Where(x => x.userID == this.ID).FirstOrDefault();
                    if (score != null)
                    {
                        return score.rank;
                    }
                }
                // Using int.MaxValue for a missing rank keeps every rank check in ReportScore
                // false.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// These read Unity's active Social platform; PlatformAndroid overrides them to query Play
        /// Games directly.
        /// </summary>
        public virtual bool IsAuthenticated => Social.localUser.authenticated;
        public virtual string ID => Social.localUser.id;
        public virtual string Name => Social.localUser.userName;

        public virtual void Authenticate()
        {
            this.Authenticate(null);
        }

        /// <summary>
        /// When already signed in, the callback runs right away.
        /// </summary>
        public virtual void Authenticate(Action callback)
        {
            if (!this.IsAuthenticated)
            {
                var loadingID = UILoading.Current.LoadBegin();

                // When the result arrives, the loading entry closes first. A successful sign-in on
                // the GameOver panel then uploads the current stack score, the social button is
                // refreshed, and the callback runs whether or not sign-in succeeded.
                Social.localUser.Authenticate((x) =>
                {
                    UILoading.Current.LoadEnd(loadingID, () =>
                    {
                        if (x == true && UI.Current.IPanel == UI.Panel.GameOver)
                        {
                            this.ReportScore(Stack.Current.Score);
                        }

                        UIOverlay.Current.UpdateSocialButton();

                        if (callback != null)
                        {
                            callback();
                        }
                    });
                });
            }
            else if (callback != null)
            {
                callback();
            }
        }

        public virtual void ShowLeaderboard()
        {
            // Without sign-in the call does nothing.
            if (this.IsAuthenticated)
            {
                Social.ShowLeaderboardUI();
            }
        }

        public virtual void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            // Builds a global, all-time query for the LEADERBOARD board; the callback runs only
            // when loading succeeds.
            var leaderboard = Social.CreateLeaderboard();
            leaderboard.id = Platform.LEADERBOARD;
            leaderboard.userScope = UserScope.Global;
            leaderboard.timeScope = TimeScope.AllTime;

            // The loading entry opened here is closed in the callback even when loading fails.
            var loadingID = UILoading.Current.LoadBegin();

            leaderboard.LoadScores((x) =>
            {
                UILoading.Current.LoadEnd(loadingID, () =>
                {
                    if (x == true)
                    {
                        UIOverlay.DebugAdd(leaderboard.scores.Count() + " scores added to scorelist");
                        // The debug text joins each entry's rank, userID and value with dots and
                        // ends each entry with a dash.
                        string scoresString = string.Empty;
                        foreach (var score in leaderboard.scores)
                        {
                            scoresString += score.rank + ".";
                            scoresString += score.userID + ".";
                            scoresString += score.value + "-";
                        }
                        UIOverlay.DebugAdd(scoresString);
                        callback(leaderboard.scores);
                    }
                });
            });
        }

        public virtual void ReportScore(int points)
        {
            if (this.IsAuthenticated)
            {
                // Does nothing without sign-in, so this method does not upload a signed-out score
                // later; Authenticate re-reports it only on the GameOver panel.
                var loadingID = UILoading.Current.LoadBegin();

                Social.ReportScore(
                    points,
                    Platform.LEADERBOARD,
                    (x) =>
                    {
                        UILoading.Current.LoadEnd(loadingID, () =>
                        {
                            if (x == true)
                            {
                                // After a successful upload, the scores are reloaded so Rank
                                // reflects the new result.
                                this.LoadScores(Platform.LEADERBOARD, (scores) =>
                                {
                                    // Unlike the Android override, this step runs through
                                    // UILoading.Current.Load instead of a Begin/End pair.
                                    UILoading.Current.Load(() =>
                                    {
                                        this.Scores = scores.ToList();

                                        var rank = this.Rank;
                                        // The checks add up: rank 7 reports RANK1000, RANK100 and
                                        // RANK10, but not RANK1.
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

        public virtual void ShowAchievements()
        {
            if (this.IsAuthenticated)
            {
                Social.ShowAchievementsUI();
            }
        }

        public virtual void ReportAchievement(string achievementID)
        {
            if (this.IsAuthenticated)
            {
                var achievement = Social.CreateAchievement();
                achievement.id = achievementID;
                // Achievements are always reported as fully complete; the success branch does
                // nothing beyond closing the loading entry.
                achievement.percentCompleted = 100d;

                var loadingID = UILoading.Current.LoadBegin();

                achievement.ReportProgress((x) =>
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

        /// <summary>
        /// Application.Quit has no effect in the editor.
        /// </summary>
        public virtual void Quit()
        {
            Application.Quit();
        }
    }
}
