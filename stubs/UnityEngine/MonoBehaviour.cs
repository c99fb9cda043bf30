// Stand-in for Unity's API: UnityEngine.MonoBehaviour (coroutines, Invoke) and UnityEngine.ScriptableObject.
using System;
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine now up to its first yield; the engine resumes it each frame (see Scheduler.cs).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Scheduler.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine);

        /// <summary>Calls the method by name after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f)
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            Scheduler.AddInvoke(this, methodName, time, repeatRate);
        }
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
    }

    /// <summary>A data object outside any scene. CreateInstance calls Awake and OnEnable as Unity does.</summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
