// Stand-in for Unity's Social API and the online game service behind it, which cannot be reached here:
// an in-memory service. The device account is the machine's user name; each board keeps each player's
// best score; an achievement reported at 100% is unlocked. A call made while signed out answers false,
// and every call answers at the end of the next frame, as a network service answers later.
namespace UnityEngine
{
    using System;
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        /// <summary>
        /// The platform behind the calls below; a plugin's Activate puts its own here.
        /// </summary>
        public static Local Active { get; set; } = new Local();

        public static LocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static Leaderboard CreateLeaderboard() => Active.CreateLeaderboard();

        public static Achievement CreateAchievement() => Active.CreateAchievement();

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }

    public enum UserScope
    {
        Global
    }

    public enum TimeScope
    {
        AllTime
    }

    /// <summary>
    /// The in-memory service. Its boards, achievements and the device's sign-in are shared by every
    /// platform on it.
    /// </summary>
    public class Local
    {
        private static readonly Dictionary<string, Dictionary<string, long>> Boards = new Dictionary<string, Dictionary<string, long>>();
        private static readonly Dictionary<string, HashSet<string>> Unlocked = new Dictionary<string, HashSet<string>>();
        private static readonly LocalUser User = new LocalUser();
        private static string Account = Environment.UserName;

        /// <summary>
        /// The device's account (a test's own call may change it): a change signs the player out,
        /// and an empty account is refused at sign-in.
        /// </summary>
        public static string DeviceAccount
        {
            get { return Account; }
            set
            {
                Account = value;
                User.id = null;
            }
        }

        /// <summary>
        /// Forgets every board and achievement, and signs out the machine's account.
        /// </summary>
        public static void Reset()
        {
            Boards.Clear();
            Unlocked.Clear();
            DeviceAccount = Environment.UserName;
        }

        public LocalUser localUser => User;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Answer(callback, () =>
            {
                var scores = Board(board);
                scores[User.id] = Math.Max(score, scores.GetValueOrDefault(User.id, long.MinValue));
            });
        }

        public Leaderboard CreateLeaderboard() => new Leaderboard();

        public Achievement CreateAchievement() => new Achievement();

        public void ShowLeaderboardUI()
        {
            Boards.Keys.ToList().ForEach(Write);
        }

        public void ShowAchievementsUI()
        {
            var unlocked = Unlocked.GetValueOrDefault(User.id ?? string.Empty);
            Console.WriteLine("achievements: " + (unlocked == null ? "none" : string.Join(", ", unlocked)));
        }

        /// <summary>
        /// Writes a board's rows, highest first, as its leaderboard screen shows them.
        /// </summary>
        internal static void Write(string board)
        {
            Console.WriteLine("leaderboard " + board + ":");
            foreach (var score in Rows(board))
            {
                Console.WriteLine("  " + score.rank + ". " + score.userID + " " + score.value);
            }
        }

        /// <summary>
        /// At the end of the next frame: false when signed out, else the work done and true.
        /// </summary>
        internal static void Answer(Action<bool> callback, Action work)
        {
            Engine.Later(() =>
            {
                var signedIn = User.authenticated;
                if (signedIn)
                {
                    work();
                }
                callback(signedIn);
            });
        }

        internal static IScore[] Rows(string board)
        {
            return Board(board).OrderByDescending(x => x.Value).Select((x, i) => (IScore)new Score(x.Key, x.Value, i + 1)).ToArray();
        }

        internal static void Unlock(string achievement)
        {
            if (!Unlocked.ContainsKey(User.id))
            {
                Unlocked[User.id] = new HashSet<string>();
            }
            Unlocked[User.id].Add(achievement);
        }

        private static Dictionary<string, long> Board(string board)
        {
            if (!Boards.ContainsKey(board))
            {
                Boards[board] = new Dictionary<string, long>();
            }
            return Boards[board];
        }

        private sealed record Score(string userID, long value, int rank) : IScore;
    }

    public class LocalUser
    {
        public string id { get; internal set; }

        public string userName => this.id;

        public bool authenticated => this.id != null;

        /// <summary>
        /// Signs in the device's account, unless it is empty.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Engine.Later(() =>
            {
                this.id = string.IsNullOrEmpty(Local.DeviceAccount) ? null : Local.DeviceAccount;
                callback(this.authenticated);
            });
        }
    }

    public class Leaderboard
    {
        public string id { get; set; }

        public UserScope userScope { get; set; }

        public TimeScope timeScope { get; set; }

        public IScore[] scores { get; private set; } = new IScore[0];

        /// <summary>
        /// Loads the board's entries, highest first, ranked from 1.
        /// </summary>
        public void LoadScores(Action<bool> callback)
        {
            Local.Answer(callback, () => this.scores = Local.Rows(this.id));
        }
    }

    public class Achievement
    {
        public string id { get; set; }

        public double percentCompleted { get; set; }

        public void ReportProgress(Action<bool> callback)
        {
            Local.Answer(callback, () =>
            {
                if (this.percentCompleted >= 100d)
                {
                    Local.Unlock(this.id);
                }
            });
        }
    }
}
