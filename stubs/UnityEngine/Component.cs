// Stand-in for Unity's API: UnityEngine.Component and UnityEngine.Behaviour (component lookups forward to the GameObject).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        // Engine bookkeeping (never copied by Instantiate): owner, Awake called, OnEnable called (and not yet OnDisable),
        // Start called, being destroyed.
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_OnEnabled;
        internal bool m_Started;
        internal bool m_Dying;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name
        {
            get => m_GameObject != null ? m_GameObject.name : base.name;
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        /// <summary>
        /// Called on each component copy made by Instantiate right after its fields were copied (before Awake).
        /// Stand-ins override it to give the copy its own events and lists (see Clone.cs).
        /// </summary>
        protected internal virtual void OnStandInCloned() { }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>Enabling or disabling calls OnEnable/OnDisable when the GameObject is active in a live scene.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !IsNull(this) && m_GameObject != null && Engine.IsRunning(m_GameObject);
    }
}
