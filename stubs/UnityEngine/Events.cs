// Stand-in for Unity's UnityEvent and UnityAction: runtime listeners plus the inspector's persistent calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
            public bool hasArgument;
        }

        readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>Not Unity API: what the inspector wires, calling method on target with no argument or the event's own.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, method = methodName });

        /// <summary>Not Unity API: an inspector call with a fixed argument.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument) =>
            persistentCalls.Add(new PersistentCall { target = target, method = methodName, argument = argument, hasArgument = true });

        protected void AddDelegate(Delegate d) => listeners.Add(d);

        /// <summary>Removes the same method on the same target.</summary>
        protected void RemoveDelegate(Delegate d)
        {
            int i = listeners.FindIndex(l => l.Equals(d));
            if (i >= 0)
            {
                listeners.RemoveAt(i);
            }
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target)
                {
                    InvokePersistent(call, args);
                }
            }
            foreach (Delegate d in listeners.ToArray())
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static void InvokePersistent(PersistentCall call, object[] args)
        {
            MethodInfo[] methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == call.method).ToArray();
            object[] use = call.hasArgument ? new[] { call.argument } : args;
            // The overload is picked at each invoke from the runtime types of the arguments,
            // falling back to a parameterless one; Unity binds a persistent call to one signature
            // and argument mode when it is wired.
            MethodInfo chosen = methods.FirstOrDefault(m => Fits(m, use)) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (chosen == null)
            {
                Debug.LogError("Missing method " + call.method + " on " + call.target.name);
                return;
            }
            object[] passed = chosen.GetParameters().Length == 0 ? null : use;
            try
            {
                chosen.Invoke(call.target, passed);
            }
            catch (TargetInvocationException e)
            {
                Engine.LogException(e.InnerException);
            }
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != args.Length || ps.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>A copy for Instantiate: persistent calls only, their targets moved into the copy.</summary>
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in persistentCalls)
            {
                copy.persistentCalls.Add(new PersistentCall
                {
                    target = call.target != null && map.TryGetValue(call.target, out Object t) ? t : call.target,
                    method = call.method,
                    argument = call.argument,
                    hasArgument = call.hasArgument
                });
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}
