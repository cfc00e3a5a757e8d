// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): working replacement; Invoke calls the
// listeners added at runtime in the order they were added. Also the UnityEngine.Sprites namespace (placeholder only).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();
        public void RemoveAllListeners() { listeners.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.Sprites
{
    // Placeholder: src imports this namespace (BelviriaUIPolygon) but calls nothing in it.
    public static class DataUtility { }
}
