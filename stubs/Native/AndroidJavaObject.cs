// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass: every Java call goes to the phone (Phone).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Phone.Call(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Phone.Call(methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Phone.Call(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Phone.Call(methodName, args));
        }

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
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
