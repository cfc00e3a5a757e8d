// Stands in for SA.Common.Pattern.Singleton<T> (Stan's Assets Android Native). Working replacement: the first
// use of Instance creates a GameObject named after T that carries T and survives scene loads.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get {
                if (instance == null) {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
