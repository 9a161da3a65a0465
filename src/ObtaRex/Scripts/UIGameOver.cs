/*
 * Shows the game-over result. On enable it submits the score and plays a sound. Each frame it
 * rebuilds the text from Stack.Current.Score and from the Platform's saved score, rank and score
 * list. Without a saved rank it asks the player to sign in.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

namespace ObtaRex.Scripts
{
    public class UIGameOver : UIPanel
    {
        // -- References
        [Header("References")]
        public Text Result;

        public AudioSource AudioGameOver;

        public void OnEnable()
        {
            Platform.Current.ReportScore(Stack.Current.Score);
            AudioGameOver.Play();
        }

        public void Update()
        {
            var score = Stack.Current.Score;

            var rank = 0;
            var scoreSaved = Platform.Current.Score;
            var rankSaved = Platform.Current.Rank;

            var text = "SCORE: " + score;
            // A saved rank of int.MaxValue is treated as having no leaderboard data and leads to
            // the sign-in prompt.
            if (rankSaved != int.MaxValue)
            {
                if (Platform.Current.Scores != null)
                {
                    // Assumes Scores is ordered highest first. The rank counts entries above the
                    // score, plus one, so ties share the rank. Example: 50, 40, 30 with score 40
                    // gives rank 2.
                    foreach (IScore userScore in Platform.Current.Scores)
                    {
                        if (score >= userScore.value)
                            break;

                        rank++;
                    }
                }

                text += Environment.NewLine;
                // The prefix increment turns the count of higher scores into a rank starting at 1;
                // with no score list the rank shows as 1.
                text += "(Rank: " + ++rank + ")";
                text += Environment.NewLine;
                text += Environment.NewLine;
                // A score equal to the saved best is shown as new instead of repeating the best.
                if (score == scoreSaved)
                {
                    text += "!! NEW !!";
                }
                else
                {
                    text += "BEST SCORE: " + scoreSaved;
                    text += Environment.NewLine;
                    text += "(Rank " + rankSaved + ")";
                }
            }
            else
            {
                text += Environment.NewLine;
                text += Environment.NewLine;
                text += "sign in to submit";
                text += Environment.NewLine;
                text += "your score";
            }

            Result.text = text;
        }

        public void Home()
        {
            UI.Current.IPanel = UI.Panel.Main;
        }

        public void ShowLeaderboard()
        {
            // Reports the score again after authentication, before opening the leaderboard.
            Platform.Current.Authenticate(() =>
            {
                Platform.Current.ReportScore(Stack.Current.Score);
                Platform.Current.ShowLeaderboard();
            });
        }

        public void ShowAchievements()
        {
            Platform.Current.Authenticate(Platform.Current.ShowAchievements);
        }

        public void Restart()
        {
            // Switching to the game panel enables UIGame again, and its OnEnable starts a new
            // level.
            UI.Current.IPanel = UI.Panel.Game;
        }
    }
}
