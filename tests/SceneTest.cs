using System;
using System.IO;
using System.Linq;
using ObtaRex.Example;
using ObtaRex.Scripts;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// The scripts, the engine and the service keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObtaRex.Tests
{
    /// <summary>
    /// Each test gets a fresh service (the machine's account, signed out) and the example's scene,
    /// started, with what the game writes (sounds, service screens) captured.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private readonly TextWriter Console = System.Console.Out;
        protected readonly StringWriter Output = new StringWriter();

        protected SceneTest()
        {
            Local.Reset();
            System.Console.SetOut(this.Output);
            Game.Build(false);
        }

        public void Dispose()
        {
            System.Console.SetOut(this.Console);
        }

        /// <summary>
        /// Runs the player's commands, as typed into the example; none may be refused.
        /// </summary>
        protected static void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Assert.Null(Game.Run(command));
            }
        }

        protected static Transform Tile(int index) => Stack.Current.Tiles[index].transform;

        /// <summary>
        /// Puts the sliding tile at an offset from the tile below.
        /// </summary>
        protected static void SetTop(float x, float z)
        {
            Tile(0).position = new Vector3(Tile(1).position.x + x, Tile(0).position.y, Tile(1).position.z + z);
        }

        protected static T[] Find<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T), false).Cast<T>().ToArray();

        protected static string Panels => Game.Print().Split(Environment.NewLine)[0];

        /// <summary>
        /// The achievement screens written so far, in order.
        /// </summary>
        protected string[] AchievementScreens() => this.Output.ToString().Split(Environment.NewLine).Where(x => x.StartsWith("achievements: ")).ToArray();

        protected static void SignIn()
        {
            Run("UIOverlay.SocialSignIn", "wait 0.1");
        }

        /// <summary>
        /// From a level's start: a perfect drop, two cut drops, then a miss (score 3), and the
        /// game-over screen a few frames later.
        /// </summary>
        protected static void PlayToMiss()
        {
            Run("UIGame.SetNextTile", "wait 0.3", "press Action", "wait 0.4", "press Action", "wait 0.4", "press Action", "wait 0.1");
        }

        protected static void AssertColor(float r, float g, float b, Color color)
        {
            Assert.Equal(r / 255, color.r, 3);
            Assert.Equal(g / 255, color.g, 3);
            Assert.Equal(b / 255, color.b, 3);
        }
    }
}
