/*
 * Sets up each rule case by placing the top tile with SetTop and dropping it with SetNextTile, so
 * the results do not depend on timing. The cases cover cutting, perfect snapping, misses, colour
 * bands, chrono and power timing, achievement thresholds, game-over text, refused sign-in, and
 * clearing effects on a new level. Other players are seeded by switching Local.DeviceAccount and
 * calling Social directly. Each call is followed by a short wait because the in-memory service
 * answers a frame later.
 */
using System;
using System.Linq;
using ObtaRex.Scripts;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace ObtaRex.Tests
{
    /// <summary>
    /// The rules and branches that play rests on, with the tiles put where each case needs them.
    /// </summary>
    public class RuleTests : SceneTest
    {
        /// <summary>
        /// Worked case x = 1: the 5-wide tile spans -1.5 to 3.5 over a tile at -2.5 to 2.5. The
        /// kept part is -1.5 to 2.5 (width 4, centre .5), and the cut part is 2.5 to 3.5 (width 1,
        /// centre 3).
        /// </summary>
        [Theory]
        [InlineData(1f, 0f, 3f, 0f, 1f, 5f)]
        [InlineData(-1f, 0f, -3f, 0f, 1f, 5f)]
        [InlineData(0f, 1f, 0f, 3f, 5f, 1f)]
        [InlineData(0f, -1f, 0f, -3f, 5f, 1f)]
        public void AnOverhangIsCutOnTheSideItHangsOver(float x, float z, float remainX, float remainZ, float remainWidth, float remainDepth)
        {
            Run("UIMain.Play");
            SetTop(x, z);
            Run("UIGame.SetNextTile");

            var remain = Find<Remain>().Single().transform;
            Assert.True(remain.position == new Vector3(remainX, 0, remainZ));
            Assert.True(remain.localScale == new Vector3(remainWidth, 1, remainDepth));
            Assert.True(Tile(1).position == new Vector3(x / 2, 0, z / 2));
            Assert.True(Tile(1).localScale == new Vector3(5 - Math.Abs(x), 1, 5 - Math.Abs(z)));
            Assert.Equal(0, Stack.Current.ComboChain);
        }

        [Fact]
        public void APerfectDropWithinToleranceSnapsAndGrowsUpToMaxSize()
        {
            Run("UIMain.Play");
            // An offset of .2 on both axes is within tolerance, so the tile snaps to the centre,
            // leaves no remnant and grows back to MaxSize.
            SetTop(.2f, .2f);
            Run("UIGame.SetNextTile");
            Assert.Empty(Find<Remain>());
            Assert.True(Tile(1).position == new Vector3(0, 0, 0));
            Assert.True(Tile(1).localScale == Stack.Current.MaxSize);

            // A 1-unit cut leaves width 4. A later .1 offset snaps, and the width grows to 4 * (1
            // + SizeIncrease * .2). The single remnant is the one from the cut.
            SetTop(1f, 0f);
            Run("UIGame.SetNextTile");
            SetTop(.1f, 0f);
            Run("UIGame.SetNextTile");
            Assert.Single(Find<Remain>());
            Assert.Equal(4 * (1 + Stack.Current.SizeIncrease * .2f), Tile(1).localScale.x, 2);

            // An offset of .21 is just past tolerance: it cuts a second remnant and resets the
            // chain.
            SetTop(.21f, 0f);
            Run("UIGame.SetNextTile");
            Assert.Equal(2, Find<Remain>().Length);
            Assert.Equal(0, Stack.Current.ComboChain);
        }

        [Fact]
        public void AMissHidesTheTileAndLeavesOneFullSizeRemnantButTouchingEdgesDoNotMiss()
        {
            Run("UIMain.Play");
            // At an offset of exactly 5 the edges only touch, so this is not a miss: the run
            // continues with a score of 1.
            SetTop(5f, 0f);
            Run("UIGame.SetNextTile");
            Assert.True(Stack.Current.IsRunning);
            Assert.Equal(1, Stack.Current.Score);

            Run("UIGame.Restart", "wait 0.1");
            // At 5.5 there is no overlap, so the tile is hidden and one full 5 by 5 remnant is
            // left where it was. The run ends with the score still 0.
            SetTop(5.5f, 1f);
            var dropped = Stack.Current.Tiles[0];
            Run("UIGame.SetNextTile");

            Assert.False(dropped.activeSelf);
            var remain = Find<Remain>().Single().transform;
            Assert.True(remain.position == new Vector3(5.5f, 0, 1));
            Assert.True(remain.localScale == new Vector3(5, 1, 5));
            Assert.Equal("panels: GameOver Overlay", Panels);
            Assert.Equal(0, Stack.Current.Score);
        }

        [Fact]
        public void TilesAreColouredByHeightBandAndClamped()
        {
            Run("UIMain.Play");
            // The second tile's colour differs from the top tile's (50, 250, 250).
            AssertColor(50, 255, 250, Stack.Current.Tiles[1].GetComponent<MeshRenderer>().material.color);

            foreach (var (height, r, g, b) in new[] { (10, 50f, 170f, 250f), (30, 90f, 50f, 250f), (60, 250f, 50f, 210f) })
            {
                // Setting the score to height - 1 makes the next drop land at that height, so each
                // height band's colour can be checked.
                Stack.Current.Score = height - 1;
                Run("UIGame.SetNextTile");
                Assert.Equal(height, Tile(0).position.y);
                AssertColor(r, g, b, Stack.Current.Tiles[0].GetComponent<MeshRenderer>().material.color);
            }
        }

        [Fact]
        public void TheChronoClampsAtMaxStartsSlowMotionAndOnlyDrainsWhileActive()
        {
            Run("UIMain.Play");
            // 19.5 plus a perfect drop's gain is capped at 20, which starts slow motion.
            Stack.Current.Chrono = 19.5f;
            Run("UIGame.SetNextTile");
            Assert.Equal(20f, Stack.Current.Chrono);
            Assert.True(Stack.Current.IsChronoActive);

            // Once active, the chrono drains. It is still on after 19.9 seconds and off after
            // another 0.2, with the time scale back at 1.
            Run("UIGame.SetNextTile");
            Assert.True(Stack.Current.Chrono < 20f);
            Run("wait 19.9");
            Assert.True(Stack.Current.IsChronoActive);
            Run("wait 0.2");
            Assert.False(Stack.Current.IsChronoActive);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PowerDrainsToZeroAndTheComboLabelHidesAfterItsDuration()
        {
            Run("UIMain.Play", "UIGame.SetNextTile", "UIGame.SetNextTile", "wait 2.8");
            // After 2.8 seconds, Power is .2 less the drain that the test computes, checked to
            // three places. The combo label is still up at that point and is gone 0.3 seconds
            // later.
            Assert.Equal(.2f - .02f * 170 / 60, Stack.Current.Power, 3);
            Assert.True(Stack.Current.Combo.Value.gameObject.activeSelf);
            Run("wait 0.3");
            Assert.False(Stack.Current.Combo.Value.gameObject.activeSelf);

            // Power stops at 0 and does not go below it.
            Run("wait 10");
            Assert.Equal(0f, Stack.Current.Power);
        }

        [Fact]
        public void AchievementsUnlockAtTheirComboAndScoreThresholds()
        {
            SignIn();
            Run("UIMain.Play");
            for (var drops = 1; drops <= 20; drops++)
            {
                Run("UIGame.SetNextTile");
                // An achievement screen is written after 4 and after 20 perfect drops, so the
                // thresholds can be checked at both points.
                if (drops == 4 || drops == 20)
                {
                    Platform.Current.ShowAchievements();
                }
            }

            var shown = this.AchievementScreens();
            // After 4 drops only combo-2 has unlocked. After 20, every combo achievement up to 14
            // and score-20 have unlocked, but score-50 has not.
            Assert.Contains("COMBO2_", shown[0]);
            Assert.DoesNotContain("COMBO5_", shown[0]);
            Assert.DoesNotContain("SCORE20_", shown[0]);
            Assert.All(new[] { "COMBO2_", "COMBO5_", "COMBO9_", "COMBO14_", "SCORE20_" }, x => Assert.Contains(x, shown[1]));
            Assert.DoesNotContain("SCORE50_", shown[1]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RankFiveUnlocksTheRank1000To10AchievementsButNotRank1(bool basePlatform)
        {
            for (var other = 1; other <= 4; other++)
            {
                // Changing DeviceAccount signs out, so each of the four other players signs in
                // again and reports 100, 200, 300 and 400. The waits let each answer arrive.
                Local.DeviceAccount = "other" + other;
                Social.localUser.Authenticate(x => { });
                Run("wait 0.02");
                Social.ReportScore(100 * other, Platform.LEADERBOARD, x => { });
                Run("wait 0.02");
            }
            Local.DeviceAccount = "player";
            var platform = basePlatform ? new GameObject("Editor").AddComponent<PlatformEditor>() : Platform.Current;
            platform.Authenticate();
            Run("wait 0.02");
            // The player's 50 is below all four, which gives rank 5. That unlocks every rank
            // achievement down to rank 10, but not rank 1.
            platform.ReportScore(50);
            Run("wait 0.1");
            Assert.Equal(5, platform.Rank);

            platform.ShowAchievements();
            var shown = this.AchievementScreens().Last();
            Assert.All(new[] { "RANK1000_", "RANK100_", "RANK10_" }, x => Assert.Contains(x, shown));
            Assert.DoesNotContain("RANK1_", shown);
        }

        [Fact]
        public void TheGameOverTextShowsANewBestThenTheBestScore()
        {
            SignIn();
            Run("UIMain.Play", "UIGame.SetNextTile", "UIGame.SetNextTile");
            SetTop(5.5f, 0f);
            Run("UIGame.SetNextTile", "wait 0.1");
            var result = Find<UIGameOver>().Single().Result;
            // The first score of 2 is a new best at rank 1.
            Assert.Equal(string.Join(Environment.NewLine, "SCORE: 2", "(Rank: 1)", string.Empty, "!! NEW !!"), result.text);

            // A lower second run shows its own rank of 2 under the best score of 2 at rank 1.
            Run("UIGameOver.Restart", "UIGame.SetNextTile");
            SetTop(5.5f, 0f);
            Run("UIGame.SetNextTile", "wait 0.1");
            Assert.Equal(string.Join(Environment.NewLine, "SCORE: 1", "(Rank: 2)", string.Empty, "BEST SCORE: 2", "(Rank 1)"), result.text);
        }

        [Fact]
        public void ARefusedSignInKeepsTheButtonAndReportsNothing()
        {
            // An empty account is refused at sign-in, so asking for the leaderboard writes nothing
            // and the sign-in button stays.
            Local.DeviceAccount = string.Empty;
            Run("UIMain.ShowLeaderboard", "wait 0.1");
            Assert.DoesNotContain("leaderboard", this.Output.ToString());
            Assert.True(UIOverlay.Current.SocialState.activeSelf);

            Run("UIMain.Play");
            SetTop(5.5f, 0f);
            // A sign-in after the miss is refused as well: the platform stays signed out with no
            // scores loaded.
            Run("UIGame.SetNextTile", "UIOverlay.SocialSignIn", "wait 0.1");
            Assert.False(Platform.Current.IsAuthenticated);
            Assert.Null(Platform.Current.Scores);
            Assert.True(UIOverlay.Current.SocialState.activeSelf);
        }

        [Fact]
        public void ANewLevelClearsRemnantsFlashesCoinsAndTheComboLabel()
        {
            // A flash, a coin and a remnant are all present before the restart, and none of them
            // remain after it. The combo label is hidden again.
            Run("UIMain.Play", "UIGame.SetNextTile", "UIGame.SetNextTile", "wait 0.3", "press Action");
            var effects = Find<Remain>().Cast<Component>().Concat(Find<PerfectTile>()).Concat(Find<Coin>()).ToList();
            Assert.Equal(3, effects.Select(x => x.GetType()).Distinct().Count());

            Run("UIGame.Restart");
            Assert.Empty(Find<Component>().Intersect(effects));
            Assert.False(Stack.Current.Combo.Value.gameObject.activeSelf);
        }
    }
}
