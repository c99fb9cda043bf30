// Stands in for nothing outside: the core part of StandIn.Driver, the one small class through which the player and
// the tests drive the stand-in engine (start, frames, time, mouse/touch, finding objects, what the game asked of
// the platform). The rest (Click, Set, Collide, Place, Screen) is in Driver.Components.cs.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static partial class Driver
    {
        /// <summary>Debug.LogError / LogException / failed Assert messages since Start (exceptions in messages and
        /// coroutines land here too, as Unity logs them).</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>URLs passed to Application.OpenURL since Start.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitCalled { get; internal set; }

        static Vector2 s_Pointer;

        /// <summary>Partial hook for the other stand-ins to clear their own records at Start.</summary>
        static partial void ResetComponents();

        /// <summary>
        /// Resets the whole stand-in (every object destroyed at once, DontDestroyOnLoad ones too, with OnDisable and
        /// OnDestroy as on quit; time, input, invokes, coroutines, Random seed; PlayerPrefs read again from disk),
        /// creates the kept "EventSystem" object, loads build scene 0 and runs one frame.
        /// </summary>
        public static void Start()
        {
            Engine.DestroyEverything();
            Scheduler.Reset();
            Time.Reset();
            Input.Reset();
            UnityEngine.Random.InitState(UnityEngine.Random.DefaultSeed);
            Resources.Reset();
            TagManager.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Errors.Clear();
            OpenedUrls.Clear();
            QuitCalled = false;
            s_Pointer = Vector2.zero;
            ResetComponents();

            var es = new GameObject("EventSystem");
            es.AddComponent<EventSystem>();
            Object.DontDestroyOnLoad(es);

            var first = SceneManager.BuildSceneName(0);
            if (first == null) Debug.LogError("No scene in ProjectSettings/EditorBuildSettings.txt");
            else SceneManager.LoadNow(first, LoadSceneMode.Single);
            Frame();
        }

        /// <summary>Ends the game as Unity does on quit: every object destroyed at once, with OnDisable and OnDestroy.</summary>
        public static void Quit() => Engine.DestroyEverything();

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame() => Scheduler.Frame();

        /// <summary>Runs whole frames of 1/60 s for the given seconds (of unscaled time).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-6);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Mouse button 0 (and one touch) goes down at x, y (screen pixels, origin bottom-left) on the next frame.</summary>
        public static void Press(float x, float y)
        {
            s_Pointer = new Vector2(x, y);
            Input.s_Events.Enqueue((Input.EventKind.Press, s_Pointer, KeyCode.None));
        }

        /// <summary>The pointer moves to x, y on the next frame.</summary>
        public static void Move(float x, float y)
        {
            s_Pointer = new Vector2(x, y);
            Input.s_Events.Enqueue((Input.EventKind.Move, s_Pointer, KeyCode.None));
        }

        /// <summary>The button (touch) goes up on the next frame (the frame after the press, if that has not run yet).</summary>
        public static void Release() => Input.s_Events.Enqueue((Input.EventKind.Release, s_Pointer, KeyCode.None));

        /// <summary>The key goes down on the next frame and up on the one after.</summary>
        public static void Key(KeyCode key)
        {
            Input.s_Events.Enqueue((Input.EventKind.KeyDown, s_Pointer, key));
            Input.s_Events.Enqueue((Input.EventKind.KeyUp, s_Pointer, key));
        }

        /// <summary>Sets Screen.width and Screen.height.</summary>
        public static void SetScreen(int width, int height)
        {
            UnityEngine.Screen.s_Width = width;
            UnityEngine.Screen.s_Height = height;
        }

        /// <summary>
        /// The active object whose path (names from its root, "(Clone)" ignored) ends with the given '/'-separated
        /// names; the last match in hierarchy order (roots in creation order, depth first) wins; null if none.
        /// </summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var want = path.Trim('/').Split('/');
            for (int i = 0; i < want.Length; i++) want[i] = Plain(want[i]);
            GameObject found = null;
            foreach (var go in Engine.AllLive())
            {
                if (!go.activeInHierarchy) continue;
                var t = go.transform;
                int k = want.Length - 1;
                while (k >= 0 && t != null && Matches(t, want[k])) { k--; t = t.m_Parent; }
                if (k < 0) found = go;
            }
            return found;
        }

        static string Plain(string name) => name.Replace("(Clone)", "").Trim();

        // A name may end in [N]: the N-th (from 0) of the same-named siblings, for rows made from one view.
        static bool Matches(Transform t, string want)
        {
            int open = want.EndsWith("]") ? want.LastIndexOf('[') : -1;
            if (open < 0) return Plain(t.name) == want;
            string name = want.Substring(0, open);
            if (Plain(t.name) != name || t.m_Parent == null) return false;
            int index = int.Parse(want.Substring(open + 1, want.Length - open - 2));
            int seen = 0;
            foreach (Transform sibling in t.m_Parent)
            {
                if (sibling == t) return seen == index;
                if (Plain(sibling.name) == name) seen++;
            }
            return false;
        }
    }
}
