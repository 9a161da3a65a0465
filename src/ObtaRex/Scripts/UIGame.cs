/*
 * Drives the in-game panel. Enabling it starts a level and disabling it stops one. Each frame it
 * shows the score and runs the chrono and power meters on Stack.Current. When Chrono is full it
 * eases time into slow motion, drains Chrono in real time and restores normal speed once Chrono is
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections.Generic;

namespace ObtaRex.Scripts
{
    public class UIGame : UIPanel
    {
        public static UIGame Current { get; private set; }

        // -- References
        [Header("References")]

        public Text Score;

        public Image ChronoParent;

        public Image ChronoValue;

        public Image PowerParent;

        public Image PowerValue;

        public Transform CoinParent;

        public GameObject CoinPrefab;

        public GameObject CoinDestiny;
        
        public AudioSource AudioChronoStart;

        public AudioSource AudioChronoEnd;

        public UIGame()
        {
            Current = this;
        }

        public void OnEnable()
        {
            Stack.Current.StartLevel();
        }

        public void OnDisable()
        {
            Stack.Current.StopLevel();
        }

        public void Update()
        {
            Score.text = Stack.Current.Score.ToString();

            // Chrono manager
            {
                if (Stack.Current.IsChronoActive)
                {
                    // Multiplying by 0.9 per frame eases into slow motion, which then holds at
                    // half speed.
                    Time.timeScale *= .9f;
                    if (Time.timeScale < .5f)
                    {
                        Time.timeScale = .5f;
                    }

                    // Time.deltaTime is scaled, so dividing by timeScale drains Chrono in real
                    // seconds; a full ChronoMax of 20 lasts about 20 seconds whatever the slow
                    // motion.
                    var newChrono = Stack.Current.Chrono - Time.deltaTime / Time.timeScale;
                    if (newChrono <= 0)
                    {
                        Time.timeScale = 1f;
                        Stack.Current.IsChronoActive = false;
                        AudioChronoEnd.Play();
                        newChrono = 0;
                    }

                    Stack.Current.Chrono = newChrono;
                }
                else
                {
                    // Exact equality works because SetNextTile clamps Chrono to ChronoMax itself.
                    if (Stack.Current.Chrono == Stack.Current.ChronoMax)
                    {
                        Stack.Current.IsChronoActive = true;
                        AudioChronoStart.Play();
                    }
                }

                var width = ChronoParent.rectTransform.rect.width;
                // Pulls the bar's right edge left by the empty fraction: Chrono 5 of 20 on a
                // parent 200 wide gives -150.
                ChronoValue.rectTransform.offsetMax = new Vector2(Stack.Current.Chrono / Stack.Current.ChronoMax * width - width, 0);
            }

            // Power manager
            {
                // Power decays by 0.02 per scaled second, so a full meter empties in 50 seconds.
                var power = Stack.Current.Power - .02f * Time.deltaTime;
                if (power < 0)
                {
                    power = 0;
                }

                Stack.Current.Power = power;

                var width = PowerParent.rectTransform.rect.width;
                PowerValue.rectTransform.offsetMax = new Vector2(Stack.Current.Power * width - width, 0);
            }
        }

        public void Home()
        {
            UI.Current.IPanel = UI.Panel.Main;
        }

        public void Restart()
        {
            Stack.Current.StartLevel();
        }

        public void GoToGameOver()
        {
            UI.Current.IPanel = UI.Panel.GameOver;
        }

        public void SetNextTile()
        {
            // UI-button path to placement, ignored once the level has stopped.
            if (Stack.Current.IsRunning)
            {
                Stack.Current.SetNextTile();
            }
        }

        public void SendCoin(GameObject origin)
        {
            Coin.Create(CoinParent, CoinPrefab, origin, CoinDestiny);
        }
    }
}
