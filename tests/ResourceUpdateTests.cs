// Resource hot-update (ResourceUpdateManager against a static file server on this machine), and loading from Resources and bundles.
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using StandIn;
using UnityEngine;
using Xunit;

public class ResourceUpdateTests
{
    /// <summary>
    /// Expression-bodied, so each use reads Application.persistentDataPath afresh instead of
    /// keeping the value from class load.
    /// </summary>
    static string Persistent => Application.persistentDataPath;

    // A plain static file server on 127.0.0.1 serving the files of a folder; 404 for anything else.
    sealed class FileServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Each server gets its own new temporary folder, which Dispose deletes with everything in
        /// it.
        /// </summary>
        public readonly string Root = Directory.CreateTempSubdirectory("abserver-").FullName;
        /// <summary>
        /// The port comes from FreePort once, at construction, and stays fixed for the server's
        /// life.
        /// </summary>
        public readonly string Url = "http://127.0.0.1:" + FreePort();

        public FileServer()
        {
            // HttpListener prefixes must end with a slash, so one is appended to Url here and not
            // stored in Url itself.
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            // The serving loop runs in the background; once Dispose closes the listener,
            // GetContextAsync throws and the catch ends the loop.
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await _listener.GetContextAsync(); } catch (Exception) { return; }
                    // The leading slash is stripped so Path.Combine joins the path under Root; a
                    // request for "/ui" reads Root/ui.
                    string file = Path.Combine(Root, ctx.Request.Url.AbsolutePath.TrimStart('/'));
                    byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : null;
                    // The status is set before any body bytes are written, because headers go out
                    // with the first write.
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null) ctx.Response.OutputStream.Write(body);
                    ctx.Response.Close();
                }
            });
        }

        /// <summary>
        /// Config(("ui", "1")) writes {"BundleInfoList":{"ui":{"bundleName":"ui","hash":"1"}}};
        /// names and hashes go in unescaped.
        /// </summary>
        public void Config(params (string name, string hash)[] bundles) => File.WriteAllText(Path.Combine(Root, "ABConfig.json"),
            "{\"BundleInfoList\":{" + string.Join(",", bundles.Select(b => $"\"{b.name}\":{{\"bundleName\":\"{b.name}\",\"hash\":\"{b.hash}\"}}")) + "}}");

        public void Dispose() { _listener.Close(); Directory.Delete(Root, true); }
    }

    [Fact]
    public void CheckCopiesTheShippedConfigAndReportsBundlesNewOnTheServer()
    {
        Game.StartNew();
        using var server = new FileServer();
        server.Config(("ui", "1"), ("audio", "1"));
        // Both server entries come back as changed; Order sorts the keys so the check does not
        // depend on dictionary order.
        Assert.Equal(new[] { "audio", "ui" }, Check(server.Url).Keys.Order());
        Assert.Equal(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "ABConfig.json")),
            File.ReadAllText(Path.Combine(Persistent, "ABConfig.json")));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void CheckAgainstAServerThatDoesNotAnswerOrSendsNoConfigIsAnErrorAnsweredWithNothing()
    {
        Game.StartNew();
        // A port just released by FreePort has no listener, so the request fails, Check answers
        // null, an error naming ABConfig.json is logged and no persistent config is written.
        Assert.Null(Check("http://127.0.0.1:" + FreePort()));
        Assert.Contains(Driver.Errors, e => e.Contains("ABConfig.json"));
        Assert.False(File.Exists(Path.Combine(Persistent, "ABConfig.json")));

        using var server = new FileServer();
        // An empty config, served with status 200, gets the same null answer.
        File.WriteAllText(Path.Combine(server.Root, "ABConfig.json"), "");
        Assert.Null(Check(server.Url));
    }

    [Fact]
    public void DownloadSavesChangedBundlesAndTheConfigAndRefusesNamesLeavingTheFolder()
    {
        Game.StartNew();
        using var server = new FileServer();
        MakeBundles(server.Root);
        server.Config(("ui", "1"), ("audio", "1"));
        var progress = new List<float>();
        Assert.True(Await<bool>(done => ResourceUpdateManager.instance.DownloadUpdateAsync(Check(server.Url), progress.Add, done)));
        // Progress is reported once per finished bundle, so two bundles give 0.5 and then 1.
        Assert.Equal(new[] { 0.5f, 1f }, progress);
        foreach (var name in new[] { "ui", "audio" })
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Root, name)),
                File.ReadAllBytes(Path.Combine(PathTool.DownloadAssetBundlePath_Save, name)));
        // The saved config now matches the server's, so a second check finds nothing changed.
        Assert.Empty(Check(server.Url));

        server.Config(("ui", "2"), ("audio", "1"), ("../escape", "1"));
        // The file is served, so only the name itself keeps it off disk.
        File.WriteAllText(Path.Combine(server.Root, "escape"), "x");
        var changed = Check(server.Url);
        Assert.Equal(new[] { "../escape", "ui" }, changed.Keys.Order());
        // One refused name makes the whole download answer false; a null progress callback is
        // accepted.
        Assert.False(Await<bool>(done => ResourceUpdateManager.instance.DownloadUpdateAsync(changed, null, done)));
        Assert.False(File.Exists(Path.Combine(Persistent, "escape")));
        // ui was downloaded and recorded, so only the refused name is still reported as changed.
        Assert.Equal(new[] { "../escape" }, Check(server.Url).Keys);
        // Every logged error mentions the refused name.
        Assert.DoesNotContain(Driver.Errors, e => !e.Contains("../escape"));
    }

    [Fact]
    public void GameStartsFromBundlesAndAGroupReleaseUnloadsWhatNothingKeeps()
    {
        // Persistent data goes to a new temporary folder before MakeBundles writes into
        // PathTool.DownloadAssetBundlePath_Save.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("tetris2048-").FullName);
        MakeBundles(PathTool.DownloadAssetBundlePath_Save);
        // The launch scene's GameManager set to load from bundles, as the game's developer would set it.
        string scene = Path.Combine(Application.dataPath, "Scenes", "launch.objects"), original = File.ReadAllText(scene);
        File.WriteAllText(scene, original.Replace("GameManager: GameManager", "GameManager: GameManager(ResourceLoadType=AssetBundle)"));
        // The finally restores the scene text even if Restart throws, so later tests start from
        // the unchanged scene.
        try { Game.Restart(); }
        finally { File.WriteAllText(scene, original); }
        Assert.Equal(EResourceLoadType.AssetBundle, GameManager.instance.ResourceLoadType);
        Assert.Equal("Page_City", Game.Top);
        Assert.Equal("btn_music_open", Game.Sprite("Btn_Music"));
        Assert.Empty(Driver.Errors);

        var res = ResourceManager.instance;
        // The same asset is loaded into groups "a" and "b": releasing "a" keeps the cached object
        // because "b" still holds it, and releasing "b" unloads it, so the next load gives a new
        // object.
        var piece = res.LoadAsset<GameObject>("Tetris_I", null, "a");
        res.LoadAsset<GameObject>("Tetris_I", null, "b");
        res.ReleaseAssetWithGroupName("a", false);
        Assert.Same(piece, res.LoadAsset<GameObject>("Tetris_I"));
        res.ReleaseAssetWithGroupName("b", false);
        Assert.NotSame(piece, res.LoadAsset<GameObject>("Tetris_I"));
    }

    [Fact]
    public void AnAsyncLoadOfAMappedAssetWithNoFileIsNoSuccessAndLoadsOnceTheFileIsThere()
    {
        Game.StartNew();
        // Single fails the test unless exactly one file with that name exists, whatever its
        // extension.
        string file = Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", "Battle"), "particle_ui_fireworks.*").Single();
        Dictionary<string, UnityEngine.Object> Load() => Await<Dictionary<string, UnityEngine.Object>>(done =>
            ResourceManager.instance.LoadAssetAsync(new List<string> { "particle_ui_fireworks" }, done));
        // The file is moved back in the finally before any assertion, so a failure cannot leave it
        // missing.
        File.Move(file, file + ".gone");
        Dictionary<string, UnityEngine.Object> loaded;
        try { loaded = Load(); }
        finally { File.Move(file + ".gone", file); }
        // A mapped asset whose file is missing is left out of the answer instead of being returned
        // as a null entry.
        Assert.Empty(loaded);
        Assert.NotNull(Load()["particle_ui_fireworks"]);
    }

    static int FreePort()
    {
        // Port 0 lets the operating system pick a free port; stopping the listener releases it for
        // the caller.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // Runs frames until the callback has answered.
    static T Await<T>(Action<Action<T>> start)
    {
        T result = default;
        bool done = false;
        start(r => { result = r; done = true; });
        Until(() => done);
        // If the callback has not answered within Until's 10 s, the test fails and the message
        // lists the logged errors.
        Assert.True(done, "no answer " + string.Join("\n", Driver.Errors));
        return result;
    }

    // Runs frames until the condition holds, for at most 10 s.
    static void Until(Func<bool> condition)
    {
        var end = DateTime.UtcNow.AddSeconds(10);
        while (!condition() && DateTime.UtcNow < end) { Driver.Frame(); Thread.Sleep(1); }
    }

    static Dictionary<string, SingleBundleInfo> Check(string url)
    {
        ResourceUpdateManager.instance.SetAbServerUrl(url);
        // CheckUpdateAsync is passed as the start action, so its callback argument is the one
        // Await watches.
        return Await<Dictionary<string, SingleBundleInfo>>(ResourceUpdateManager.instance.CheckUpdateAsync);
    }

    // The stand-in's bundles made from the game's Resources: one zip a folder, named as AssetBundleLoader names them.
    static void MakeBundles(string folder)
    {
        string res = Path.Combine(Application.dataPath, "Resources");
        Directory.CreateDirectory(folder);
        foreach (var dir in Directory.GetDirectories(res, "*", SearchOption.AllDirectories))
        {
            var files = Directory.GetFiles(dir);
            // Folders without direct files get no bundle; each subfolder gets its own zip holding
            // only its own files.
            if (files.Length == 0) continue;
            // For example, a Resources folder "UI/Icons" becomes a bundle named "ui_icons".
            string name = Path.GetRelativePath(res, dir).Replace('/', '_').ToLower();
            using var zip = ZipFile.Open(Path.Combine(folder, name), ZipArchiveMode.Create);
            foreach (var f in files) zip.CreateEntryFromFile(f, Path.GetFileName(f));
        }
    }
}
