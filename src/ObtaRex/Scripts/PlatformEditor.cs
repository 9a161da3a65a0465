/*
 * Platform subclass whose Awake only disables this component; it assigns no Current.
 */
namespace ObtaRex.Scripts
{
    using UnityEngine;

    public class PlatformEditor : Platform
    {
        public void Awake()
        {
            this.enabled = false;
        }
    }
}
