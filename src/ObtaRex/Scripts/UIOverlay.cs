/*
 * Runs the overlay that is always visible. Each frame it reflects the music state in its two icons
 * and shows the debug text only in debug mode and when the text has content. It switches music by
 * jumping between two mixer snapshots. Its static debug-text helpers reach the overlay through
 * Current.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace ObtaRex.Scripts
{
    public class UIOverlay : UIPanel
    {
        public static UIOverlay Current { get; private set; }

        // -- Attributes
        [Header("Attributes")]
        public bool DebugMode;
        public AudioState IAudioState;

        // -- References
        [Header("References")]
        public GameObject BGMOn;
        public GameObject BGMOff;
        public GameObject SocialState;
        public AudioMixerSnapshot SnapshotNormal;
        public AudioMixerSnapshot SnapshotWithoutBGM;
        public Text DebugText;

        public enum AudioState
        {
            Normal,
            WithoutBGM
        }

        public UIOverlay()
        {
            Current = this;
        }

        /// <summary>
        /// Always true, so UI.Update never hides the overlay.
        /// </summary>
        public override bool IsActive
        {
            get { return true; }
        }

        public void Start()
        {
            UpdateSocialButton();
        }

        public void Update()
        {
            BGMOn.SetActive(IAudioState == AudioState.Normal);
            BGMOff.SetActive(IAudioState == AudioState.WithoutBGM);
            DebugText.gameObject.SetActive(DebugMode && DebugText.text != string.Empty);
        }

        public static void DebugSet(string data)
        {
            Current.DebugText.text = data;
        }

        /// <summary>
        /// Appends with a blank line between entries; UILoading sends exception stack traces here.
        /// </summary>
        public static void DebugAdd(string data)
        {
            Current.DebugText.text += data + System.Environment.NewLine + System.Environment.NewLine;
        }

        public void ToggleBGM()
        {
            if (IAudioState == AudioState.Normal)
            {
                // A transition time of zero switches snapshots at once.
                SnapshotWithoutBGM.TransitionTo(0f);
                IAudioState = AudioState.WithoutBGM;
            }
            else
            if (IAudioState == AudioState.WithoutBGM)
            {
                SnapshotNormal.TransitionTo(0f);
                IAudioState = AudioState.Normal;
            }
        }

        public void SocialSignIn()
        {
            Platform.Current.Authenticate();
        }

        public void UpdateSocialButton()
        {
            // The sign-in control shows only while the local user is not authenticated.
            SocialState.SetActive(!Social.localUser.authenticated);
        }
    }
}
