// Stand-in for the Unity engine's attributes, UnityEvent (UnityEngine.Events), Analytics (UnityEngine.Analytics)
// and the standard image effects (UnityStandardAssets.ImageEffects).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null)
        {
            // This stub only writes the event to the console and always returns Ok, while Unity's
            // Analytics sends the event to its service and can return other results.
            Console.WriteLine($"Analytics: {name}" + (data == null ? "" : " " + string.Join(", ", data.Select(kv => $"{kv.Key}={kv.Value}"))));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour { public int iterations = 3; public float blurSpread = 0.6f; }
    public class Bloom : UnityEngine.MonoBehaviour { }
}
