using UnityEngine;

namespace SolrotixUtils
{
    /// <summary>
    /// A component singleton: Instance is the T already in the scene, else a new GameObject named
    /// after T holding a T, kept across scene loads. The reference is looked up again once the
    /// cached one has been destroyed (for example by a scene load).
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Object.FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        _instance = go.AddComponent<T>();
                        Object.DontDestroyOnLoad(go);
                    }
                }
                return _instance;
            }
        }
    }
}
