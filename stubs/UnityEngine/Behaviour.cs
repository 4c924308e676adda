// Stand-in for the Unity engine: Behaviour (enabled) and MonoBehaviour (coroutines, print).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true, awoken, started, onEnabled;

        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; Host.EnabledChanged(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length == 0 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                        return Host.StartRoutine(this, (IEnumerator)m.Invoke(this, null), methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(string methodName) { Host.StopRoutines(this, c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Host.StopRoutines(this, c => c.routine == routine); }
        public void StopAllCoroutines() { Host.StopRoutines(this, c => true); }

        public static void print(object message) { Debug.Log(message); }
    }
}
