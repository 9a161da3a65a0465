/*
 * Shows the panels whose IsActive is true: each frame, every panel in Panels is enabled or
 * disabled to match, and other scripts switch screens by assigning IPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GooglePlayGames;

namespace ObtaRex.Scripts
{
    public class UI : MonoBehaviour
    {
        public static UI Current { get; private set; }

        // -- Attributes
        [Header("Attributes")]
        public Panel IPanel = Panel.Main;

        // -- References
        [Header("References")]
        public List<UIPanel> Panels;

        public enum Panel
        {
            Null,
            Main,
            Game,
            GameOver
        }

        public UI()
        {
            Current = this;
        }

        public void Update()
        {
            foreach (var p in Panels)
            {
                p.gameObject.SetActive(p.IsActive);
            }
        }
    }
}
