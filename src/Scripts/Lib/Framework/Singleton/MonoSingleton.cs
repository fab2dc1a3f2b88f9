using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// MonoBehaviour单例，挂在以类名命名的新GameObject上
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>, ISingleton
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }
    }
}
