/*
 * Platform subclass; its Awake disables this component and sets no Current.
 */
namespace ObtaRex.Scripts
{
    using UnityEngine;

    public class PlatformWindows : Platform
    {
        public void Awake()
        {
            this.enabled = false;
        }
    }
}
