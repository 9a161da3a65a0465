/*
 * Platform subclass whose Awake just disables this component and assigns no Current.
 */
namespace ObtaRex.Scripts
{
    using UnityEngine;

    public class PlatformIOS : Platform
    {
        public void Awake()
        {
            this.enabled = false;
        }
    }
}
