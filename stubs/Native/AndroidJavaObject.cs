// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass: every Java call goes to the phone (Phone).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args) => Phone.Call(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Convert<T>(Phone.Call(methodName, args));

        // UnityPlayer.currentActivity is the phone's activity; other static fields are not there.
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            return default(T);
        }

        public void Dispose()
        {
        }

        private static T Convert<T>(object value)
        {
            return value == null ? default(T) : value is T t ? t : (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
