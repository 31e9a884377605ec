using UnityEngine;

namespace CALNORIX
{
    /// <summary>
    /// One instance of a MonoBehaviour type, made on first use on a GameObject of its own.
    /// </summary>
    public class MonoSingleton<T> where T : MonoBehaviour
    {
        private static T s_Instance;

        public static T Singleton()
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return s_Instance;
        }
    }
}
