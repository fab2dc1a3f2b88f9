using Umeng;

namespace UnityFramework
{
    /// <summary>
    /// 友盟统计事件上报
    /// </summary>
    public class UmengHandle : Singleton<UmengHandle>, ISingleton
    {
        public void OnSingletonInit()
        {
        }

        public void Event(UmengEvent umengEvent, string label = null)
        {
            if (string.IsNullOrEmpty(label))
            {
                GA.Event(umengEvent.ToString());
            }
            else
            {
                GA.Event(umengEvent.ToString(), label);
            }
        }
    }
}
