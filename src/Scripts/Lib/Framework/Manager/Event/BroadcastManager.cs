using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 消息广播，按ushort编号注册与发送，可带0到3个参数
    /// </summary>
    public static class BroadcastManager
    {
        private static readonly Dictionary<ushort, Delegate> _listeners = new Dictionary<ushort, Delegate>();

        public static void AddListener(ushort id, Callback handler) { Add(id, handler); }
        public static void AddListener<T>(ushort id, Callback<T> handler) { Add(id, handler); }
        public static void AddListener<T, U>(ushort id, Callback<T, U> handler) { Add(id, handler); }
        public static void AddListener<T, U, W>(ushort id, Callback<T, U, W> handler) { Add(id, handler); }

        public static void RemoveListener(ushort id, Callback handler) { Remove(id, handler); }
        public static void RemoveListener<T>(ushort id, Callback<T> handler) { Remove(id, handler); }
        public static void RemoveListener<T, U>(ushort id, Callback<T, U> handler) { Remove(id, handler); }
        public static void RemoveListener<T, U, W>(ushort id, Callback<T, U, W> handler) { Remove(id, handler); }

        public static void Broadcast(ushort id)
        {
            foreach (Delegate d in Handlers(id))
            {
                Callback cb = d as Callback;
                if (cb != null)
                {
                    cb();
                }
                else
                {
                    Invoke(id, d);
                }
            }
        }

        public static void Broadcast<T>(ushort id, T arg1)
        {
            foreach (Delegate d in Handlers(id))
            {
                Callback<T> cb = d as Callback<T>;
                if (cb != null)
                {
                    cb(arg1);
                }
                else
                {
                    Invoke(id, d, arg1);
                }
            }
        }

        public static void Broadcast<T, U>(ushort id, T arg1, U arg2)
        {
            foreach (Delegate d in Handlers(id))
            {
                Callback<T, U> cb = d as Callback<T, U>;
                if (cb != null)
                {
                    cb(arg1, arg2);
                }
                else
                {
                    Invoke(id, d, arg1, arg2);
                }
            }
        }

        public static void Broadcast<T, U, W>(ushort id, T arg1, U arg2, W arg3)
        {
            foreach (Delegate d in Handlers(id))
            {
                Callback<T, U, W> cb = d as Callback<T, U, W>;
                if (cb != null)
                {
                    cb(arg1, arg2, arg3);
                }
                else
                {
                    Invoke(id, d, arg1, arg2, arg3);
                }
            }
        }

        private static void Add(ushort id, Delegate handler)
        {
            if (handler == null)
            {
                return;
            }
            Delegate old;
            _listeners.TryGetValue(id, out old);
            _listeners[id] = Delegate.Combine(old, handler);
        }

        private static void Remove(ushort id, Delegate handler)
        {
            Delegate old;
            if (handler == null || !_listeners.TryGetValue(id, out old))
            {
                return;
            }
            Delegate rest = Delegate.Remove(old, handler);
            if (rest == null)
            {
                _listeners.Remove(id);
            }
            else
            {
                _listeners[id] = rest;
            }
        }

        private static Delegate[] Handlers(ushort id)
        {
            Delegate d;
            if (_listeners.TryGetValue(id, out d) && d != null)
            {
                return d.GetInvocationList();
            }
            return new Delegate[0];
        }

        // 监听者的参数类型与广播不同（如枚举与其底层类型）时按参数转换调用
        private static void Invoke(ushort id, Delegate d, params object[] args)
        {
            var pars = d.Method.GetParameters();
            if (pars.Length != args.Length)
            {
                Debug.LogError("Broadcast " + id + ": listener " + d.Method.Name + " takes " + pars.Length + " arguments, got " + args.Length);
                return;
            }
            for (int i = 0; i < args.Length; i++)
            {
                Type t = pars[i].ParameterType;
                if (args[i] != null && !t.IsInstanceOfType(args[i]))
                {
                    args[i] = t.IsEnum ? Enum.ToObject(t, args[i]) : Convert.ChangeType(args[i], t);
                }
            }
            try
            {
                d.DynamicInvoke(args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
