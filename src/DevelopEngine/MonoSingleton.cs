using UnityEngine;

namespace DevelopEngine
{
    /// <summary>
    /// One component of type T per game. Instance returns the one in the scene, or puts a new one
    /// on a GameObject named after T when none exists yet.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
