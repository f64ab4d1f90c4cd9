// Plain stand-in for Unity's ScriptableObject, Handheld and Application, written for this project.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        // As Unity, the new asset gets Awake and then OnEnable (found by name, any access level).
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Call(so, "Awake");
            Call(so, "OnEnable");
            return so;
        }

        static void Call(object target, string method)
        {
            for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(target, null);
                    return;
                }
            }
        }
    }

    // Handheld and Application zero their records on Engine.Reset (a fresh launch).
    public static class Handheld
    {
        static Handheld() { Engine.OnReset += () => vibrateCount = 0; }
        public static int vibrateCount; // host-facing: how many times Vibrate was called
        public static void Vibrate() => vibrateCount++;
    }

    public static class Application
    {
        static Application() { Engine.OnReset += () => lastURL = null; }
        public static string lastURL; // host-facing: the last address opened
        public static void OpenURL(string url)
        {
            lastURL = url;
            Console.WriteLine("OpenURL " + url);
        }
    }
}
