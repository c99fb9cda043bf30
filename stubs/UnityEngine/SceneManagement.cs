// Stand-in for Unity's API: UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). The build list is
// ProjectSettings/EditorBuildSettings.txt (one scene name a line); a scene's objects are Scenes/<name>.objects
// (an object list; a missing file is an empty scene).
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Single is the only mode this stub offers, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        internal readonly int Handle = ++s_NextHandle;
        internal string Name;
        internal int BuildIndex;
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.Name;
        public int buildIndex => m_Data?.BuildIndex ?? -1;
        public int handle => m_Data?.Handle ?? 0;

        public bool Equals(Scene other) => m_Data == other.m_Data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static List<string> s_BuildList;
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        static (string name, LoadSceneMode mode)? s_Pending;

        internal static SceneData ActiveData
        {
            get
            {
                if (s_Active == null) s_Active = new SceneData { Name = "Untitled", BuildIndex = -1 };
                return s_Active;
            }
        }

        static List<string> BuildList
        {
            get
            {
                if (s_BuildList != null) return s_BuildList;
                s_BuildList = new List<string>();
                var file = Path.Combine(Application.dataPath, "ProjectSettings", "EditorBuildSettings.txt");
                if (File.Exists(file))
                    foreach (var raw in File.ReadAllLines(file))
                    {
                        var line = raw.Trim();
                        if (line.Length > 0 && !line.StartsWith("#")) s_BuildList.Add(line);
                    }
                return s_BuildList;
            }
        }

        public static Scene GetActiveScene() => new Scene(ActiveData);

        /// <summary>
        /// Only the build-index form of LoadScene exists here, while Unity's SceneManager.LoadScene
        /// also takes a scene name.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            var name = NameOf(sceneBuildIndex);
            if (name != null) s_Pending = (name, mode);
        }

        /// <summary>
        /// LoadSceneAsync takes only a scene name and a mode here, while Unity also has overloads
        /// that take a build index or leave the mode out.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (Resolve(sceneName) == null) return null;
            var op = new SceneLoadOperation { Name = sceneName, Mode = mode };
            Scheduler.Track(op);
            return op;
        }

        sealed class SceneLoadOperation : AsyncOperation
        {
            internal string Name;
            internal LoadSceneMode Mode;
            int m_Ticks;

            internal override bool Tick()
            {
                m_Ticks++;
                if (m_Ticks == 1) { m_Progress = 0.9f; return false; }
                LoadNow(Name, Mode);
                Complete();
                return true;
            }
        }

        static string NameOf(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < BuildList.Count) return BuildList[buildIndex];
            Debug.LogError("Cannot load scene: Invalid scene with build index " + buildIndex);
            return null;
        }

        static string Resolve(string sceneName)
        {
            var shortName = Path.GetFileNameWithoutExtension(sceneName ?? "");
            foreach (var n in BuildList)
                if (string.Equals(n, shortName, StringComparison.OrdinalIgnoreCase)) return n;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        internal static void RunPendingLoad()
        {
            if (s_Pending == null) return;
            var (name, mode) = s_Pending.Value;
            s_Pending = null;
            LoadNow(name, mode);
        }

        /// <summary>Single: destroys every object not kept with DontDestroyOnLoad; then builds the scene's objects
        /// (Awake and OnEnable run as they go live).</summary>
        internal static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            var name = Resolve(sceneName);
            if (name == null) return;
            if (mode == LoadSceneMode.Single)
                foreach (var root in Engine.Roots.ToArray())
                    if (root.m_Scene != s_DontDestroy) Engine.DestroyNow(root);
            var data = new SceneData { Name = name, BuildIndex = BuildList.IndexOf(name) };
            if (mode == LoadSceneMode.Single) s_Active = data;
            var roots = ObjectList.LoadScene(Path.Combine(Application.dataPath, "Scenes", name + ".objects"));
            foreach (var root in roots)
            {
                root.m_Template = false;
                root.m_Scene = data;
                Engine.Roots.Add(root);
            }
            foreach (var root in roots) Engine.Refresh(root);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_Template || root.m_Destroyed) return;
            if (s_DontDestroy == null) s_DontDestroy = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1 };
            root.m_Scene = s_DontDestroy;
        }

        internal static void Reset()
        {
            s_BuildList = null;
            s_Active = null;
            s_DontDestroy = null;
            s_Pending = null;
        }

        internal static string BuildSceneName(int index) => index >= 0 && index < BuildList.Count ? BuildList[index] : null;
    }
}
