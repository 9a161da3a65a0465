/*
 * Tracks pending loads by ID; the panel is shown while any ID is pending and no level runs. Load
 * wraps a callback in one call, while LoadBegin and LoadEnd split one load across two calls.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObtaRex.Scripts
{
    public class UILoading : UIPanel
    {
        public static UILoading Current { get; private set; }

        // -- Properties
        [Header("Properties")]
        public int ID;
        public List<int> List;

        public override bool IsActive
        {
            get
            {
                return List.Count > 0 && Stack.Current.IsRunning == false;
            }
        }

        public UILoading()
        {
            Current = this;
            List = new List<int>();
        }

        public void Load(System.Action callback)
        {
            int loadingID = ++ID;
            List.Add(loadingID);

            // Exceptions from the callback are written to the overlay's debug text instead of
            // being rethrown, so the ID is still removed after a failing callback.
            try
            {
                if (callback != null)
                    callback();
            }
            catch (System.Exception exc)
            {
                UIOverlay.DebugAdd(exc.StackTrace);
            }

            List.Remove(loadingID);
        }

        /// <summary>
        /// Returns a new ID that keeps the panel visible until LoadEnd is called with it.
        /// </summary>
        public int LoadBegin()
        {
            int loadingID = ++ID;
            List.Add(loadingID);
            return loadingID;
        }

        public void LoadEnd(int loadingID, System.Action callback)
        {
            try
            {
                if (callback != null)
                    callback();
            }
            catch (System.Exception exc)
            {
                UIOverlay.DebugAdd(exc.StackTrace);
            }

            List.Remove(loadingID);
        }
    }
}
