// Stand-in for Unity's UnityEngine coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            FixedUpdate,
            Other
        }

        internal MonoBehaviour Owner;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal Wait WaitKind;
        internal int YieldFrame;
        internal float ResumeTime;
        internal Coroutine WaitFor;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!Object.IsAlive(owner) || !owner._gameObject._inScene || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { Owner = owner, MethodName = methodName };
            co.Stack.Push(routine);
            All.Add(co);
            Step(co);
            return co;
        }

        internal static IEnumerator CallByName(MonoBehaviour owner, string methodName, object value)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1)
                    {
                        continue;
                    }
                    object[] args = ps.Length == 0 ? null : new[] { value };
                    return (IEnumerator)SceneGraph.Call(owner, m, args);
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in All)
            {
                if (co.Owner == (object)owner && !co.Done && match(co))
                {
                    co.Done = true;
                }
            }
        }

        internal static void StopOwnedBy(GameObject go)
        {
            foreach (Coroutine co in All)
            {
                if (!co.Done && co.Owner._gameObject == go)
                {
                    co.Done = true;
                }
            }
        }

        // Resumes the coroutines whose wait of the given kind is over.
        internal static void Run(Coroutine.Wait phase)
        {
            foreach (Coroutine co in All.ToArray())
            {
                if (co.Done)
                {
                    continue;
                }
                if (!Object.IsAlive(co.Owner) || !co.Owner._gameObject.activeInHierarchy)
                {
                    co.Done = true;
                    continue;
                }
                if (Ready(co, phase))
                {
                    Step(co);
                }
            }
            All.RemoveAll(c => c.Done);
        }

        private static bool Ready(Coroutine co, Coroutine.Wait phase)
        {
            switch (co.WaitKind)
            {
                case Coroutine.Wait.FixedUpdate:
                    return phase == Coroutine.Wait.FixedUpdate && Time.frameCount > co.YieldFrame;
                case Coroutine.Wait.Seconds:
                    return phase == Coroutine.Wait.NextFrame && Time.frameCount > co.YieldFrame && Time.time >= co.ResumeTime;
                case Coroutine.Wait.Other:
                    return phase == Coroutine.Wait.NextFrame && (co.WaitFor == null || co.WaitFor.Done);
                default:
                    return phase == Coroutine.Wait.NextFrame && Time.frameCount > co.YieldFrame;
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.Done)
            {
                if (co.Stack.Count == 0)
                {
                    co.Done = true;
                    return;
                }
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Done = true;
                    return;
                }
                if (co.Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    continue;
                }
                object y = top.Current;
                co.YieldFrame = Time.frameCount;
                co.WaitFor = null;
                if (y is WaitForSeconds w)
                {
                    co.WaitKind = Coroutine.Wait.Seconds;
                    co.ResumeTime = Time.time + w._seconds;
                }
                else if (y is WaitForFixedUpdate)
                {
                    co.WaitKind = Coroutine.Wait.FixedUpdate;
                }
                else if (y is Coroutine other)
                {
                    co.WaitKind = Coroutine.Wait.Other;
                    co.WaitFor = other;
                }
                else if (y is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                else
                {
                    co.WaitKind = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Timer
        {
            internal MonoBehaviour Owner;
            internal string Name;
            internal float Due;
            internal float Rate;
            internal bool Cancelled;
        }

        private static readonly List<Timer> _timers = new List<Timer>();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            _timers.Add(new Timer { Owner = owner, Name = name, Due = Time.time + time, Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Timer t in _timers)
            {
                if (t.Owner == (object)owner && (name == null || t.Name == name))
                {
                    t.Cancelled = true;
                }
            }
            _timers.RemoveAll(t => t.Cancelled);
        }

        internal static void Run()
        {
            foreach (Timer t in _timers.ToArray())
            {
                if (t.Cancelled)
                {
                    continue;
                }
                if (!Object.IsAlive(t.Owner))
                {
                    t.Cancelled = true;
                    continue;
                }
                if (Time.time < t.Due)
                {
                    continue;
                }
                if (t.Rate > 0f)
                {
                    t.Due += t.Rate;
                }
                else
                {
                    t.Cancelled = true;
                }
                MethodInfo m = SceneGraph.FindMethod(t.Owner.GetType(), t.Name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.Owner.GetType().Name + "." + t.Name + " couldn't be called.");
                    t.Cancelled = true;
                    continue;
                }
                SceneGraph.Call(t.Owner, m, null);
            }
            _timers.RemoveAll(t => t.Cancelled);
        }
    }
}
