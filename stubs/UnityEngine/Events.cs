// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): working replacement; Invoke calls the
// listeners added at runtime in the order they were added. Also the UnityEngine.Sprites namespace (placeholder only).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener that the scene's file wires (the inspector's): a target and the name of its method.</summary>
    [System.Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public void RemoveAllListeners() { listeners.Clear(); }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }

        /// <summary>Stand-in only: the host's scene table wires a listener as the scene's file would.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                if (call.target != null) call.target.GetType().GetMethod(call.methodName, System.Type.EmptyTypes).Invoke(call.target, null);
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in listeners.ToArray()) a(); }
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
