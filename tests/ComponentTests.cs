// The first commit's components, put on objects inside a started game as a view carries them.
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Each call makes a new GameObject with that name and returns the one component added to it.
    /// </summary>
    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    [Fact]
    public void AlphaAnimationPulsesItsGraphicOrSpriteRenderer()
    {
        Game.StartNew();
        var image = Add<Image>("img");
        var pulse = image.gameObject.AddComponent<AlphaAnimation>();
        // Sampled every half second, the alpha is mid-range, then near 0 at one second, then
        // mid-range again, so it falls towards transparent and rises back.
        Driver.Run(0.5f);
        Assert.InRange(image.color.a, 0.05f, 0.95f);
        Driver.Run(0.5f);
        Assert.InRange(image.color.a, 0f, 0.05f);
        Driver.Run(0.5f);
        Assert.InRange(image.color.a, 0.05f, 0.95f);
        // While the object is inactive the pulse stops and the alpha keeps the value it had.
        image.gameObject.SetActive(false);
        float kept = image.color.a;
        Driver.Run(0.5f);
        Assert.Equal(kept, image.color.a);

        var sprite = Add<SpriteRenderer>("sprite");
        // Switched to the SpriteRenderer type, the pulse reaches near 0 at one second just as it
        // does on an Image.
        sprite.gameObject.AddComponent<AlphaAnimation>().SetAlphaComponentType(EAlphaComponentType.SpriteRenderer);
        Driver.Run(1f);
        Assert.InRange(sprite.color.a, 0f, 0.05f);
    }

    [Fact]
    public void WordAnimationCyclesItsText()
    {
        Game.StartNew();
        var text = Add<Text>("loading");
        var words = text.gameObject.AddComponent<WordAnimation>();
        words.WordsArray = new[] { ".", "..", "..." };
        var seen = new List<string>();
        // Each half second moves the text one entry on, and after the last entry it wraps back to
        // the first.
        for (int i = 0; i < 4; i++) { Driver.Run(0.5f); seen.Add(text.text); }
        Assert.Equal(new[] { ".", "..", "...", "." }, seen);
    }

    [Fact]
    public void DrawLineScriptsTurnsAMouseStrokeIntoALineAndAnEdgeCollider()
    {
        Game.StartNew();
        var camera = Add<Camera>("cam");
        // MainCamera is the tag Unity's Camera.main looks for.
        camera.gameObject.tag = "MainCamera";
        var linePrefab = new GameObject("Line");
        linePrefab.AddComponent<LineRenderer>().positionCount = 2;
        linePrefab.AddComponent<EdgeCollider2D>();
        linePrefab.SetActive(false);
        var board = new GameObject("Board");
        // The board stays inactive while its fields are filled, since Unity holds back Awake and
        // OnEnable of a component added to an inactive object until the object is activated.
        board.SetActive(false);
        var draw = board.AddComponent<DrawLineScripts>();
        (draw.lineRenderer, draw.lineList, draw.linePos, draw.preFabLineCount) = (linePrefab, new List<GameObject>(), new List<Vector2>(), 1);
        board.SetActive(true);

        Driver.Press(540, 960); // the screen's centre: world (0,0)
        Driver.Frame();
        // Moving to the right edge gives world x 5 × 1080 / 1920 = 2.8125, half the view's width
        // for an orthographic size of 5 on a 1080 by 1920 screen.
        Driver.Move(1080, 960);
        Driver.Frame();
        Driver.Release();
        Driver.Frame();
        var line = draw.lineList[0];
        Assert.True(line.activeSelf);
        var renderer = line.GetComponent<LineRenderer>();
        Assert.Equal(new Vector3(0, 0, 0), renderer.GetPosition(0));
        Assert.Equal(new Vector3(5 * 1080f / 1920, 0, 0), renderer.GetPosition(1));
        // The edge collider gets the same two points as the line, as Vector2.
        Assert.Equal(new[] { Vector2.zero, new Vector2(5 * 1080f / 1920, 0) }, line.GetComponent<EdgeCollider2D>().points);

        Driver.Press(0, 0); // a second stroke takes a new line
        Driver.Frame();
        Driver.Release();
        Driver.Frame();
        Assert.Equal(2, draw.lineList.Count);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void ScreenAdaptersAndSafeAreaFitTheDesignToTheScreen()
    {
        Game.StartNew();
        try
        {
            Driver.SetScreen(1080, 2400); // longer than 1080x1920
            // The background scales by 1.25, the screen's height over the design's at the same
            // width: 2400 / 1920.
            Assert.Equal(1.25f, Add<FullScreen>("bg").transform.localScale.x, 4);
            var camera = Add<Camera>("cam");
            camera.gameObject.AddComponent<ScreenAdapterCamera>();
            var scaler = Add<CanvasScaler>("canvas");
            scaler.gameObject.AddComponent<ScreenAdapterCanvas>();
            var panel = new GameObject("SafePanel").AddComponent<RectTransform>();
            panel.offsetMax = new Vector2(5, 5);
            panel.gameObject.AddComponent<SafeAreaPanel>();
            Driver.Frame();
            // 12 is 9.6, the size found below on a screen no longer than the design, times 1.25.
            Assert.Equal(12f, camera.orthographicSize, 4);
            // On the long screen the canvas takes the screen as its reference and matches width
            // (0); on the wider one below it matches height (1).
            Assert.Equal((new Vector2(1080, 2400), 0f), (scaler.referenceResolution, scaler.matchWidthOrHeight));
            // The safe area pulls the panel's anchors in from the top and bottom and clears the
            // offset set above.
            Assert.True(panel.anchorMin.y > 0 && panel.anchorMax.y < 1 && panel.offsetMax == Vector2.zero);

            Driver.SetScreen(1440, 1920); // wider
            camera = Add<Camera>("cam2");
            camera.gameObject.AddComponent<ScreenAdapterCamera>();
            scaler = Add<CanvasScaler>("canvas2");
            scaler.gameObject.AddComponent<ScreenAdapterCanvas>();
            panel = new GameObject("SafePanel2").AddComponent<RectTransform>();
            panel.gameObject.AddComponent<SafeAreaPanel>();
            // A wider screen needs no scaling, so the background keeps scale 1.
            Assert.Equal(1f, Add<FullScreen>("bg2").transform.localScale.x);
            Driver.Frame();
            Assert.Equal(9.6f, camera.orthographicSize, 4);
            Assert.Equal((new Vector2(1440, 1920), 1f), (scaler.referenceResolution, scaler.matchWidthOrHeight));
            Assert.Equal((Vector2.zero, Vector2.one), (panel.anchorMin, panel.anchorMax));
        }
        finally { Driver.SetScreen(1080, 1920); }
    }

    [Fact]
    public void TextColorAndTextMeshSortSetTheirValuesOnStart()
    {
        Game.StartNew();
        var text = Add<Text>("title");
        // Colour type 100 is white, the same colour TextColorHelper.GetColorByIndex(100) gives.
        text.gameObject.AddComponent<TextColor>().type = 100;
        var mesh = Add<TextMesh>("worldText");
        var meshRenderer = mesh.gameObject.AddComponent<MeshRenderer>();
        mesh.gameObject.AddComponent<TextMeshSort>();
        Driver.Frame();
        Assert.Equal((Color)new Color32(255, 255, 255, 255), text.color);
        Assert.Equal(99, meshRenderer.sortingOrder);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void ReloadSceneOnKeyDownReloadsTheActiveSceneOnR()
    {
        Game.StartNew();
        // The battle scene is loaded first so the reload can be seen to bring the same scene back.
        Game.Click("Btn_StartGame", 3);
        var reload = Add<ReloadSceneOnKeyDown>("reload");
        // A key other than R leaves the scene and the component alone.
        Driver.Key(KeyCode.A);
        Driver.Run(0.1f);
        Assert.True(reload != null);
        Driver.Key(KeyCode.R);
        Driver.Run(0.1f);
        // Unity's == on a destroyed object reads as null, so this shows the reload destroyed the
        // component's object.
        Assert.True(reload == null);
        Assert.Equal("battle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(Driver.Find("BattleCamera"));
    }

    [Fact]
    public void TextLoadedLanguageWritesIntoItsTextWhileItLives()
    {
        Game.StartNew();
        var text = Add<Text>("label");
        var font = new Font();
        // The binding holds its Text only through a WeakReference.
        var binding = new TextLoadedLanguage { Key = "k", Target = new WeakReference(text) };
        binding.LoadText("你好", font);
        Assert.Equal(("你好", font), (text.text, text.font));
        binding.LoadText("再见"); // no font given: the text keeps its own
        Assert.Equal(("再见", font), (text.text, text.font));
        // Once the Text is destroyed and a frame has passed, LoadText writes nothing into it.
        UnityEngine.Object.Destroy(text.gameObject);
        Driver.Frame();
        binding.LoadText("again");
        Assert.Equal("再见", text.text);
    }

    class Settings : SingletonScriptable<Settings>
    {
        /// <summary>
        /// Counts AfterCreate calls, so the test can see how many instances were made.
        /// </summary>
        public int Created;
        protected override void AfterCreate() => Created++;
        protected override void OnDestroy() { }
    }

    [Fact]
    public void SingletonScriptableMakesOneInstance()
    {
        Settings.Init();
        var first = Settings.instance;
        // A second Init keeps the first instance, and AfterCreate has run just once.
        Settings.Init();
        Assert.Same(first, Settings.instance);
        Assert.Equal(1, first.Created);
    }
}
