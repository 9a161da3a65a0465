/*
 * Plays the example scene through steps passed to Run (named UI actions such as "UIMain.Play",
 * "press" and "wait" steps) and then checks panels, tiles, score, captured console output and the
 * in-memory social service. The stubs make audio, mixer and social screens visible only as console
 * lines ("sound: ...", "mixer: ...", "leaderboard ...:", "achievements: ..."), so many asserts
 * search Output. Social calls answer at the end of the next frame, so each one is followed by a
 * step that lets time pass before its result is asserted. The placeholder leaderboard and
 * achievement IDs are the ones Platform exposes and the service stores.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ObtaRex.Example;
using ObtaRex.Scripts;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace ObtaRex.Tests
{
    /// <summary>
    /// One test for each thing the game does, played as a player would in the example's scene.
    /// </summary>
    public class PlayTests : SceneTest
    {
        [Fact]
        public void StartShowsTheMainMenuWithAndroidRegistered()
        {
            // With no step run yet, only the main menu and the overlay are up, and the Android
            // platform is already the current one.
            Assert.Equal("panels: Main Overlay", Panels);
            Assert.IsType<PlatformAndroid>(Platform.Current);
            Assert.Equal("LEADERBOARD_ID_PLACEHOLDER", Platform.LEADERBOARD);
            Assert.Equal("ACHIEVEMENT_RANK1_ID_PLACEHOLDER", Platform.ACHIEVEMENT_RANK1);
            // SocialState is the sign-in button's object, which stays visible while nobody is
            // signed in.
            Assert.True(UIOverlay.Current.SocialState.activeInHierarchy);
        }

        [Fact]
        public void PlayResetsTheTilesAndADropCutsScoresAndRecycles()
        {
            Run("UIMain.Play");
            Assert.True(Stack.Current.IsRunning);
            // Range(-9, 10) gives -9 to 0, and reversed that is 0, -1, ..., -9: ten tiles one unit
            // apart, with Tiles[0] on top at y 0.
            Assert.Equal(Enumerable.Range(-9, 10).Reverse().Select(x => (float)x), Stack.Current.Tiles.Select(x => x.transform.position.y));
            AssertColor(50, 250, 250, Stack.Current.Tiles[0].GetComponent<MeshRenderer>().material.color);
            // The bottom tile is kept so the checks below can show that it is reused as the next
            // top tile.
            var last = Stack.Current.Tiles.Last();

            Run("wait 0.3");
            // After 0.3 seconds the top tile has moved along z, so the press below drops it
            // off-centre.
            Assert.NotEqual(0f, Tile(0).position.z);
            Run("press Action");

            // An off-centre drop scores 1 and leaves exactly one cut-off remnant. The next tile's
            // depth is below the starting 5, and the speed has gone up by one step.
            Assert.Equal(1, Stack.Current.Score);
            Assert.Single(Find<Remain>());
            Assert.True(Tile(1).localScale.z < 5);
            Assert.Equal(Stack.Current.SpeedStart + Stack.Current.SpeedIncrease, Stack.Current.Speed);
            // The old bottom tile is the new top tile, one unit up at y 1.
            Assert.Same(last, Stack.Current.Tiles[0]);
            Assert.Equal(1f, Tile(0).position.y);

            Run("UIGame.Home");
            // Once the player is back home, a direct SetNextTile call changes nothing: the score
            // and the top tile stay as they were.
            UIGame.Current.SetNextTile();
            Assert.Equal(1, Stack.Current.Score);
            Assert.Same(last, Stack.Current.Tiles[0]);
        }

        [Fact]
        public void PerfectDropsChainFlashSendCoinsAndPowerUp()
        {
            Run("UIMain.Play");
            // Even with CoinParent moved off to (100, 50, 0), the new coin starts exactly where
            // the perfect flash is.
            UIGame.Current.CoinParent.position = new Vector3(100, 50, 0);
            UIGame.Current.SetNextTile();
            Assert.True(Find<Coin>().Single().transform.position == Find<PerfectTile>().Single().transform.position);
            // A second drop with no time passed is perfect as well, which makes a chain of two.
            Run("UIGame.SetNextTile");

            Assert.Empty(Find<Remain>());
            // Two perfect drops leave no remnant, show the "x2" label and two coins, and give
            // Chrono 3 and Power .2. The next tile is back at MaxSize.
            Assert.Equal(2, Stack.Current.ComboChain);
            Assert.Equal("x2", Stack.Current.Combo.Value.text);
            Assert.True(Stack.Current.Combo.Value.gameObject.activeInHierarchy);
            Assert.NotEmpty(Find<PerfectTile>());
            Assert.Equal(2, Find<Coin>().Length);
            Assert.Equal(3f, Stack.Current.Chrono);
            Assert.Equal(.2f, Stack.Current.Power, 2);
            Assert.True(Tile(1).localScale == Stack.Current.MaxSize);
            Assert.Contains("sound: AudioCounterPerfect", this.Output.ToString());

            // A new scene while the coins fly: a level there starts all the same.
            Game.Build(false);
            Run("UIMain.Play");
            Assert.True(Stack.Current.IsRunning);
        }

        [Fact]
        public void SixPerfectDropsStartSlowMotionUntilTheChronoDrains()
        {
            Run("UIMain.Play");
            // Six perfect drops in a row fill the chrono enough to start slow motion.
            for (var i = 0; i < 6; i++)
            {
                Run("UIGame.SetNextTile");
            }
            Assert.True(Stack.Current.IsChronoActive);
            Assert.Contains("sound: AudioChronoStart", this.Output.ToString());

            Run("wait 1");
            // In slow motion the time scale is .5.
            Assert.Equal(.5f, Time.timeScale);
            // Both bars map a 0 to 1 fraction onto offsetMax.x from -200 (empty) to 0 (full). For
            // example, a Power of .4 gives .4 * 200 - 200 = -120.
            Assert.Equal(Stack.Current.Chrono / Stack.Current.ChronoMax * 200 - 200, UIGame.Current.ChronoValue.rectTransform.offsetMax.x, 3);
            Assert.Equal(Stack.Current.Power * 200 - 200, UIGame.Current.PowerValue.rectTransform.offsetMax.x, 3);

            // Twenty seconds drain the chrono to 0, which ends slow motion and puts the time scale
            // back to 1. Power has also drained below .6.
            Run("wait 20");
            Assert.False(Stack.Current.IsChronoActive);
            Assert.Equal(0f, Stack.Current.Chrono);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("sound: AudioChronoEnd", this.Output.ToString());
            Assert.True(Stack.Current.Power < .6f);
        }

        [Fact]
        public void AMissEndsTheRunOnTheGameOverScreen()
        {
            Run("UIMain.Play");
            // PlayToMiss ends the run with a score of 3, as the result text below shows.
            PlayToMiss();
            // Tiles[1] is the tile that missed: it is hidden, and a remnant of the same scale is
            // left in its place.
            var dropped = Stack.Current.Tiles[1];
            Assert.False(dropped.activeSelf);
            Assert.Contains(Find<Remain>(), x => x.transform.localScale == dropped.transform.localScale);
            Assert.Equal("panels: GameOver Overlay", Panels);
            Assert.Contains("sound: AudioGameOver", this.Output.ToString());
            // While signed out, the result text asks the player to sign in instead of showing a
            // rank.
            Assert.Equal(string.Join(Environment.NewLine, "SCORE: 3", string.Empty, "sign in to submit", "your score"), Find<UIGameOver>().Single().Result.text);

            // Restart goes straight back to the game, resets the score and shows the missed tile
            // again.
            Run("UIGameOver.Restart");
            Assert.Equal("panels: Game Overlay", Panels);
            Assert.Equal(0, Stack.Current.Score);
            Assert.True(dropped.activeSelf);

            PlayToMiss();
            Run("UIGameOver.Home");
            Assert.Equal("panels: Main Overlay", Panels);
        }

        [Fact]
        public void InGameRestartAndHome()
        {
            // Scores one off-centre drop and then restarts mid-run.
            Run("UIMain.Play", "wait 0.3", "press Action", "UIGame.Restart");
            // After the restart the score is 0, the top tile is back at y 0, and the run keeps
            // going.
            Assert.Equal(0, Stack.Current.Score);
            Assert.Equal(0f, Tile(0).position.y);
            Assert.True(Stack.Current.IsRunning);

            Run("UIGame.Home");
            Assert.Equal("panels: Main Overlay", Panels);
            Assert.False(Stack.Current.IsRunning);
        }

        [Fact]
        public void SignInHidesTheButtonAndSubmitsTheScoreOnTheGameOverScreen()
        {
            Run("UIMain.Play");
            PlayToMiss();
            // Signing in after the run has ended still submits its score of 3. The ID comes from
            // the service's device account, which is Environment.UserName by default.
            SignIn();

            Assert.False(UIOverlay.Current.SocialState.activeInHierarchy);
            Assert.True(Platform.Current.IsAuthenticated);
            Assert.Equal(Environment.UserName, Platform.Current.ID);
            Assert.Equal(3, Platform.Current.Score);
        }

        [Fact]
        public void TheScoreGoesToTheLeaderboardShownFromBothMenus()
        {
            // The player signs in before playing, so the score is reported when the run ends and
            // rank 1 is read back.
            SignIn();
            Run("UIMain.Play");
            PlayToMiss();
            Assert.Equal(3, Platform.Current.Score);
            Assert.Equal(1, Platform.Current.Rank);

            // The leaderboard screen writes a header line and then one row per player. Opening it
            // from both the game-over screen and the main menu writes the same text twice.
            Run("UIGameOver.ShowLeaderboard", "UIGameOver.Home", "UIMain.ShowLeaderboard", "UIMain.ShowAchievements");
            var row = "leaderboard LEADERBOARD_ID_PLACEHOLDER:" + Environment.NewLine + "  1. " + Environment.UserName + " 3";
            Assert.Equal(2, Regex.Matches(this.Output.ToString(), Regex.Escape(row)).Count);
            // Rank 1 unlocks the rank-1 achievement, which then shows on the achievements screen.
            Assert.Contains("ACHIEVEMENT_RANK1_ID_PLACEHOLDER", this.Output.ToString());
        }

        [Fact]
        public void ComboAchievementsUnlockOnDropsAndShowFromBothMenus()
        {
            SignIn();
            // The SetNextTile before PlayToMiss adds a perfect drop, so the combo-2 achievement
            // unlocks but combo-5 does not.
            Run("UIMain.Play", "UIGame.SetNextTile");
            PlayToMiss();
            Run("UIGameOver.ShowAchievements", "UIGameOver.Home", "UIMain.ShowAchievements");

            var shown = this.AchievementScreens();
            // Two achievement screens were written, one from each menu.
            Assert.Equal(2, shown.Length);
            Assert.All(shown, x => Assert.Contains("ACHIEVEMENT_COMBO2_ID_PLACEHOLDER", x));
            Assert.All(shown, x => Assert.DoesNotContain("ACHIEVEMENT_COMBO5_ID_PLACEHOLDER", x));
        }

        [Fact]
        public void TheOverlayTogglesMusicAndShowsDebugTextInDebugMode()
        {
            // Each toggle moves to the other mixer snapshot, and the stub writes the snapshot's
            // name.
            Run("UIOverlay.ToggleBGM");
            Assert.Contains("mixer: WithoutBGM", this.Output.ToString());
            Assert.False(UIOverlay.Current.BGMOn.activeSelf);
            Assert.True(UIOverlay.Current.BGMOff.activeSelf);
            Run("UIOverlay.ToggleBGM");
            Assert.Contains("mixer: Normal", this.Output.ToString());
            Assert.True(UIOverlay.Current.BGMOn.activeSelf);

            SignIn();
            // In a normal build the debug text is filled in but stays hidden.
            Assert.NotEmpty(UIOverlay.Current.DebugText.text);
            Assert.False(UIOverlay.Current.DebugText.gameObject.activeSelf);
            // Reset signs the account out, so the debug build goes through a fresh sign-in, and
            // that sign-in writes to the now visible debug text.
            Local.Reset();
            Game.Build(true);
            SignIn();
            Assert.True(UIOverlay.Current.DebugText.gameObject.activeSelf);
            Assert.StartsWith("1:True2:" + Environment.UserName, UIOverlay.Current.DebugText.text);
        }

        [Fact]
        public void TheMainMenuTogglesOrientationAndQuits()
        {
            // Each toggle switches between portrait and landscape-left.
            Run("UIMain.ToggleOrientation");
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            Run("UIMain.ToggleOrientation");
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

            var quit = false;
            Action quitting = () => quit = true;
            // Application.quitting is a static event, so the handler is removed before the assert
            // to keep it from firing in later tests.
            Application.quitting += quitting;
            Run("UIMain.Quit");
            Application.quitting -= quitting;
            Assert.True(quit);
        }

        [Fact]
        public void TheCameraFollowsTheStackAndEasesIntoTheIdleSpin()
        {
            var camera = Find<CameraObject>().Single();
            // Before any play, one second of waiting turns the camera in its idle spin.
            Run("wait 1");
            Assert.NotEqual(0f, camera.Camera.transform.rotation.y, 2);

            Run("UIMain.Play", "UIGame.SetNextTile", "UIGame.SetNextTile", "wait 3");
            // After two drops and 3 seconds, the camera has followed the stack up to y 2 and has
            // no rotation left. A quaternion with w of 1 or -1 is the identity, hence the Abs.
            Assert.Equal(2f, camera.Camera.transform.position.y, 1);
            Assert.Equal(1f, Math.Abs(camera.Camera.transform.rotation.w), 3);

            Run("UIGame.Home", "wait 0.02");
            // 0.02 seconds after going home, the camera has turned only 10% to 50% of the way to
            // RotationCurrent, so it eases into the spin instead of jumping.
            var turn = Math.Abs(camera.Camera.transform.rotation.y) / Math.Abs(camera.RotationCurrent.y);
            Assert.InRange(turn, .1f, .5f);
        }

        [Fact]
        public void LoadingShowsWhileACallIsPendingAndAFailingCallbackIsLogged()
        {
            // The sign-in call shows the loading panel until its answer arrives a frame later.
            Run("UIOverlay.SocialSignIn");
            Assert.Equal("panels: Main Loading Overlay", Panels);
            Run("wait 0.1");
            Assert.Equal("panels: Main Overlay", Panels);

            Run("UIMain.Play");
            // A load begun during a run does not show over the game; it appears once the player is
            // back on the main menu.
            var loadingID = UILoading.Current.LoadBegin();
            Run("wait 0.1");
            Assert.Equal("panels: Game Overlay", Panels);
            Run("UIGame.Home");
            Assert.Equal("panels: Main Loading Overlay", Panels);

            // A callback that throws still ends the load and clears the panel. The logged text
            // names the method the exception came from, which here is this test.
            UILoading.Current.LoadEnd(loadingID, () => throw new InvalidOperationException());
            Run("wait 0.05");
            Assert.Equal("panels: Main Overlay", Panels);
            Assert.Contains(nameof(LoadingShowsWhileACallIsPendingAndAFailingCallbackIsLogged), UIOverlay.Current.DebugText.text);
        }

        [Fact]
        public void TimedEffectsEnd()
        {
            // Two perfect drops and then a timed off-centre press create all three effects:
            // flashes, coins and a remnant.
            Run("UIMain.Play", "UIGame.SetNextTile", "UIGame.SetNextTile", "wait 0.3", "press Action");
            Assert.NotEmpty(Find<PerfectTile>());
            Assert.NotEmpty(Find<Coin>());
            Assert.NotEmpty(Find<Remain>());

            // Flashes, coins and the combo label are gone after 3.1 seconds. Remnants last until
            // the extra 7 seconds have passed.
            Run("wait 3.1");
            Assert.Empty(Find<PerfectTile>());
            Assert.Empty(Find<Coin>());
            Assert.False(Stack.Current.Combo.Value.gameObject.activeSelf);
            Run("wait 7");
            Assert.Empty(Find<Remain>());

            // A pending load on the main menu keeps the loading image spinning.
            UILoading.Current.LoadBegin();
            Run("UIGame.Home", "wait 0.5");
            var spinner = Find<Rotate>().Single().Image.rectTransform;
            Assert.NotEqual(0f, spinner.rotation.z);
        }

        [Fact]
        public void ABasePlatformUsesUnitysSocialApi()
        {
            Run("UIMain.Play");
            PlayToMiss();
            // PlatformEditor goes through Unity's Social API. Authenticating calls back once,
            // hides the sign-in button and reads back score 3 at rank 1.
            var platform = new GameObject("Editor").AddComponent<PlatformEditor>();
            var called = 0;
            platform.Authenticate(() => called++);
            Run("wait 0.1");
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(1, called);
            Assert.False(UIOverlay.Current.SocialState.activeSelf);
            Assert.Equal(3, platform.Score);
            Assert.Equal(1, platform.Rank);

            // When the account is already signed in, Authenticate calls back at once, with no
            // wait.
            platform.Authenticate(() => called++);
            Assert.Equal(2, called);

            platform.ShowLeaderboard();
            platform.ShowAchievements();
            Assert.Contains("  1. " + Environment.UserName + " 3", this.Output.ToString());
            Assert.Contains("ACHIEVEMENT_RANK1_ID_PLACEHOLDER", this.Output.ToString());
        }

        [Fact]
        public void ThePlaceholderPlatformsDisableThemselvesAndRegisterNothing()
        {
            var android = Platform.Current;
            var placeholders = new GameObject("Placeholders");
            // Each placeholder platform disables itself on creation and leaves Android as the
            // current platform.
            Platform[] platforms = { placeholders.AddComponent<PlatformEditor>(), placeholders.AddComponent<PlatformIOS>(), placeholders.AddComponent<PlatformWindows>() };

            Assert.All(platforms, x => Assert.False(x.enabled));
            Assert.Same(android, Platform.Current);
        }
    }
}
