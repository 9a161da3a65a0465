/*
 * Runs the stacking game. Each frame the top tile slides back and forth over the tile below it,
 * and a tap or the Action button places it. A placement trims the tile to its overlap with the
 * tile below and spawns falling remnants for the parts cut off. It then reuses the lowest tile in
 * Tiles as the next moving tile, one unit higher. A placement within Tolerance of centre counts as
 * perfect: the tile keeps its full size and combo, chrono and power build up, which UIGame reads
 * and drains each frame. A tile that misses the lower tile entirely ends the run through UIGame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace ObtaRex.Scripts
{
    public class Stack : MonoBehaviour
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed Stack; UIGame,
        /// UIGameOver and UILoading reach the game through it.
        /// </summary>
        public static Stack Current { get; private set; }

        // -- Properties
        [Header("Properties")]
        public bool IsRunning;
        /// <summary>
        /// True during slow motion. UIGame sets it when Chrono reaches ChronoMax and clears it when
        /// Chrono drains to zero, and while it is set, perfect placements add no Chrono.
        /// </summary>
        public bool IsChronoActive;
        /// <summary>
        /// Counts successful placements in this run; it is also the y position of each newly reused
        /// tile, because the stack grows one unit per placement.
        /// </summary>
        public int Score;
        /// <summary>
        /// Slow-motion meter from 0 to ChronoMax, filled by perfect placements and drained by
        /// UIGame.
        /// </summary>
        public float Chrono;
        /// <summary>
        /// Kept between 0 and 1: each perfect placement adds PowerIncrease up to 1, UIGame drains
        /// it, and it sets how much a perfect tile grows.
        /// </summary>
        public float Power;
        /// <summary>
        /// Counts perfect placements in a row; any placement that is not perfect resets it to zero.
        /// </summary>
        public int ComboChain;
        /// <summary>
        /// Angular speed of the sliding motion in radians per second of scaled time; it starts at
        /// SpeedStart and gains SpeedIncrease per placement.
        /// </summary>
        public float Speed;
        /// <summary>
        /// Axis the moving tile slides on: Horizontal moves x and Vertical moves z; it switches
        /// after every placement.
        /// </summary>
        public Direction CurrentDirection;
        /// <summary>
        /// Sine phase of the moving tile, reset to zero on each placement so the new tile starts
        /// lined up over the one below.
        /// </summary>
        public float CurrentTileState;
        /// <summary>
        /// Ordered top to bottom: index 0 is the moving tile, index 1 the last placed tile, and the
        /// last entry the lowest tile, which SetNextTile reuses as the next moving tile.
        /// </summary>
        public List<GameObject> Tiles;

        // -- Attributes
        [Header("Attributes")]
        public float SpeedStart = 2;
        /// <summary>
        /// Upper limit for Chrono; UIGame starts slow motion only when Chrono equals this value
        /// exactly, and the clamp in SetNextTile makes that value reachable.
        /// </summary>
        public float ChronoMax = 20;
        public float SpeedIncrease = .02f;
        /// <summary>
        /// Largest x and z distance between the centres of the placed tile and the tile below, in
        /// world units, for a placement to count as perfect.
        /// </summary>
        public float Tolerance = .2f;
        /// <summary>
        /// Multiplied by Power to give the growth of a perfect tile: the tile grows by SizeIncrease
        /// * Power of its size.
        /// </summary>
        public float SizeIncrease = .1f;
        public float PowerIncrease = .1f;
        /// <summary>
        /// Starting scale of every tile and the upper bound for growth; its y of 1 matches the tile
        /// height of 1 used everywhere else.
        /// </summary>
        public Vector3 MaxSize = new Vector3(5, 1, 5);
        /// <summary>
        /// Gradient stops in 0 to 255 units, divided by 255 in GetColor: Color1 sits at height 0,
        /// Color2 at 25, Color3 at 50 and Color4 at 100.
        /// </summary>
        public Vector3 Color1 = new Vector3(50, 250, 250);
        public Vector3 Color2 = new Vector3(50, 50, 250);
        public Vector3 Color3 = new Vector3(250, 50, 250);
        public Vector3 Color4 = new Vector3(250, 50, 50);

        // -- References
        [Header("References")]
        public Transform TileParent;
        public GameObject PerfectTile1;
        /// <summary>
        /// Template cloned by AddRemain for each falling remnant and for a tile that missed.
        /// </summary>
        public Remain Remain;
        public Combo Combo;
        public AudioSource AudioNewGame;
        public AudioSource AudioCounter;
        public AudioSource AudioCounterPerfect;

        public enum Direction
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// Tiles is created here so that Awake can append TileParent's children to it.
        /// </summary>
        public Stack()
        {
            Current = this;
            Tiles = new List<GameObject>();
        }

        public void Awake()
        {
            // The child order under TileParent becomes the stack order, so the first child starts
            // as the moving tile.
            foreach (Transform child in TileParent)
            {
                Tiles.Add(child.gameObject);
            }
        }

        public void Update()
        {
            // Tiles move and respond only while a level runs; UIGame.SetNextTile is a second path
            // to placement with the same guard.
            if (IsRunning)
            {
                // Animates the current tile
                MoveCurrentTile();

                // Detects tap event
                if (Input.GetButtonDown("Action"))
                {
                    SetNextTile();
                }
            }
        }

        /// <summary>
        /// Resets all run state and rebuilds the column; it runs when the game panel is enabled and
        /// when UIGame.Restart is called.
        /// </summary>
        public void StartLevel()
        {
            Score = 0;
            ComboChain = 0;
            Chrono = 0f;
            Power = 0f;
            Speed = SpeedStart;
            CurrentDirection = Direction.Vertical;
            CurrentTileState = 0;

            var counter = 0;
            foreach (var tile in Tiles)
            {
                // Stacks the tiles downward from y 0: the first at 0, the next at -1 and so on,
                // each at full size.
                tile.transform.position = new Vector3(0, counter, 0);
                tile.transform.localScale = MaxSize;
                var material = tile.GetComponent<MeshRenderer>().material;
                // Negative heights still get a colour, because GetColor extrapolates below 0 and
                // clamps each channel into 0..1.
                material.color = GetColor(counter);

                tile.SetActive(true);

                counter--;
            }

            Remain.Clear();
            PerfectTile.Clear();
            Coin.Clear();
            Combo.Hide();
            AudioNewGame.Play();
            IsRunning = true;
        }

        /// <summary>
        /// Restores normal time because UIGame's slow motion lowers Time.timeScale; without this
        /// step, menus and the next run would start slowed.
        /// </summary>
        public void StopLevel()
        {
            Time.timeScale = 1;
            IsRunning = false;
            IsChronoActive = false;
        }

        /// <summary>
        /// Places the moving tile at the lower tile's coordinate plus 5 * sin(phase) on the current
        /// axis, so it swings between -5 and +5 around it. With Speed 2, one full swing takes about
        /// 3.1 seconds of scaled time, so slow motion also slows the tile.
        /// </summary>
        void MoveCurrentTile()
        {
            // Get the offset using sin
            var offset = 5 * Mathf.Sin(CurrentTileState += Speed * Time.deltaTime);

            // Get the current and past tiles
            var tileCurrent = Tiles.ElementAt(0);
            // The axis not named by CurrentDirection keeps the value it got when the tile was
            // placed above the last placed tile.
            var tilePast = Tiles.ElementAt(1);

            // Animate the tile in the direction specified
            if (CurrentDirection == Direction.Horizontal)
            {
                tileCurrent.transform.position = new Vector3(tilePast.transform.position.x + offset, tileCurrent.transform.position.y, tileCurrent.transform.position.z);
            }
            
            if (CurrentDirection == Direction.Vertical)
            {
                tileCurrent.transform.position = new Vector3(tileCurrent.transform.position.x, tileCurrent.transform.position.y, tilePast.transform.position.z + offset);
            }
        }

        /// <summary>
        /// Handles a tap. It rotates the tile list and cuts the placed tile to its overlap with the
        /// tile below. It then either ends the run or updates score, combo and meters and places
        /// the reused tile on top.
        /// </summary>
        public void SetNextTile()
        {
            List<Vector3> remainPositions = new List<Vector3>();
            List<Vector3> remainScales = new List<Vector3>();

            // Get tiles
            var tile = Tiles.Last();
            // tileTop is the tile being placed and tileSecondary the one it must land on; both are
            // read before the rotation below shifts their indices.
            var tileTop = Tiles.ElementAt(0);
            var tileSecondary = Tiles.ElementAt(1);

            // Send the tile to the top
            Tiles.Remove(tile);
            // Reuses the lowest tile as the next moving tile; after this step index 1 holds
            // tileTop, which the game-over branch depends on.
            Tiles.Insert(0, tile);

            // X axis calculation
            var l = tileTop.transform.position.x - tileTop.transform.localScale.x / 2;
            // l/r are the x edges and f/b the z edges. Example: top at x 1 with width 5 gives l
            // -1.5 and r 3.5. With the tile below at x 0, r2 is 2.5, so a remnant 1 wide centred
            // at x 3 is cut and r becomes 2.5.
            var r = tileTop.transform.position.x + tileTop.transform.localScale.x / 2;

            var f = tileTop.transform.position.z - tileTop.transform.localScale.z / 2;
            var b = tileTop.transform.position.z + tileTop.transform.localScale.z / 2;

            var l2 = tileSecondary.transform.position.x - tileSecondary.transform.localScale.x / 2;
            var r2 = tileSecondary.transform.position.x + tileSecondary.transform.localScale.x / 2;

            var f2 = tileSecondary.transform.position.z - tileSecondary.transform.localScale.z / 2;
            var b2 = tileSecondary.transform.position.z + tileSecondary.transform.localScale.z / 2;

            // Remnant response left
            if (l < l2)
            {
                // Each overhanging side yields one remnant and moves the edge in to the edge
                // below, leaving the overlap in l..r and f..b.
                remainPositions.Add(new Vector3(((l + l2) / 2), tileTop.transform.position.y, tileTop.transform.position.z));
                // The remnant keeps the full depth of the placed tile and a fixed height of 1.
                remainScales.Add(new Vector3(Mathf.Abs(l - l2), 1, tileTop.transform.localScale.z));
                
                l = l2;
            }

            // Remnant response right
            if (r > r2)
            {
                remainPositions.Add(new Vector3((r + r2) / 2, tileTop.transform.position.y, tileTop.transform.position.z));
                remainScales.Add(new Vector3(Mathf.Abs(r - r2), 1, tileTop.transform.localScale.z));
                
                r = r2;
            }

            // Remnant response forward
            if (f < f2)
            {
                remainPositions.Add(new Vector3(tileTop.transform.position.x, tileTop.transform.position.y, (f + f2) / 2));
                remainScales.Add(new Vector3(tileTop.transform.localScale.x, 1, Mathf.Abs(f - f2)));
                
                f = f2;
            }

            // Remnant response backward
            if (b > b2)
            {
                remainPositions.Add(new Vector3(tileTop.transform.position.x, tileTop.transform.position.y, (b + b2) / 2));
                remainScales.Add(new Vector3(tileTop.transform.localScale.x, 1, Mathf.Abs(b - b2)));
                
                b = b2;
            }

            // Missed the tile below: game over
            if (l > r2 || r < l2 || f > b2 || b < f2)
            {
                // The edges were already clamped above, so a complete miss shows up as an inverted
                // interval; for example, a tile fully to the right keeps l above r2. Index 1 is
                // now tileTop, so the placed tile is hidden and replaced by a remnant of its full
                // size.
                Tiles.ElementAt(1).SetActive(false);
                AddRemain(tileTop.transform.position, tileTop.transform.localScale);

                // The panel switch disables UIGame on the next UI.Update, and UIGame's OnDisable
                // then stops the level.
                UIGame.Current.GoToGameOver();
            }

            else
            {
                // Update score
                Score++;

                // Increase level speed
                Speed += SpeedIncrease;

                // Switch direction
                CurrentDirection = (Direction)(((int)(CurrentDirection + 1)) % 2);
                // The line above switches Vertical (1) to Horizontal (0) and back through (value +
                // 1) % 2; a phase of 0 starts the next tile lined up over this one.
                CurrentTileState = 0;

                // Distances between the centres of the placed tile and the tile below; with
                // Tolerance 0.2, offsets of 0.15 in x and 0 in z count as perfect.
                var deltaX = Mathf.Abs(tileTop.transform.position.x - tileSecondary.transform.position.x);
                var deltaZ = Mathf.Abs(tileTop.transform.position.z - tileSecondary.transform.position.z);
                if (deltaX <= Tolerance && deltaZ <= Tolerance)
                {
                    // On a perfect placement the combo grows and the edges snap to the lower
                    // tile's full extent, so nothing is cut and no remnants fall.
                    ComboChain++;

                    // Scene update
                    l = l2;
                    r = r2;
                    f = f2;
                    b = b2;

                    AudioCounterPerfect.Play();

                    // The effect is one tenth of the lower tile's x and z scale plus 0.01, so a
                    // tile 5 wide gives 0.51.
                    var boundsX = (tileSecondary.transform.localScale.x / 10) + .01f;
                    var boundsZ = (tileSecondary.transform.localScale.z / 10) + .01f;
                    // Spawned half a unit above the lower tile's centre; its object is where the
                    // coin sent by UIGame starts.
                    var perfectTile = PerfectTile.Create(PerfectTile1, tileSecondary.transform.position + new Vector3(0, .5f, 0), new Vector3(boundsX, 1, boundsZ));
                    UIGame.Current.SendCoin(perfectTile.gameObject);

                    // Did it has a combo?
                    if (ComboChain > 1)
                    {
                        // The combo display starts from the second perfect placement in a row.
                        Combo.Show(ComboChain);
                    }

                    // Increase chrono
                    if (!IsChronoActive)
                    {
                        // Adds the combo length to Chrono, capped at ChronoMax: Chrono 18 with a
                        // chain of 3 gives 20, not 21, and that exact cap is what lets UIGame
                        // start slow motion.
                        var chronoFull = Chrono + ComboChain;
                        if (chronoFull > ChronoMax)
                        {
                            chronoFull = ChronoMax;
                        }
                        Chrono = chronoFull;
                    }

                    // Increase power
                    var power = Power + PowerIncrease;
                    // Capping Power at 1 keeps the growth per perfect placement at no more than
                    // SizeIncrease.
                    if (power > 1f)
                    {
                        power = 1f;
                    }
                    Power = power;
                }
                else
                {
                    // If it's out of tolerance returns combo to 0
                    ComboChain = 0;

                    // Create the remaining pieces
                    var counter = 0;
                    // Remnants are spawned only for placements that are not perfect; positions and
                    // scales were collected in pairs above, so counter indexes both lists in step.
                    foreach (var position in remainPositions)
                    {
                        var scale = remainScales.ElementAt(counter++);

                        AddRemain(position, scale);
                    }

                    AudioCounter.Play();
                }

                // Get the x and z mid
                var x = (r + l) / 2;
                // After the clamps, l..r and f..b describe the overlap, and the placed tile takes
                // its centre and size.
                var z = (b + f) / 2;

                // Update position and scale
                tileTop.transform.position = new Vector3(x, tileTop.transform.position.y, z);
                tileTop.transform.localScale = new Vector3(Mathf.Abs(l - r), 1, Mathf.Abs(f - b));
                
                // Grow the blocks if combo
                if (deltaX <= Tolerance && deltaZ <= Tolerance)
                {
                    // Growth uses Power after this placement's increase: Power 0.5 becomes 0.6, so
                    // a tile 4 wide scales by 1.06 to 4.24, and then each axis is clamped to
                    // MaxSize. Growth keeps the centre, so the tile can overhang the tile below.
                    var scale = 1 + (SizeIncrease * Power);
                    tileTop.transform.localScale = new Vector3(tileTop.transform.localScale.x * scale, 1, tileTop.transform.localScale.z * scale);
                    var width = Mathf.Min(MaxSize.x, tileTop.transform.localScale.x);
                    var height = Mathf.Min(MaxSize.y, tileTop.transform.localScale.y);
                    var depth = Mathf.Min(MaxSize.z, tileTop.transform.localScale.z);
                    tileTop.transform.localScale = new Vector3(width, height, depth);
                }

                // Updates past tile
                tile.transform.position = new Vector3(tileTop.transform.position.x, Score, tileTop.transform.position.z);
                // The reused tile sits at y = Score, one unit above, centred on the placed tile
                // with the same size; after the first placement, Score is 1 and the new tile sits
                // at y 1.
                tile.transform.localScale = tileTop.transform.localScale;

                // Update past tile color
                var material = tile.GetComponent<MeshRenderer>().material;
                // Colour follows height, so the column fades through the gradient as it grows.
                material.color = GetColor(tile.transform.position.y);

                // Unlock achievements
                if (ComboChain >= 2)
                {
                    // These thresholds are checked on every successful placement, so an
                    // achievement is reported again each time its condition still holds.
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_COMBO2);
                }
                if (ComboChain >= 5)
                {
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_COMBO5);
                }
                if (ComboChain >= 9)
                {
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_COMBO9);
                }
                if (ComboChain >= 14)
                {
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_COMBO14);
                }
                if (Score >= 20)
                {
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_SCORE20);
                }
                if (Score >= 50)
                {
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_SCORE50);
                }
                if (Score >= 100)
                {
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_SCORE100);
                }
                if (Score >= 200)
                {
                    Platform.Current.ReportAchievement(Platform.ACHIEVEMENT_SCORE200);
                }
            }
        }

        /// <summary>
        /// Truncates the height toward zero before picking a colour.
        /// </summary>
        Color GetColor(float height)
        {
            return GetColor((int)height);
        }

        /// <summary>
        /// Maps a height to a colour by linear interpolation over three gradient segments, 0-25,
        /// 25-50 and 50-100; heights outside them are extrapolated and then clamped. With the
        /// default stops, height 10 gives green (250 + (50 - 250) * 0.4) / 255, about 0.67.
        /// </summary>
        Color GetColor(int height)
        {
            var r = 0f;
            var g = 0f;
            var b = 0f;

            int start;
            int end;
            Vector3 color1;
            Vector3 color2;

            start = 0;
            end = 25;
            color1 = Color1;
            color2 = Color2;
            // This branch also covers negative heights, which extrapolate past Color1.
            if (height <= end)
            {
                r = (color1.x + (color2.x - color1.x) * ((float)(height - start) / (end - start))) / 255;
                g = (color1.y + (color2.y - color1.y) * ((float)(height - start) / (end - start))) / 255;
                b = (color1.z + (color2.z - color1.z) * ((float)(height - start) / (end - start))) / 255;
            }

            start = 25;
            end = 50;
            color1 = Color2;
            color2 = Color3;
            // Height 25 matches both the first segment and this one; both yield Color2.
            if (start <= height && height <= end)
            {
                r = (color1.x + (color2.x - color1.x) * ((float)(height - start) / (end - start))) / 255;
                g = (color1.y + (color2.y - color1.y) * ((float)(height - start) / (end - start))) / 255;
                b = (color1.z + (color2.z - color1.z) * ((float)(height - start) / (end - start))) / 255;
            }

            start = 50;
            end = 100;
            color1 = Color3;
            color2 = Color4;
            // This segment has no upper bound: with the defaults, height 150 gives fraction 2 and
            // blue 250 - 400 = -150, which the clamps below raise to 0.
            if (start <= height)
            {
                r = (color1.x + (color2.x - color1.x) * ((float)(height - start) / (end - start))) / 255;
                g = (color1.y + (color2.y - color1.y) * ((float)(height - start) / (end - start))) / 255;
                b = (color1.z + (color2.z - color1.z) * ((float)(height - start) / (end - start))) / 255;
            }

            if (r < 0) r = 0;
            if (g < 0) g = 0;
            if (b < 0) b = 0;
            if (r > 1) r = 1;
            if (g > 1) g = 1;
            if (b > 1) b = 1;

            return new Color(r, g, b);
        }

        /// <summary>
        /// Clones the Remain template at the given position and scale and colours it by its height;
        /// it is used for trimmed edges and for a tile that missed.
        /// </summary>
        void AddRemain(Vector3 position, Vector3 scale)
        {
            var remain = Instantiate(Remain);
            remain.transform.position = position;
            remain.transform.localScale = scale;
            var material = remain.GetComponent<MeshRenderer>().material;
            material.color = GetColor(position.y);
        }
    }
}
