namespace UnityFramework
{
    /// <summary>
    /// 数据代理基类：创建时初始化并注册监听
    /// </summary>
    public abstract class ProxyBase
    {
        public EPROXYTYPE ProxyType { get; private set; }

        protected ProxyBase(EPROXYTYPE proxyType)
        {
            ProxyType = proxyType;
            Init();
            AddListener();
        }

        protected virtual void Init()
        {
        }

        protected virtual void End()
        {
            ReleaseListener();
        }

        protected virtual void AddListener()
        {
        }

        protected virtual void ReleaseListener()
        {
        }
    }
}
