// Stand-in for Unity's API: UnityEngine.Input, Touch, TouchPhase and KeyCode. The mouse (button 0) and one touch follow
// what Driver.Press/Move/Release queue: one press or release takes effect per frame, at the frame's start.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only position and phase are kept here, whereas Unity's Touch also carries members such as
    /// fingerId, deltaPosition and tapCount.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these three keys exist in this stub, with the numbers Unity gives them; Unity's
        /// KeyCode lists every key.
        /// </summary>
        None = 0, A = 97, R = 114,
    }

    public static class Input
    {
        internal enum EventKind { Move, Press, Release, KeyDown, KeyUp }
        internal static readonly Queue<(EventKind kind, Vector2 pos, KeyCode key)> s_Events = new Queue<(EventKind, Vector2, KeyCode)>();

        static Vector3 s_MousePosition;
        static Vector2 s_PreviousPosition;
        static bool s_Held;
        static int s_DownFrame = -1, s_UpFrame = -1;
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_KeyDownFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_KeyUpFrame = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition => s_MousePosition;

        /// <summary>
        /// Only button 0 is reported, so buttons 1 and 2, which Unity reports as the right and
        /// middle buttons, always read false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_DownFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_UpFrame == Time.frameCount;

        public static int touchCount => s_Held || s_UpFrame == Time.frameCount ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new UnityException("Index out of bounds.");
            var pos = new Vector2(s_MousePosition.x, s_MousePosition.y);
            // Canceled never comes out of this stub, though Unity can report it.
            TouchPhase phase = s_DownFrame == Time.frameCount ? TouchPhase.Began
                : s_UpFrame == Time.frameCount ? TouchPhase.Ended
                : pos != s_PreviousPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = pos, phase = phase };
        }

        public static bool GetKeyDown(KeyCode key) => s_KeyDownFrame.TryGetValue(key, out var f) && f == Time.frameCount;

        /// <summary>Frame start: moves apply; then at most one press/release (and one key change) per frame.</summary>
        internal static void BeginFrame()
        {
            int frame = Time.frameCount;
            s_PreviousPosition = new Vector2(s_MousePosition.x, s_MousePosition.y);
            bool buttonChanged = false, keyChanged = false;
            while (s_Events.Count > 0)
            {
                var e = s_Events.Peek();
                if (e.kind == EventKind.Move) { s_MousePosition = new Vector3(e.pos.x, e.pos.y, 0f); s_Events.Dequeue(); continue; }
                if (e.kind == EventKind.Press || e.kind == EventKind.Release)
                {
                    if (buttonChanged) break;
                    buttonChanged = true;
                    s_MousePosition = new Vector3(e.pos.x, e.pos.y, 0f);
                    if (e.kind == EventKind.Press) { if (!s_Held) { s_Held = true; s_DownFrame = frame; s_PreviousPosition = e.pos; } }
                    else if (s_Held) { s_Held = false; s_UpFrame = frame; }
                }
                else
                {
                    if (keyChanged) break;
                    keyChanged = true;
                    if (e.kind == EventKind.KeyDown) { if (s_Keys.Add(e.key)) s_KeyDownFrame[e.key] = frame; }
                    else if (s_Keys.Remove(e.key)) s_KeyUpFrame[e.key] = frame;
                }
                s_Events.Dequeue();
            }
        }

        internal static void Reset()
        {
            s_Events.Clear();
            s_MousePosition = Vector3.zero;
            s_PreviousPosition = Vector2.zero;
            s_Held = false;
            s_DownFrame = s_UpFrame = -1;
            s_Keys.Clear();
            s_KeyDownFrame.Clear();
            s_KeyUpFrame.Clear();
        }
    }
}
