using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// One live component of type T: the one in the scene, or a new object holding it when the
    /// scene has none.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                    if (s_instance == null)
                    {
                        s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return s_instance;
            }
        }
    }
}
