// Stand-in for Unity's API: in place of Unity's scene and prefab files, the stand-in reads plain object lists
// (.objects): one line a node, `path[: item item ...]`, items being components `Type` or `Type(member=value; ...)`
// and `tag=`, `layer=`, `active=`, `pos=`, `rot=`, `scale=`. Names in a path are separated by '/' (`.` is a prefab's
// root) and `#` starts a comment line. A value is a number, `x,y[,z]`, `"text"`, an enum name, a colour (`#RRGGBB[AA]`
// or `r,g,b[,a]`), a list `a,b,...` or `@path` (an asset from Resources), parsed by the member's type through
// reflection. Lines that cannot be applied are logged with Debug.LogError (file:line).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class ObjectList
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static GameObject LoadPrefab(string name, string[] lines, string label)
        {
            Engine.BuildingTemplates++;
            try
            {
                var root = new GameObject(name);
                Build(lines, label, segments => segments.Length == 1 && segments[0] == "." ? root : Node(root.transform, segments, 0));
                return root;
            }
            finally { Engine.BuildingTemplates--; }
        }

        /// <summary>A scene's root objects, built as templates; the caller makes them live. No file: no objects.</summary>
        internal static List<GameObject> LoadScene(string file)
        {
            var roots = new List<GameObject>();
            if (!File.Exists(file)) return roots;
            Engine.BuildingTemplates++;
            try
            {
                Build(File.ReadAllLines(file), Path.GetFileName(file), segments =>
                {
                    GameObject root = roots.Find(r => r.name == segments[0]);
                    if (root == null) { root = new GameObject(segments[0]); roots.Add(root); }
                    return segments.Length == 1 ? root : Node(root.transform, segments, 1);
                });
            }
            finally { Engine.BuildingTemplates--; }
            return roots;
        }

        static GameObject Node(Transform parent, string[] segments, int start)
        {
            var cur = parent;
            for (int i = start; i < segments.Length; i++)
            {
                Transform next = null;
                foreach (var c in cur.m_Children) if (c.name == segments[i]) { next = c; break; }
                if (next == null)
                {
                    next = new GameObject(segments[i]).transform;
                    next.SetParent(cur, false);
                }
                cur = next;
            }
            return cur.m_GameObject;
        }

        static void Build(string[] lines, string label, Func<string[], GameObject> nodeFor)
        {
            for (int n = 0; n < lines.Length; n++)
            {
                var line = lines[n].Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                string where = label + ":" + (n + 1);
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                var segments = path.Split('/');
                for (int i = 0; i < segments.Length; i++) segments[i] = segments[i].Trim();
                var go = nodeFor(segments);
                if (colon >= 0) Apply(go, Split(line.Substring(colon + 1), ' ', true), where);
            }
        }

        static void Apply(GameObject go, List<string> items, string where)
        {
            foreach (var item in items)
            {
                int eq = item.IndexOf('='), paren = item.IndexOf('(');
                try
                {
                    if (eq >= 0 && (paren < 0 || eq < paren)) ApplySetting(go, item.Substring(0, eq), item.Substring(eq + 1), where);
                    else AddListed(go, item, paren, where);
                }
                catch (Exception e) when (!(e is OutOfMemoryException))
                {
                    Debug.LogError(where + ": " + item + ": " + (e is TargetInvocationException t ? t.InnerException?.Message : e.Message));
                }
            }
        }

        static void ApplySetting(GameObject go, string key, string value, string where)
        {
            switch (key)
            {
                case "tag": go.tag = Unquote(value); break;
                case "layer":
                    int layer = int.TryParse(value, NumberStyles.Integer, Inv, out int l) ? l : LayerMask.NameToLayer(Unquote(value));
                    if (layer < 0) Debug.LogError(where + ": no layer named " + value);
                    else go.layer = layer;
                    break;
                case "active": go.SetActive(bool.Parse(value)); break;
                case "pos": go.transform.localPosition = Vector(value, 0f); break;
                case "rot":
                    var r = Numbers(value);
                    go.transform.localEulerAngles = r.Length == 1 ? new Vector3(0f, 0f, r[0]) : Vector(value, 0f);
                    break;
                case "scale": go.transform.localScale = Vector(value, 1f); break;
                default: Debug.LogError(where + ": unknown setting " + key); break;
            }
        }

        static void AddListed(GameObject go, string item, int paren, string where)
        {
            string typeName = (paren < 0 ? item : item.Substring(0, paren)).Trim();
            string args = null;
            if (paren >= 0)
            {
                int close = item.LastIndexOf(')');
                args = close > paren ? item.Substring(paren + 1, close - paren - 1) : item.Substring(paren + 1);
            }
            Component comp;
            if (typeName == "RectTransform") comp = Engine.UseRectTransform(go);
            else if (typeName == "Transform") comp = go.transform;
            else
            {
                var type = TypeResolver.Resolve(typeName, typeof(Component));
                if (type == null) { Debug.LogError(where + ": unknown component " + typeName); return; }
                comp = go.AddComponent(type);
                if (comp == null) return;
            }
            if (args == null) return;
            foreach (var assignment in Split(args, ';', false))
            {
                int eq = assignment.IndexOf('=');
                if (eq < 0) { Debug.LogError(where + ": expected member=value in " + assignment); continue; }
                SetMember(comp, assignment.Substring(0, eq).Trim(), assignment.Substring(eq + 1).Trim(), where);
            }
        }

        /// <summary>Sets a public field or settable property (or a [SerializeField] field) by name.</summary>
        internal static void SetMember(object target, string member, string text, string where)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(member, all | BindingFlags.DeclaredOnly);
                // Any public instance field is set, including readonly and [NonSerialized] ones,
                // whereas Unity's serializer skips both.
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                {
                    f.SetValue(target, Parse(text, f.FieldType, where));
                    return;
                }
                var p = t.GetProperty(member, all | BindingFlags.DeclaredOnly);
                // Properties with a public or internal setter are set too, unlike Unity's
                // serialized data, which stores only fields.
                if (p != null && p.CanWrite && p.GetSetMethod(true) != null && (p.GetSetMethod(true).IsPublic || p.GetSetMethod(true).IsAssembly))
                {
                    p.SetValue(target, Parse(text, p.PropertyType, where));
                    return;
                }
            }
            Debug.LogError(where + ": " + target.GetType().Name + " has no settable member " + member);
        }

        internal static object Parse(string text, Type type, string where)
        {
            text = text.Trim();
            var under = Nullable.GetUnderlyingType(type);
            if (under != null) type = under;
            if (text.StartsWith("@") && typeof(Object).IsAssignableFrom(type))
            {
                var asset = Resources.Load(text.Substring(1), type);
                if (asset == null) Debug.LogError(where + ": no asset " + text.Substring(1) + " of type " + type.Name);
                return asset;
            }
            if (type == typeof(string) || type == typeof(object)) return Unquote(text);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsEnum) return Enum.Parse(type, text.Replace('|', ','), true);
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(text.TrimEnd('f', 'F'), type, Inv);
            if (type == typeof(Vector2)) return (Vector2)Vector(text, 0f);
            if (type == typeof(Vector3)) return Vector(text, 0f);
            if (type == typeof(Quaternion))
            {
                var q = Numbers(text);
                return q.Length == 4 ? new Quaternion(q[0], q[1], q[2], q[3]) : Quaternion.Euler(Vector(text, 0f));
            }
            if (type == typeof(Color))
            {
                Color c;
                if (text.StartsWith("#")) { if (!ColorUtility.TryParseHtmlString(text, out c)) throw new FormatException("bad color " + text); }
                else
                {
                    var v = Numbers(text);
                    c = new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
                }
                return c;
            }
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var parts = text.Length == 0 ? new List<string>() : Split(text, ',', false);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var part in parts) list.Add(Parse(part, element, where));
                if (!type.IsArray) return list;
                var arr = Array.CreateInstance(element, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            throw new FormatException("cannot read a " + type.Name + " from " + text);
        }

        static float[] Numbers(string text)
        {
            var parts = text.Split(',');
            var v = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++) v[i] = float.Parse(parts[i].Trim().TrimEnd('f', 'F'), NumberStyles.Float, Inv);
            return v;
        }

        static Vector3 Vector(string text, float defaultZ)
        {
            var v = Numbers(text);
            return new Vector3(v[0], v.Length > 1 ? v[1] : 0f, v.Length > 2 ? v[2] : defaultZ);
        }

        static string Unquote(string text)
        {
            text = text.Trim();
            if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"') return text;
            var sb = new StringBuilder();
            for (int i = 1; i < text.Length - 1; i++)
            {
                char ch = text[i];
                if (ch == '\\' && i + 1 < text.Length - 1)
                {
                    char next = text[++i];
                    sb.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                }
                else sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>Splits at the separator outside quotes and (optionally) parentheses; drops empty parts.</summary>
        static List<string> Split(string text, char separator, bool respectParens)
        {
            var parts = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    sb.Append(ch);
                    if (ch == '\\' && i + 1 < text.Length) sb.Append(text[++i]);
                    else if (ch == '"') quoted = false;
                    continue;
                }
                if (ch == '"') quoted = true;
                else if (respectParens && ch == '(') depth++;
                else if (respectParens && ch == ')') depth = Math.Max(0, depth - 1);
                else if (depth == 0 && (ch == separator || (separator == ' ' && char.IsWhiteSpace(ch))))
                {
                    if (sb.ToString().Trim().Length > 0) parts.Add(sb.ToString().Trim());
                    sb.Clear();
                    continue;
                }
                sb.Append(ch);
            }
            if (sb.ToString().Trim().Length > 0) parts.Add(sb.ToString().Trim());
            return parts;
        }
    }
}
