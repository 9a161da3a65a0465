// Stand-in for the Unity engine's runtime services that the scripts use (Time, Input, Screen,
// Application, the Header attribute). There is no device here: the host (Engine) steps the time and
// presses the buttons, the orientation keeps what is set, and Quit raises Application.quitting.
namespace UnityEngine
{
    using System;

    public static class Time
    {
        /// <summary>
        /// The frame's length times timeScale, fixed when the frame begins.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        /// <summary>
        /// True in the frame after the host pressed the button.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => Engine.Down.Contains(buttonName);
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Application
    {
        /// <summary>
        /// Raised when the running game ends.
        /// </summary>
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    /// <summary>
    /// Groups the fields below it under a heading in Unity's inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
