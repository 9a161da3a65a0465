// The example plays Unity's part for the game's scripts: it builds the scene in code (what Unity loads
// from the scene file), starts it, runs frames of 1/60 s, takes the player's commands from standard
// input and prints what the screen shows after each.
namespace ObtaRex.Example
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using ObtaRex.Scripts;
    using UnityEngine;
    using UnityEngine.Audio;
    using UnityEngine.UI;

    /// <summary>
    /// Drives the scene from a console: Build sets it up, Run turns each input line into a press, a
    /// wait or a click followed by engine frames, and Print reads the result back from the scene's
    /// objects. All three work on the one scene that Engine holds, so Build must run before the
    /// others.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Game time per frame before the time scale: Engine.Frame sets deltaTime to this times
        /// Time.timeScale, so at a scale of 0.5 a frame advances 1/120 s.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Commands, one a line: Class.Method clicks a button, "press Action" holds the button
        /// down in the next frame, "wait S" runs S seconds of frames. --debug sets DebugMode.
        /// </summary>
        public static void Main(string[] args)
        {
            // Print's F2 numbers follow the current culture, so this keeps a comma decimal
            // separator from appearing on some machines.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var quit = false;
            // The flag is checked only before the next line is read, so the command that quits
            // still gets its screen printed before the loop ends.
            Application.quitting += () => quit = true;

            Build(args.Contains("--debug"));
            Console.WriteLine(Print());

            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                // The echo comes first, so sound lines written during the command's frames appear
                // between it and the screen.
                Console.WriteLine("> " + line);
                var refusal = Run(line.Trim());
                if (refusal != null)
                {
                    Console.WriteLine(refusal);
                }
                Console.WriteLine(Print());
            }
        }

        // -- Scene

        /// <summary>
        /// Builds the scene with the scripts' own field values, starts it and runs two frames: the
        /// panels start hidden, UI shows them in the first and they update in the second.
        /// </summary>
        public static void Build(bool debug)
        {
            // Load clears any scene left from an earlier Build, so Build can be called again, for
            // instance between tests.
            Engine.Load();
            Add<PlatformAndroid>("Platform", null);

            var stack = Add<Stack>("Stack", null);
            // Add returns the object's existing Transform here, so TileParent is the Stack
            // object's own transform rather than a second component.
            stack.TileParent = Add<Transform>("TileParent", stack.gameObject);
            for (var i = 0; i < 10; i++)
            {
                Add<MeshRenderer>("Tile" + i, stack.TileParent.gameObject);
            }
            stack.Remain = Add<Remain>("Remain", null);
            stack.Remain.gameObject.AddComponent<MeshRenderer>();
            // PerfectTile2 stays a root of its own and is only linked as PerfectTile1's Child, so
            // the two become separate prefabs.
            var flash = Add<PerfectTile>("PerfectTile2", null);
            stack.PerfectTile1 = Add<PerfectTile>("PerfectTile1", null).gameObject;
            stack.PerfectTile1.GetComponent<PerfectTile>().Child = flash.gameObject;
            stack.Combo = Add<Combo>("Combo", null);
            stack.Combo.Value = Add<Text>("ComboValue", stack.Combo.gameObject);
            stack.Combo.Childs = new List<GameObject> { stack.Combo.Value.gameObject };
            stack.AudioNewGame = Add<AudioSource>("AudioNewGame", stack.gameObject);
            stack.AudioCounter = Add<AudioSource>("AudioCounter", stack.gameObject);
            stack.AudioCounterPerfect = Add<AudioSource>("AudioCounterPerfect", stack.gameObject);

            var camera = Add<CameraObject>("Camera", null);
            camera.Camera = camera.gameObject;

            // rect gives the canvas a RectTransform, and Add then gives every object created under
            // it one as well.
            var ui = Add<UI>("Canvas", null, true);
            ui.Panels = new List<UIPanel>();
            Panel<UIMain>("Main", UI.Panel.Main, ui);

            var game = Panel<UIGame>("Game", UI.Panel.Game, ui);
            game.Score = Add<Text>("Score", game.gameObject);
            game.ChronoParent = Add<Image>("ChronoParent", game.gameObject);
            // The bar's width comes only from sizeDelta.x and Fill divides by it, so a bar left at
            // zero width would print NaN or infinity.
            game.ChronoParent.rectTransform.sizeDelta = new Vector2(200, 20);
            game.ChronoValue = Add<Image>("ChronoValue", game.ChronoParent.gameObject);
            game.PowerParent = Add<Image>("PowerParent", game.gameObject);
            game.PowerParent.rectTransform.sizeDelta = new Vector2(200, 20);
            game.PowerValue = Add<Image>("PowerValue", game.PowerParent.gameObject);
            game.CoinParent = Add<RectTransform>("CoinParent", game.gameObject);
            // The coin is a root, not under the canvas, so taking it out as a prefab removes no
            // part of the shown UI.
            game.CoinPrefab = Add<Coin>("Coin", null, true).gameObject;
            game.CoinDestiny = Add<RectTransform>("CoinDestiny", game.gameObject).gameObject;
            game.CoinDestiny.transform.position = new Vector3(-150, 300, 0);
            game.AudioChronoStart = Add<AudioSource>("AudioChronoStart", game.gameObject);
            game.AudioChronoEnd = Add<AudioSource>("AudioChronoEnd", game.gameObject);

            var gameOver = Panel<UIGameOver>("GameOver", UI.Panel.GameOver, ui);
            gameOver.Result = Add<Text>("Result", gameOver.gameObject);
            gameOver.AudioGameOver = Add<AudioSource>("AudioGameOver", gameOver.gameObject);

            var spinner = Add<Rotate>("Spinner", Panel<UILoading>("Loading", UI.Panel.Null, ui).gameObject);
            spinner.Image = spinner.gameObject.AddComponent<Image>();

            var overlay = Panel<UIOverlay>("Overlay", UI.Panel.Null, ui);
            overlay.DebugMode = debug;
            overlay.BGMOn = Add<RectTransform>("BGMOn", overlay.gameObject).gameObject;
            overlay.BGMOff = Add<RectTransform>("BGMOff", overlay.gameObject).gameObject;
            overlay.SocialState = Add<RectTransform>("SocialState", overlay.gameObject).gameObject;
            // The snapshots are plain objects with a name, not game objects in the scene.
            overlay.SnapshotNormal = new AudioMixerSnapshot { name = "Normal" };
            overlay.SnapshotWithoutBGM = new AudioMixerSnapshot { name = "WithoutBGM" };
            overlay.DebugText = Add<Text>("Debug", overlay.gameObject);

            // These four leave the scene's object list with their children: Start and Frame never
            // reach them and FindObjectsOfType does not return them, so only their Instantiate
            // copies act.
            foreach (var prefab in new[] { stack.Remain.gameObject, flash.gameObject, stack.PerfectTile1, game.CoinPrefab })
            {
                Engine.Prefab(prefab);
            }
            // Start wakes only active roots and their active children, and Panel hid every panel,
            // so no panel script is awake until it is shown.
            Engine.Start();
            Engine.Frame(FrameTime);
            Engine.Frame(FrameTime);
        }

        /// <summary>
        /// A new object under parent with a T; UI objects (rect, or under a UI object) get a
        /// RectTransform, as in Unity.
        /// </summary>
        private static T Add<T>(string name, GameObject parent, bool rect = false) where T : Component, new()
        {
            var gameObject = new GameObject(name);
            // The RectTransform is added before SetParent because Attach swaps it in for the
            // object's Transform, and an already parented Transform would stay in the parent's
            // children list.
            if (rect || parent?.transform is RectTransform)
            {
                gameObject.AddComponent<RectTransform>();
            }
            // Not keeping the world position leaves the local position at zero, so a child starts
            // at its parent's position.
            gameObject.transform.SetParent(parent?.transform, false);
            // Looking first keeps Add<Transform> and Add<RectTransform> from adding a second
            // transform: Add<RectTransform>("CoinParent", game.gameObject) returns the one added
            // just above.
            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }

        private static T Panel<T>(string name, UI.Panel panel, UI ui) where T : UIPanel, new()
        {
            var component = Add<T>(name, ui.gameObject);
            component.IPanel = panel;
            // Hidden while the engine is not started, so no OnDisable is sent; the list order set
            // here is the order Print shows.
            component.gameObject.SetActive(false);
            ui.Panels.Add(component);
            return component;
        }

        // -- Commands

        /// <summary>
        /// Runs one command; returns why it was refused, or null.
        /// </summary>
        public static string Run(string command)
        {
            // Empty entries are dropped, so repeated spaces between words still give two words.
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "press")
            {
                // A press joins the held buttons only in the frame that follows and is cleared at
                // its end, so it lasts exactly one frame.
                Engine.Press(words[1]);
                Engine.Frame(FrameTime);
                return null;
            }
            // A wait whose number does not parse falls through to the lookup below and is reported
            // as an unknown command.
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                // The frame count is rounded: wait 1 runs 60 frames, wait 0.01 runs 1 (0.6 rounds
                // up), and zero or a negative time runs none.
                for (var i = 0; i < Math.Round(seconds / FrameTime); i++)
                {
                    Engine.Frame(FrameTime);
                }
                return null;
            }

            var parts = command.Split('.');
            // Only a command with exactly one dot is looked up, as a type in the ObtaRex.Scripts
            // namespace of the assembly holding Stack: UIMain.Method asks for
            // ObtaRex.Scripts.UIMain.
            var type = parts.Length == 2 ? typeof(Stack).Assembly.GetType("ObtaRex.Scripts." + parts[0]) : null;
            // Without binding flags GetMethod finds only public methods, instance or static, and
            // the empty type list requires one without parameters.
            var method = type?.GetMethod(parts[1], Type.EmptyTypes);
            if (method == null)
            {
                return "unknown command: " + command;
            }
            // Inactive objects are searched too, so a hidden panel gets a refusal rather than an
            // unknown command; the first match in scene order is clicked, and prefabs are never
            // found.
            var target = UnityEngine.Object.FindObjectsOfType(type, true).Cast<Component>().FirstOrDefault();
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                return "refused: " + parts[0] + " is not shown";
            }
            method.Invoke(target, null);
            Engine.Frame(FrameTime);
            return null;
        }

        // -- Screen

        /// <summary>
        /// What the screen shows, in a few lines.
        /// </summary>
        public static string Print()
        {
            var screen = new StringBuilder();
            // Panels are listed by their own active flag, whether or not the canvas itself is
            // active.
            screen.AppendLine("panels: " + string.Join(" ", UI.Current.Panels.Where(x => x.gameObject.activeSelf).Select(x => x.gameObject.name)));
            // Only texts in the active hierarchy appear, and line breaks become " / " so each
            // stays on one line.
            foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text), false))
            {
                screen.AppendLine("text " + text.gameObject.name + ": " + text.text.Trim().Replace(Environment.NewLine, " / "));
            }
            var overlay = UIOverlay.Current;
            // Icons count only when active in the hierarchy, so all vanish while the overlay panel
            // is hidden.
            screen.AppendLine("icons: " + string.Join(" ", new[] { overlay.BGMOn, overlay.BGMOff, overlay.SocialState }.Where(x => x.activeInHierarchy).Select(x => x.name)));
            var game = UIGame.Current;
            screen.AppendLine($"chrono {Fill(game.ChronoParent, game.ChronoValue):F2} power {Fill(game.PowerParent, game.PowerValue):F2} timeScale {Time.timeScale:F2} orientation {Screen.orientation}");
            // Indexing the first two entries throws unless Stack has filled Tiles with at least
            // two by now.
            var tile = Stack.Current.Tiles[0].transform;
            var below = Stack.Current.Tiles[1].transform;
            screen.AppendLine($"tile {tile.position} scale {tile.localScale}; below {below.position} scale {below.localScale}");
            // Prefabs are outside the scene, so these counts are active copies only.
            screen.AppendLine($"remnants {Count(typeof(Remain))} flashes {Count(typeof(PerfectTile))} coins {Count(typeof(Coin))}");
            var camera = ((CameraObject)UnityEngine.Object.FindObjectsOfType(typeof(CameraObject), true)[0]).Camera.transform;
            screen.Append($"camera {camera.position} rotation {camera.rotation}");
            return screen.ToString();
        }

        /// <summary>
        /// With a 200 wide bar, an offsetMax.x of -50 gives (200 - 50) / 200 = 0.75, and 0 gives a
        /// full bar of 1.
        /// </summary>
        private static float Fill(Image bar, Image value) => (bar.rectTransform.rect.width + value.rectTransform.offsetMax.x) / bar.rectTransform.rect.width;

        private static int Count(Type type) => UnityEngine.Object.FindObjectsOfType(type, false).Length;
    }
}
