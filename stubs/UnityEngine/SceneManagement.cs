// Stand-in for Unity's API: UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). The build list is
// ProjectSettings/EditorBuildSettings.txt (one scene name a line); a scene's objects are Scenes/<name>.objects
// (an object list; a missing file is an empty scene).
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        internal readonly int Handle = ++s_NextHandle;
        internal string Name;
        internal int BuildIndex;
        internal bool IsLoaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        internal SceneData Data => m_Data;

        public string name => m_Data?.Name;
        public string path => m_Data == null || m_Data.BuildIndex < 0 ? "" : "Assets/Scenes/" + m_Data.Name + ".unity";
        public int buildIndex => m_Data?.BuildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.IsLoaded;
        public int handle => m_Data?.Handle ?? 0;
        public bool IsValid() => m_Data != null;
        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data == null) return;
            foreach (var go in Engine.Roots)
                if (go.m_Scene == m_Data && !go.m_Destroyed) rootGameObjects.Add(go);
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public bool Equals(Scene other) => m_Data == other.m_Data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static List<string> s_BuildList;
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        static (string name, LoadSceneMode mode)? s_Pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static SceneData ActiveData
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = new SceneData { Name = "Untitled", BuildIndex = -1, IsLoaded = true };
                    s_Loaded.Add(s_Active);
                }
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

        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => BuildList.Count;

        public static Scene GetActiveScene() => new Scene(ActiveData);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.Data.IsLoaded) return false;
            var old = GetActiveScene();
            s_Active = scene.Data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in s_Loaded) if (s.Name == name) return new Scene(s);
            return default;
        }
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (var s in s_Loaded) if (s.BuildIndex == buildIndex) return new Scene(s);
            return default;
        }

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Resolve(sceneName) == null) return;
            s_Pending = (sceneName, mode);
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            var name = NameOf(sceneBuildIndex);
            if (name != null) s_Pending = (name, mode);
        }

        /// <summary>Progress 0.9 on the next frame; the frame after (once allowSceneActivation) the scene loads and it is done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (Resolve(sceneName) == null) return null;
            var op = new SceneLoadOperation { Name = sceneName, Mode = mode };
            Scheduler.Track(op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var name = NameOf(sceneBuildIndex);
            return name == null ? null : LoadSceneAsync(name, mode);
        }

        sealed class SceneLoadOperation : AsyncOperation
        {
            internal string Name;
            internal LoadSceneMode Mode;
            int m_Ticks;

            internal override bool Tick()
            {
                m_Ticks++;
                if (m_Ticks == 1 || !allowSceneActivation) { m_Progress = 0.9f; return false; }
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
        /// (Awake and OnEnable run as they go live) and raises sceneLoaded.</summary>
        internal static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            var name = Resolve(sceneName);
            if (name == null) return;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in Engine.Roots.ToArray())
                    if (root.m_Scene != s_DontDestroy) Engine.DestroyNow(root);
                foreach (var s in s_Loaded.ToArray())
                {
                    s.IsLoaded = false;
                    s_Loaded.Remove(s);
                    if (s.BuildIndex >= 0) sceneUnloaded?.Invoke(new Scene(s));
                }
            }
            var data = new SceneData { Name = name, BuildIndex = BuildList.IndexOf(name), IsLoaded = true };
            s_Loaded.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                var old = new Scene(s_Active);
                s_Active = data;
                Time.s_LevelLoadTime = Time.s_Time;
                activeSceneChanged?.Invoke(old, new Scene(data));
            }
            var roots = ObjectList.LoadScene(Path.Combine(Application.dataPath, "Scenes", name + ".objects"));
            foreach (var root in roots)
            {
                root.m_Template = false;
                root.m_Scene = data;
                Engine.Roots.Add(root);
            }
            foreach (var root in roots) Engine.Refresh(root);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_Template || root.m_Destroyed) return;
            if (s_DontDestroy == null) s_DontDestroy = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, IsLoaded = true };
            root.m_Scene = s_DontDestroy;
        }

        internal static void Reset()
        {
            s_BuildList = null;
            s_Loaded.Clear();
            s_Active = null;
            s_DontDestroy = null;
            s_Pending = null;
        }

        internal static string BuildSceneName(int index) => index >= 0 && index < BuildList.Count ? BuildList[index] : null;
    }
}
