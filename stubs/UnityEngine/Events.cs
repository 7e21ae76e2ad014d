// Stands in for the engine's event types (UnityEngine.Events): callbacks that UI components invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A list of listeners without arguments. Listeners added in code are not copied by Instantiate.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> calls;

        private List<UnityAction> Calls => calls ??= new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        /// <summary>
        /// Calls a snapshot of the listeners, so a listener may add or remove listeners.
        /// </summary>
        public void Invoke()
        {
            foreach (var call in Calls.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>
    /// A list of listeners taking one argument; derive a concrete class from it, as the engine requires.
    /// </summary>
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        private List<UnityAction<T0>> calls;

        private List<UnityAction<T0>> Calls => calls ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
