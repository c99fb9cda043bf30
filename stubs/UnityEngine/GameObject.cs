// Stand-in for Unity's API: UnityEngine.GameObject (components, active state, tag, layer, Find, SendMessage).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Engine bookkeeping. The Transform is always m_Components[0]. m_Template and m_Scene are read on roots only:
        // a template (prefab asset, or a copy under construction) is not in any live scene and gets no messages.
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Template;
        internal SceneManagement.SceneData m_Scene;
        internal bool m_Dying;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Engine.InitGameObject(this, rect);
            if (components == null) return;
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        /// <summary>
        /// On a destroyed object this stub still returns the Transform, GetComponent returns null
        /// and SetActive just flips the flag, whereas Unity throws a MissingReferenceException when
        /// a destroyed GameObject's members are used.
        /// </summary>
        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        /// <summary>True when this object and all its parents are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        public string tag
        {
            get => m_Tag;
            set
            {
                if (!TagManager.IsTag(value)) throw new UnityException("Tag: " + value + " is not defined.");
                m_Tag = value;
            }
        }
        public int layer
        {
            get => m_Layer;
            set
            {
                if (value < 0 || value > 31) { Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); return; }
                m_Layer = value;
            }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            var found = new List<Component>();
            Collect(this, typeof(T), includeInactive, found, false);
            foreach (var c in found) results.Add((T)(object)c);
        }

        // Depth first, this object first; inactive objects (and their children) are skipped unless includeInactive.
        static bool Collect(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (var c in go.m_Components)
            {
                if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                found.Add(c);
                if (firstOnly) return true;
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (Collect(child.m_GameObject, type, includeInactive, found, firstOnly)) return true;
            return false;
        }

        // ---- messages ----
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // Only the three-argument form exists in this stub; Unity also offers
            // SendMessage(name) and SendMessage(name, value), which default to RequireReceiver.
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// This recursive send is private here and nothing in this class calls it, so unlike Unity
        /// there is no public BroadcastMessage on GameObject.
        /// </summary>
        static bool Broadcast(GameObject go, string methodName, object value)
        {
            bool received = Messages.Send(go, methodName, value);
            foreach (var child in go.transform.m_Children.ToArray())
                received |= Broadcast(child.m_GameObject, methodName, value);
            return received;
        }

        // ---- finding ----
        /// <summary>
        /// An active object in a live scene by name, or by path with '/' (a leading '/' anchors it at a root).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var go in Engine.AllLive())
                    if (go.name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool anchored = name[0] == '/';
            var path = anchored ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (var go in Engine.AllLive())
            {
                if (go.name != first || (anchored && go.transform.m_Parent != null)) continue;
                var t = rest == null ? go.transform : go.transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
