// Stand-in for Unity's API: the engine core behind GameObject/Component (live objects, Awake/OnEnable/OnDisable/OnDestroy,
// parenting, the end-of-frame destroy queue). Internal; the driver (StandIn.Driver) runs it.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace StandIn
{
    internal static class Engine
    {
        /// <summary>Live root objects (any scene, DontDestroyOnLoad too) in creation order.</summary>
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        /// <summary>Components whose OnEnable was called (and not yet OnDisable), in enable order: they get Start/Update.</summary>
        internal static readonly List<Component> Enabled = new List<Component>();
        /// <summary>While above zero, new GameObjects are templates (prefab assets or copies under construction).</summary>
        internal static int BuildingTemplates;

        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();

        // ---- objects ----
        internal static void InitGameObject(GameObject go, bool rect)
        {
            var t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = go;
            go.m_Components.Add(t);
            go.m_Template = BuildingTemplates > 0;
            if (!go.m_Template)
            {
                go.m_Scene = SceneManager.ActiveData;
                Roots.Add(go);
            }
        }

        internal static GameObject RootOf(GameObject go)
        {
            var t = go.transform;
            while (t.m_Parent != null) t = t.m_Parent;
            return t.m_GameObject;
        }

        /// <summary>Active in a live scene and not being destroyed: its components get messages.</summary>
        internal static bool IsRunning(GameObject go)
        {
            if (go.m_Destroyed) return false;
            var t = go.transform;
            while (true)
            {
                var g = t.m_GameObject;
                if (!g.m_ActiveSelf || g.m_Dying) return false;
                if (t.m_Parent == null) return !g.m_Template;
                t = t.m_Parent;
            }
        }

        /// <summary>Every live object, roots in creation order, depth first.</summary>
        internal static IEnumerable<GameObject> AllLive()
        {
            foreach (var root in Roots.ToArray())
                foreach (var go in Subtree(root))
                    yield return go;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            if (go.m_Destroyed) yield break;
            yield return go;
            foreach (var c in go.transform.m_Children.ToArray())
                foreach (var g in Subtree(c.m_GameObject))
                    yield return g;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in AllLive())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (parent == t.m_Parent) return;
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError("Cannot set the parent of '" + t.name + "' to itself or one of its children.");
                return;
            }
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            var oldRoot = RootOf(t.m_GameObject);
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else Roots.Remove(t.m_GameObject);
            t.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(t);
            else
            {
                // A new root keeps the template state and scene of the hierarchy it left.
                t.m_GameObject.m_Template = oldRoot.m_Template;
                t.m_GameObject.m_Scene = oldRoot.m_Scene;
                if (!oldRoot.m_Template) Roots.Add(t.m_GameObject);
            }
            if (worldPositionStays)
            {
                t.position = pos;
                t.rotation = rot;
                var ps = parent != null ? parent.lossyScale : Vector3.one;
                t.localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Refresh(t.m_GameObject);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // ---- components and their messages ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            // A destroyed GameObject gives a NullReferenceException in this stub, where Unity
            // throws a MissingReferenceException.
            if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform)) return UseRectTransform(go);
                return go.transform.GetType() == type ? go.transform : null;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because it disallows multiple components of the same type.");
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            RefreshComponent(c);
            return c;
        }

        /// <summary>Adds a component without any message (templates, copies).</summary>
        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
        }

        /// <summary>Replaces a plain Transform by a RectTransform with the same place in the hierarchy and values.</summary>
        internal static RectTransform UseRectTransform(GameObject go)
        {
            if (go.transform is RectTransform r0) return r0;
            var old = go.transform;
            var rt = new RectTransform
            {
                m_GameObject = go,
                m_Parent = old.m_Parent,
                m_LocalPosition = old.m_LocalPosition,
                m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale,
            };
            rt.m_Children.AddRange(old.m_Children);
            foreach (var c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[0] = rt;
            old.m_Destroyed = true;
            return rt;
        }

        /// <summary>Brings every component of the subtree to its state: Awake, OnEnable, OnDisable as due.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool running = IsRunning(go);
            foreach (var c in go.m_Components.ToArray()) RefreshOne(c, running);
            if (!running)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            foreach (var child in go.transform.m_Children.ToArray()) Refresh(child.m_GameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.m_GameObject == null || c.m_Destroyed) return;
            RefreshOne(c, IsRunning(c.m_GameObject));
        }

        static void RefreshOne(Component c, bool running)
        {
            if (c.m_Destroyed || c.m_GameObject == null) return;
            running = running && !c.m_Dying;
            if (running)
            {
                if (!c.m_Awoken)
                {
                    c.m_Awoken = true;
                    Messages.Call(c, "Awake");
                    if (c.m_Destroyed || c.m_Dying || !IsRunning(c.m_GameObject)) return;
                }
                bool want = !(c is Behaviour b) || b.m_Enabled;
                if (want && !c.m_OnEnabled)
                {
                    c.m_OnEnabled = true;
                    Enabled.Add(c);
                    Messages.Call(c, "OnEnable");
                }
                else if (!want && c.m_OnEnabled) Disable(c);
            }
            else if (c.m_OnEnabled) Disable(c);
        }

        static void Disable(Component c)
        {
            c.m_OnEnabled = false;
            Enabled.Remove(c);
            Messages.Call(c, "OnDisable");
        }

        // ---- destroying ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f) { s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay)); return; }
            if (obj.m_DestroyQueued) return;
            obj.m_DestroyQueued = true;
            s_DestroyQueue.Add(obj);
        }

        /// <summary>End of frame: destroys what was queued (and what that queued in turn), and the delayed ones now due.</summary>
        internal static void ProcessDestroyQueue()
        {
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_DelayedDestroy[i].Value > Time.s_Time + 1e-5) continue;
                var obj = s_DelayedDestroy[i].Key;
                s_DelayedDestroy.RemoveAt(i);
                if (!Object.IsNull(obj) && !obj.m_DestroyQueued) { obj.m_DestroyQueued = true; s_DestroyQueue.Add(obj); }
            }
            for (int guard = 0; s_DestroyQueue.Count > 0 && guard < 100; guard++)
            {
                var batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Dying) return;
            var all = new List<GameObject>(Subtree(go));
            foreach (var g in all) g.m_Dying = true;
            Refresh(go); // OnDisable for what was enabled, coroutines stopped
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed) Messages.Call(c, "OnDestroy");
            var t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else Roots.Remove(go);
            foreach (var g in all)
            {
                foreach (var c in g.m_Components)
                {
                    if (c is MonoBehaviour mb) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Dying || c.m_GameObject == null) { c.m_Destroyed = true; return; }
            c.m_Dying = true;
            RefreshOne(c, false);
            if (c.m_Awoken) Messages.Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        /// <summary>Driver.Start and Driver.Quit: destroy every object at once (OnDisable, OnDestroy as on quit) and clear the queues.</summary>
        internal static void DestroyEverything()
        {
            foreach (var root in Roots.ToArray()) DestroyGameObject(root);
            Roots.Clear();
            Enabled.Clear();
            s_DestroyQueue.Clear();
            s_DelayedDestroy.Clear();
        }
    }
}
