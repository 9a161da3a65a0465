// Stand-in for Unity's UI and audio mixer types that the scripts use (UnityEngine.UI.Text and Image,
// UnityEngine.Audio.AudioMixerSnapshot). Nothing is drawn or mixed here: a snapshot's transition is
// written out.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public RectTransform rectTransform => (RectTransform)this.transform;
    }
}

namespace UnityEngine.Audio
{
    using System;

    public class AudioMixerSnapshot : UnityEngine.Object
    {
        public void TransitionTo(float timeToReach)
        {
            Console.WriteLine("mixer: " + this.name);
        }
    }
}
