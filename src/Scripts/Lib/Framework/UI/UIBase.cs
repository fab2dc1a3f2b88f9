using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 界面基类，生命周期由UIManager调用
    /// </summary>
    public class UIBase : MonoBehaviour, IUILifeCycle, IUISystemEvent
    {
        /// <summary>
        /// 界面当前是否可操作（显示且未被遮挡暂停）
        /// </summary>
        protected bool _handelAble;

        internal EUITYPE UIType { get; set; }
        internal bool IsVisible { get; set; }
        internal bool IsPaused { get; set; }

        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnVisible()
        {
            _handelAble = true;
        }

        public virtual void OnStop()
        {
            _handelAble = false;
        }

        public virtual void OnResume()
        {
            _handelAble = true;
        }

        public virtual void OnPause()
        {
            _handelAble = false;
        }

        public virtual void OnBackPressed()
        {
        }
    }
}
