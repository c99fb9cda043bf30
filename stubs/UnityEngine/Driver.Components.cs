// Stands in for nothing outside: the components part of StandIn.Driver, the player's and tests' handle.
// Clicks buttons, sets sliders/toggles/input fields, reports contacts, places bodies, prints the screen, lists played sounds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Driver
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Names of the clips AudioSource.Play/PlayOneShot played, in order.</summary>
        public static readonly List<string> PlayedSounds = new List<string>();

        // Called by Driver.Start (the runners of DOTween and MEC go with the objects it destroys).
        static partial void ResetComponents() => PlayedSounds.Clear();

        static bool EventSystemBlocks()
        {
            var es = EventSystem.current;
            return es != null && !es.isActiveAndEnabled;
        }

        /// <summary>Clicks the Button (or subclass) at path; false when it is missing, inactive, not interactable
        /// or a disabled EventSystem lets no click through.</summary>
        public static bool Click(string path)
        {
            var go = Find(path);
            var button = go != null ? go.GetComponent<Button>() : null;
            if (button == null || EventSystemBlocks() || !button.isActiveAndEnabled || !button.IsInteractable()) return false;
            button.OnPointerClick(new PointerEventData(EventSystem.current));
            return true;
        }

        /// <summary>Sets a Slider's value, a Toggle's isOn, or an InputField's text (then onEndEdit), as the user would.</summary>
        public static bool Set(string path, object value)
        {
            var go = Find(path);
            if (go == null || EventSystemBlocks()) return false;
            var s = Convert.ToString(value, Inv);
            var slider = go.GetComponent<Slider>();
            if (slider != null && slider.isActiveAndEnabled && slider.IsInteractable())
            {
                slider.value = Convert.ToSingle(value, Inv);
                return true;
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.isActiveAndEnabled && toggle.IsInteractable())
            {
                toggle.isOn = value is bool b ? b : s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("on", StringComparison.OrdinalIgnoreCase);
                return true;
            }
            var input = go.GetComponent<InputField>();
            if (input != null && input.isActiveAndEnabled && input.IsInteractable())
            {
                input.text = s;
                input.onEndEdit.Invoke(input.text);
                return true;
            }
            return false;
        }

        /// <summary>Reports a contact between two active objects (by name or path): OnCollisionEnter2D to both, or
        /// OnTriggerEnter2D where a collider is a trigger; sent to each collider's object and its body's object.</summary>
        public static bool Collide(string a, string b)
        {
            var ga = Find(a);
            var gb = Find(b);
            if (ga == null || gb == null) return false;
            var ca = ColliderOf(ga);
            var cb = ColliderOf(gb);
            if ((ca != null && !ca.enabled) || (cb != null && !cb.enabled)) return false;
            bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
            if (trigger)
            {
                Send(ga, ca, "OnTriggerEnter2D", cb);
                Send(gb, cb, "OnTriggerEnter2D", ca);
            }
            else
            {
                Send(ga, ca, "OnCollisionEnter2D", Contact(cb, gb));
                Send(gb, cb, "OnCollisionEnter2D", Contact(ca, ga));
            }
            return true;
        }

        static Collider2D ColliderOf(GameObject go) => go.GetComponent<Collider2D>() ?? go.GetComponentInChildren<Collider2D>();

        static Collision2D Contact(Collider2D other, GameObject otherObject)
        {
            var rb = other != null ? other.attachedRigidbody : otherObject.GetComponent<Rigidbody2D>();
            return new Collision2D
            {
                collider = other,
                rigidbody = rb,
                fallbackGameObject = otherObject,
            };
        }

        static void Send(GameObject go, Collider2D self, string message, object arg)
        {
            var target = self != null ? self.gameObject : go;
            if (target == null || !target.activeInHierarchy) return;
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var rb = self != null ? self.attachedRigidbody : null;
            if (rb != null && rb.gameObject != target && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Moves the named body (or object) to x, y, where the physics would have put it.</summary>
        public static bool Place(string name, float x, float y)
        {
            var go = Find(name);
            if (go == null) return false;
            var rb = go.GetComponent<Rigidbody2D>();
            if (rb != null) rb.position = new Vector2(x, y);
            else go.transform.position = new Vector3(x, y, go.transform.position.z);
            return true;
        }

        /// <summary>The active windows, then one line per active node that shows something:
        /// `path: text="..." sprite=NAME value=0.5 isOn=true pos=(x, y)`.</summary>
        public static string Screen()
        {
            var lines = new List<string>();
            var windows = new List<string>();
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t.parent == null) Walk(t, "", lines, windows);
            var sb = new StringBuilder();
            sb.Append("windows: ").Append(string.Join(", ", windows)).Append('\n');
            foreach (var l in lines) sb.Append(l).Append('\n');
            return sb.ToString();
        }

        static void Walk(Transform t, string parentPath, List<string> lines, List<string> windows)
        {
            if (!t.gameObject.activeSelf) return;
            string path = parentPath.Length == 0 ? t.name : parentPath + "/" + t.name;
            if (IsWindow(t.gameObject)) windows.Add(t.name);
            var parts = new List<string>();
            foreach (var c in t.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text x when x.enabled: parts.Add("text=\"" + x.text + "\""); break;
                    case TMPro.TMP_Text x when x.enabled: parts.Add("text=\"" + x.text + "\""); break;
                    case TextMesh x: parts.Add("text=\"" + x.text + "\""); break;
                    case InputField x when x.enabled: parts.Add("input=\"" + x.text + "\""); break;
                    case Image x when x.enabled && x.sprite != null: parts.Add("sprite=" + x.sprite.name); break;
                    case SpriteRenderer x when x.enabled && x.sprite != null: parts.Add("sprite=" + x.sprite.name); break;
                    case Slider x when x.enabled: parts.Add("value=" + x.value.ToString("0.###", Inv)); break;
                    case Toggle x when x.enabled: parts.Add("isOn=" + (x.isOn ? "true" : "false")); break;
                    case Rigidbody2D x:
                        var p = x.position;
                        parts.Add("pos=(" + p.x.ToString("0.00", Inv) + ", " + p.y.ToString("0.00", Inv) + ")"); break;
                }
            }
            if (parts.Count > 0) lines.Add(path + ": " + string.Join(" ", parts));
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), path, lines, windows);
        }

        // A window is an object carrying a component derived from the game's UIBase (found by name).
        static bool IsWindow(GameObject go)
        {
            foreach (var c in go.GetComponents<MonoBehaviour>())
                for (var ty = c.GetType().BaseType; ty != null; ty = ty.BaseType)
                    if (ty.Name == "UIBase") return true;
            return false;
        }
    }
}
