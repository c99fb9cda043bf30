// Stand-in for Unity's API: how Unity calls its messages (Awake, Start, Update, ...) by name on scripts, whatever their
// access, walking base types; found by reflection and cached per type. Also the type lookup by name of the object lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> s_NoArg = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> s_ByName = new Dictionary<(Type, string), List<MethodInfo>>();

        /// <summary>The method of that name without parameters, most derived first; null if none.</summary>
        internal static MethodInfo FindNoArg(Type type, string name)
        {
            if (s_NoArg.TryGetValue((type, name), out var m)) return m;
            m = null;
            foreach (var candidate in AllNamed(type, name))
                if (candidate.GetParameters().Length == 0) { m = candidate; break; }
            s_NoArg[(type, name)] = m;
            return m;
        }

        static List<MethodInfo> AllNamed(Type type, string name)
        {
            if (s_ByName.TryGetValue((type, name), out var list)) return list;
            list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            s_ByName[(type, name)] = list;
            return list;
        }

        /// <summary>For SendMessage and StartCoroutine(name, value): a one-parameter method taking the value, else a parameterless one.</summary>
        internal static MethodInfo Find(Type type, string name, object value)
        {
            MethodInfo noArg = null, oneArg = null;
            foreach (var m in AllNamed(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { if (noArg == null) noArg = m; }
                else if (oneArg == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null
                                                            : ps[0].ParameterType.IsInstanceOfType(value)))
                    oneArg = m;
            }
            return value != null ? oneArg ?? noArg : noArg ?? oneArg;
        }

        /// <summary>Calls the parameterless message if the object has it. Exceptions are logged, as in Unity.</summary>
        internal static bool Call(Object target, string name)
        {
            var m = FindNoArg(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, null);
            return true;
        }

        /// <summary>Invokes; an IEnumerator result of a MonoBehaviour's message runs as a coroutine (Start, for one).</summary>
        internal static void Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && !Object.IsNull(mb))
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>SendMessage to every component of an active object; true if one had the method.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c is Transform) continue;
                var m = Find(c.GetType(), name, value);
                if (m == null) continue;
                received = true;
                Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return received;
        }
    }

    /// <summary>Finds a type by simple or full name among the loaded assemblies (the game's first).</summary>
    internal static class TypeResolver
    {
        static readonly Dictionary<(string, Type), Type> s_Cache = new Dictionary<(string, Type), Type>();
        static bool s_TriedGame;

        internal static Type Resolve(string name, Type baseType)
        {
            if (s_Cache.TryGetValue((name, baseType), out var found)) return found;
            if (!s_TriedGame)
            {
                s_TriedGame = true;
                try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
            }
            var assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            // The game's assembly first, then the stand-ins, then the rest.
            assemblies.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
            Type byFull = null, bySimple = null;
            foreach (var asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch (Exception) { continue; }
                foreach (var t in types)
                {
                    if (t == null || !baseType.IsAssignableFrom(t) || t.IsGenericTypeDefinition) continue;
                    if (byFull == null && t.FullName == name) byFull = t;
                    if (bySimple == null && t.Name == name) bySimple = t;
                }
                if (byFull != null) break;
            }
            found = byFull ?? bySimple;
            s_Cache[(name, baseType)] = found;
            return found;
        }

        static int Rank(Assembly a)
        {
            var n = a.GetName().Name;
            return n == "Assembly-CSharp" ? 0 : a == typeof(Object).Assembly ? 1 : 2;
        }
    }
}
