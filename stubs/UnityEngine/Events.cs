// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): working replacement; Invoke calls the
// listeners added at runtime in the order they were added. Also the UnityEngine.Sprites namespace (placeholder only).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener that the scene's file wires (the inspector's): a target, the name of its method and the
    /// argument it is called with, if it takes one.</summary>
    [System.Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public void RemoveAllListeners() { listeners.Clear(); }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }
        /// <summary>Stand-in only: the argument a wired listener is called with, or null where its method takes none.</summary>
        public object GetPersistentArgument(int index) { return persistentCalls[index].argument; }

        /// <summary>Stand-in only: the host's scene table wires a listener as the scene's file would.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                if (call.target != null)
                    System.Linq.Enumerable.First(call.target.GetType().GetMethods(), m => m.Name == call.methodName && m.GetParameters().Length == (call.argument == null ? 0 : 1))
                        .Invoke(call.target, call.argument == null ? null : new[] { call.argument });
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
