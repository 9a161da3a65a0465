/*
 * Base panel that counts as active when its IPanel matches the panel selected in UI.Current;
 * subclasses override IsActive.
 */
using UnityEngine;

namespace ObtaRex.Scripts
{
    public class UIPanel : MonoBehaviour
    {
        // -- Properties
        [Header("Panel")]
        public UI.Panel IPanel;

        public virtual bool IsActive
        {
            get
            {
                return UI.Current.IPanel == IPanel;
            }
        }
    }
}
