// Stand-in for Unity's API: Object.Instantiate's deep copy.
//
// THE COPY RULE (for whoever writes components):
// - The whole hierarchy of the original's GameObject is copied: names, active state, tag, layer, local position/rotation/
//   scale, RectTransform values, and each component (created with its parameterless constructor, then fields copied).
// - Fields copied per component type, walking the class chain up to (not including) Component, Behaviour,
//   MonoBehaviour and Transform (the engine's bookkeeping is never copied; Behaviour.enabled is):
//     * types of the stand-ins (assembly Stubs): every instance field, private ones too;
//     * the game's types: the fields Unity serializes (public or [SerializeField], not [NonSerialized], not readonly,
//       of a serializable type); the other fields keep what the constructor gave them, as in Unity.
// - A value that references an Object inside the copied hierarchy becomes a reference to its copy; other Objects
//   (assets, objects elsewhere) are shared. Arrays and List<T> get a new container with their elements copied by this
//   rule. In the game's types a [Serializable] plain class is copied field by field. Any other reference value
//   (delegates, UnityEvents, plain classes of the stand-ins) is SHARED: a stand-in that must not share one overrides
//   Component.OnStandInCloned(), called on each copy right after its fields are copied and before Awake.
// - The copy is then placed (parent, position, rotation), goes live and gets Awake/OnEnable if active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Clone
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class ByReference : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) => ReferenceEquals(a, b);
            public int GetHashCode(Object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>(new ByReference());
            GameObject copy;
            Engine.BuildingTemplates++;
            try
            {
                copy = CopyTree(srcGo, map);
                foreach (var pair in map)
                    if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
                foreach (var pair in map)
                    if (pair.Value is Component c && !(c is Transform))
                    {
                        try { c.OnStandInCloned(); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
            }
            finally { Engine.BuildingTemplates--; }
            copy.name = srcGo.name + "(Clone)";

            var t = copy.transform;
            var src0 = srcGo.transform;
            copy.m_Template = false;
            bool active = copy.m_ActiveSelf;
            copy.m_ActiveSelf = false; // placed first; Refresh below runs Awake/OnEnable once in place
            if (parent != null)
            {
                Engine.SetParent(t, parent, false);
                if (worldSpace && position == null) { t.position = src0.position; t.rotation = src0.rotation; }
            }
            else
            {
                copy.m_Scene = UnityEngine.SceneManagement.SceneManager.ActiveData;
                Engine.Roots.Add(copy);
            }
            if (position != null) t.position = position.Value;
            if (rotation != null) t.rotation = rotation.Value;
            copy.m_ActiveSelf = active;
            Engine.Refresh(copy);
            return original is Component ? map[original] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            map[src] = go;
            var st = src.transform;
            var t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Engine.Attach(go, cc);
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                map[c] = cc;
            }
            foreach (var child in st.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                var cgo = CopyTree(child.m_GameObject, map);
                cgo.transform.m_Parent = t;
                t.m_Children.Add(cgo.transform);
            }
            return go;
        }

        static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(Component) && type != typeof(Behaviour)
                 && type != typeof(MonoBehaviour) && type != typeof(Transform); type = type.BaseType)
                CopyDeclared(type, src, dst, map, 0);
        }

        static void CopyDeclared(Type type, object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            bool stub = IsStub(type);
            foreach (var f in type.GetFields(Fields))
            {
                if (f.IsLiteral) continue;
                if (!stub && !Serialized(f)) continue;
                if (f.IsInitOnly && !stub) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), stub, map, depth));
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return SerializableType(f.FieldType, 0);
        }

        static bool SerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && SerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && SerializableType(t.GetGenericArguments()[0], 1);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            // A [Serializable] class of the game's own (not a system collection or other library type).
            return t.IsSerializable && !t.IsAbstract && !IsStub(t) && !t.Assembly.GetName().Name.StartsWith("System")
                   && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object value, bool stub, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array arr:
                    var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), stub, map, depth + 1), i);
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, stub, map, depth + 1));
                return list;
            }
            if (stub || depth > 8 || !SerializableType(type, 0) || typeof(Delegate).IsAssignableFrom(type)) return value;
            // A [Serializable] plain class of the game: a new instance with its serialized fields copied.
            object obj;
            try { obj = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { obj = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type); }
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsLiteral && Serialized(f)) f.SetValue(obj, CopyValue(f.GetValue(value), false, map, depth + 1));
            return obj;
        }
    }
}
