// Stand-in for Unity Analytics (each event prints an [analytics] line) and the Android Java bridge (calls dispatched to registered .NET stand-ins).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public enum StoreType
    {
        Soft,
        Premium
    }

    public static class AnalyticsEvent
    {
        static AnalyticsResult Send(string name, object subject, IDictionary<string, object> data)
        {
            string fields = data == null ? "" : " {" + string.Join(", ", data.Select(p => p.Key + ": " + p.Value)) + "}";
            Console.WriteLine("[analytics] " + name + (subject != null ? " " + subject : "") + fields);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult LevelStart(int levelIndex, IDictionary<string, object> eventData = null) => Send("LevelStart", levelIndex, eventData);
        public static AnalyticsResult LevelComplete(int levelIndex, IDictionary<string, object> eventData = null) => Send("LevelComplete", levelIndex, eventData);
        public static AnalyticsResult LevelFail(int levelIndex, IDictionary<string, object> eventData = null) => Send("LevelFail", levelIndex, eventData);
        public static AnalyticsResult StoreOpened(StoreType storeType, IDictionary<string, object> eventData = null) => Send("StoreOpened", storeType, eventData);
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null) => Send("Custom", customEventName, eventData);
        public static AnalyticsResult TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null) => Send("TutorialStart", tutorialId, eventData);
        public static AnalyticsResult TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null) => Send("TutorialComplete", tutorialId, eventData);

        /// <summary>
        /// The network argument is ignored by all three ad events here, though Unity's events
        /// record it; only rewarded and placementId reach the printed subject.
        /// </summary>
        public static AnalyticsResult AdOffer(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null) =>
            Send("AdOffer", "rewarded=" + rewarded + " placement=" + placementId, eventData);

        public static AnalyticsResult AdStart(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null) =>
            Send("AdStart", "rewarded=" + rewarded + " placement=" + placementId, eventData);

        public static AnalyticsResult AdComplete(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null) =>
            Send("AdComplete", "rewarded=" + rewarded + " placement=" + placementId, eventData);
    }
}

namespace UnityEngine
{
    /// <summary>A Java object, here a .NET object standing for it; calls go to its public methods by name.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public object Target { get; protected set; }

        protected AndroidJavaObject()
        {
        }

        /// <summary>Not Unity API: wraps a .NET object that stands for a Java object.</summary>
        public static AndroidJavaObject Wrap(object target) => target == null ? null : new AndroidJavaObject { Target = target };

        public void Call(string methodName, params object[] args) => Invoke(Target?.GetType(), Target, methodName, args);

        public T Call<T>(string methodName, params object[] args) => Convert<T>(Invoke(Target?.GetType(), Target, methodName, args));

        protected static object Invoke(Type type, object target, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            // Overloads are picked here by name and argument count only, and the first match wins;
            // Unity instead matches the Java signature it builds from the argument types.
            MethodInfo m = type?.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                // Unity throws an AndroidJavaException here; this stub throws a plain Exception
                // whose message only begins with that name, so a catch of AndroidJavaException
                // will not see it.
                throw new Exception("AndroidJavaException: java.lang.NoSuchMethodError: " + methodName);
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] passed = args.Select((a, i) => a is AndroidJavaObject j && ps[i].ParameterType != typeof(AndroidJavaObject) ? j.Target : a).ToArray();
            return m.Invoke(target, passed);
        }

        protected static T Convert<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && !(result is AndroidJavaObject))
            {
                return (T)(object)Wrap(result);
            }
            return result is T t ? t : (T)System.Convert.ChangeType(result, typeof(T));
        }

        /// <summary>
        /// This does nothing here; Unity's Dispose releases the underlying Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>A Java class, here a .NET type registered under the Java name; its statics stand for the class's.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Type> registered = new Dictionary<string, Type>();
        readonly Type type;

        /// <summary>Not Unity API: the .NET type that stands for a Java class.</summary>
        public static void Register(string javaClassName, Type type) => registered[javaClassName] = type;

        public AndroidJavaClass(string className)
        {
            if (!registered.TryGetValue(className, out type))
            {
                throw new Exception("AndroidJavaException: java.lang.ClassNotFoundException: " + className);
            }
        }

        public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(type, null, methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            object value = type.GetField(fieldName, flags)?.GetValue(null) ?? type.GetProperty(fieldName, flags)?.GetValue(null);
            return Convert<T>(value);
        }
    }
}
