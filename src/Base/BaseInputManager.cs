/*
 * Keeps a list of input listeners and tracks the highest input group among those able to receive
 * input. Once inputListenerChanged is set, the next Update removes listeners flagged toRemove,
 * recomputes topGroup and clears the flag, so later frames skip the scan.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public abstract class BaseInputManager<T> : BaseSingleton<T>
        where T : BaseInputManager<T>
    {
        /// <summary>
        /// Static per closed generic type, so every manager instance of one T shares it; set it
        /// after any listener change to request one rescan.
        /// </summary>
        public static bool inputListenerChanged = false;
        public int topGroup = 0;
        [HideInInspector] public bool uiClicked;

        protected List<BaseInputListener> inputList = new List<BaseInputListener>();

        protected BaseInputManager()
        {
        }

        public virtual void AddInputListener(BaseInputListener l)
        {
            inputList.Add(l);
        }

        protected virtual void Update()
        {
            if (inputListenerChanged)
            {
                topGroup = 0;
                for (var i = 0; i < inputList.Count; i++)
                {
                    var l = inputList[i];
                    if (l.toRemove)
                    {
                        inputList.Remove(l);
                        // Remove shifts the later listeners down by one, so stepping back keeps
                        // the next listener from being skipped.
                        i--;
                    }
                    else
                    {
                        if (!l.CanReceiveInput()) continue;
                        if (l.inputGroup > topGroup)
                            topGroup = l.inputGroup;
                    }
                }

                inputListenerChanged = false;
            }
        }
    }
}
