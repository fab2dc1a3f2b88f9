namespace UnityFramework
{
    /// <summary>
    /// 常驻对象：跨步骤的协程与每帧、前后台、销毁事件
    /// </summary>
    public class CoroutineManager : MonoSingleton<CoroutineManager>, ISingleton
    {
        public Callback onUpdate;
        public Callback<bool> onApplicationPause;
        public Callback<bool> onApplicationFocus;
        public Callback onDestroy;

        public void OnSingletonInit()
        {
        }

        void Update()
        {
            if (onUpdate != null)
            {
                onUpdate();
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (onApplicationPause != null)
            {
                onApplicationPause(pause);
            }
        }

        void OnApplicationFocus(bool focus)
        {
            if (onApplicationFocus != null)
            {
                onApplicationFocus(focus);
            }
        }

        void OnDestroy()
        {
            if (onDestroy != null)
            {
                onDestroy();
            }
        }
    }
}
