namespace UnityFramework
{
    /// <summary>
    /// 普通类单例
    /// </summary>
    public abstract class Singleton<T> where T : Singleton<T>, ISingleton, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }
    }
}
