using System.IO;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 与手机原生层的调用；原生层通过 UnitySendMessage("DeviceEventHandle", 方法, 参数) 回调
    /// </summary>
    public class DeviceEventHandle : MonoSingleton<DeviceEventHandle>, ISingleton
    {
        private const ushort MsgWebViewClosed = 3;

        private AndroidJavaObject _activity;

        public void OnSingletonInit()
        {
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public void CallFunction(string functionName, params object[] args)
        {
            _activity.Call(functionName, args);
        }

        public T CallFunction<T>(string functionName, params object[] args)
        {
            return _activity.Call<T>(functionName, args);
        }

        /// <summary>
        /// 头像设置结果：成功时为头像文件路径
        /// </summary>
        public void OnAvaterCallBack(string result)
        {
            if (File.Exists(result))
            {
                result = ENUM_AVATAR_RESULT.eResult_Success.ToString();
            }
            BroadcastManager.Broadcast<string>((ushort)EUIEVENTID.EUIEVENTID_REFRESH_SETTING_AVATER, result);
        }

        public void OnWebViewClose(string message)
        {
            BroadcastManager.Broadcast(MsgWebViewClosed);
        }

        public void OnGetDeviceUuid(string uuid)
        {
            BroadcastManager.Broadcast<string>((ushort)GameEventDefine.SHARE_GET_DEVICE_UUID_RESULT, uuid);
        }
    }
}
