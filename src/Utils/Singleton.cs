using UnityEngine;

namespace Utils
{
    /// <summary>
    /// One instance per type, made on first use as a component of a new GameObject named after the
    /// type, so it gets Awake, Update and Invoke from the engine.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        public static T Instance
        {
            get { return getInstance(); }
        }

        public static T getInstance()
        {
            if (s_Instance == null)
            {
                // Created inactive so that Awake, run on activation, already finds the instance.
                GameObject host = new GameObject(typeof(T).Name);
                host.SetActive(false);
                s_Instance = host.AddComponent<T>();
                host.SetActive(true);
            }
            return s_Instance;
        }
    }
}
