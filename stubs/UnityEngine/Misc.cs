// Stand-in for the Unity engine's attributes, UnityEvent (UnityEngine.Events), Analytics (UnityEngine.Analytics),
// the standard image effects (UnityStandardAssets.ImageEffects) and the unused UnityEngine.UI namespace.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute(int lines = 3) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t0, Type t1 = null, Type t2 = null) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null)
        {
            Console.WriteLine($"Analytics: {name}" + (data == null ? "" : " " + string.Join(", ", data.Select(kv => $"{kv.Key}={kv.Value}"))));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.UI { }

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour { public int iterations = 3; public float blurSpread = 0.6f; }
    public class Bloom : UnityEngine.MonoBehaviour { public float bloomIntensity = 0.5f; public float bloomThreshold = 0.5f; }
}
