// Stand-in for Unity's UnityEvent family: runtime listeners only (no persistent, inspector-made calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddCall(Delegate call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        // Listeners run in the order added; one that throws is logged and the rest still run.
        protected void InvokeAll<TAction>(Action<TAction> call) where TAction : Delegate
        {
            foreach (var listener in listeners.ToArray())
            {
                try
                {
                    call((TAction)listener);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll<UnityAction>(l => l());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0) => InvokeAll<UnityAction<T0>>(l => l(arg0));
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll<UnityAction<T0, T1>>(l => l(arg0, arg1));
    }
}
