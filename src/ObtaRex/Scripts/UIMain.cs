/*
 * Handles main-menu buttons: Play switches to the game panel, the leaderboard and achievements
 * open after authentication, and the remaining buttons switch orientation or quit.
 */
using UnityEngine;

namespace ObtaRex.Scripts
{
    public class UIMain : UIPanel
    {
        public void Play()
        {
            UI.Current.IPanel = UI.Panel.Game;
        }

        public void ShowLeaderboard()
        {
            Platform.Current.Authenticate(Platform.Current.ShowLeaderboard);
        }

        public void ShowAchievements()
        {
            Platform.Current.Authenticate(Platform.Current.ShowAchievements);
        }

        public void ToggleOrientation()
        {
            // Any orientation other than LandscapeLeft switches to LandscapeLeft.
            Screen.orientation = Screen.orientation == ScreenOrientation.LandscapeLeft ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
        }

        public void Quit()
        {
            Platform.Current.Quit();
        }
    }
}
