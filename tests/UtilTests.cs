// Util's helpers and BattlePoolManager's despawns, on objects made the way the game makes them.
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UtilTests
{
    [Fact]
    public void Md5ShuffleGZipAndTypeLookups()
    {
        // Expected value is the uppercase hex MD5 digest of "abc".
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Util.GetMd5EncryptStr("abc"));
        var list = Enumerable.Range(0, 10).ToList();
        // The result holds the same ten values in some order, while the input list ends up empty,
        // so callers must use the returned list.
        var shuffled = Util.DisorganizeListOrder(list);
        Assert.Equal(Enumerable.Range(0, 10), shuffled.OrderBy(i => i));
        Assert.Empty(list);

        var text = string.Concat(Enumerable.Repeat("方块 2048 + / = ", 20));
        // Repeated text packs to fewer characters than the input, the packed form has no '+', '/'
        // or '=', and the round trip restores the text exactly.
        var packed = Util.GZipCompressString(text);
        Assert.True(packed.Length < text.Length && packed.IndexOfAny(new[] { '+', '/', '=' }) < 0);
        Assert.Equal(text, Util.GZipDecompressString(packed));
        Assert.Equal("", Util.GZipCompressString(""));

        // With no assembly name the lookup finds game types, and with a name it searches that
        // assembly; the interface itself is not listed among its implementers.
        Assert.Contains(typeof(Permanent_Tips), Util.GetInterfaceList(typeof(ISingletonWindow)));
        Assert.Contains(typeof(BattlePoolManager), Util.GetInterfaceList(typeof(IBattleControl), "Assembly-CSharp"));
        Assert.Contains(typeof(Transform), Util.GetInterfaceList(typeof(Component), "Stubs")); // the named assembly is searched
        Assert.DoesNotContain(typeof(IBattleControl), Util.GetInterfaceList(typeof(IBattleControl)));
        // Only types that carry the attribute come back: UIController does and AudioManager does
        // not.
        var autoCreated = Util.GetAttributeList(typeof(AutoCreateAfterResourcesInitAttribute));
        Assert.Contains(typeof(UIController), autoCreated);
        Assert.DoesNotContain(typeof(AudioManager), autoCreated);
        Assert.Contains(typeof(ExecuteInEditMode), Util.GetAttributeList(typeof(AttributeUsageAttribute), "Stubs"));
    }

    [Fact]
    public void SortingOrdersLayersCanvasesParticlesAndRemoval()
    {
        Game.StartNew();
        var root = new GameObject("fx");
        var rootRenderer = root.AddComponent<SpriteRenderer>();
        var child = new GameObject("child");
        child.transform.SetParent(root.transform);
        var childRenderer = child.AddComponent<ParticleSystemRenderer>();
        child.SetActive(false);
        Util.SetRendererSortingOrder(root, 7);
        Assert.Equal((7, 7), (rootRenderer.sortingOrder, childRenderer.sortingOrder));
        // With false, the root's renderer moves to 9 while the inactive child's renderer keeps the
        // 7 set above.
        Util.SetParticleSortingOrder(root, 9, false);
        Assert.Equal((9, 7), (rootRenderer.sortingOrder, childRenderer.sortingOrder));
        child.SetActive(true);
        Util.SetLayer(root, "Tetris");
        Assert.Equal((8, 8), (root.layer, child.layer));

        // The root is inactive here: it gains a Canvas sorted at 12 and a GraphicRaycaster, it
        // stays inactive, and DestroyCanvas removes the Canvas at once.
        root.SetActive(false);
        Util.SetCanvasSortingOrder(root, 12);
        var canvas = root.GetComponent<Canvas>();
        Assert.True(canvas.overrideSorting && canvas.sortingOrder == 12 && root.GetComponent<GraphicRaycaster>() != null);
        Assert.False(root.activeSelf);
        Util.DestroyCanvas(root);
        Assert.Null(root.GetComponent<Canvas>());
        root.SetActive(true);

        var ps = root.AddComponent<ParticleSystem>();
        (ps.loop, ps.duration, ps.startLifetime, ps.startDelay) = (false, 1f, 2f, 0.5f);
        var childPs = child.AddComponent<ParticleSystem>();
        (childPs.loop, childPs.duration, childPs.startLifetime) = (false, 3f, 1f);
        // These two non-looping systems report 3; once any system loops, or when there is no
        // system at all, the result is -1.
        Assert.Equal(3f, Util.GetParticleSystemDuration(root));
        Util.PlayParticleSystem(root);
        Assert.True(ps.isPlaying && childPs.isPlaying);
        Util.StopParticleSystem(root);
        Assert.False(ps.isPlaying || childPs.isPlaying);
        childPs.loop = true;
        Assert.Equal(-1f, Util.GetParticleSystemDuration(root));
        Assert.Equal(-1f, Util.GetParticleSystemDuration(new GameObject("plain")));

        // Passing true reaches the child's renderer as well, and the removal only shows after a
        // frame has run.
        Util.DestroyComponent<Renderer>(root, true);
        Driver.Frame();
        Assert.Empty(root.GetComponentsInChildren<Renderer>(true));
        // The object is detached and deactivated at once, but Unity's overloaded == treats it as
        // null only after the next frame.
        Util.DestroyGameObject(child);
        Assert.True(child.transform.parent == null && !child.activeSelf);
        Driver.Frame();
        Assert.True(child == null);
    }

    [Fact]
    public void LoadGameObjectAndLoadEffectMakeNewInstances()
    {
        Game.StartNew();
        var parent = new GameObject("parent").transform;
        parent.position = new Vector3(10, 0, 0);
        // The position is local to the parent, so parent x 10 plus (1,2,0) gives world (11,2,0),
        // and a second call returns a separate instance.
        var block = Util.LoadGameObject("Tetris_Block", parent, new Vector3(1, 2, 0));
        Assert.True(block.transform.parent == parent && block.transform.position == new Vector3(11, 2, 0));
        Assert.NotSame(block, Util.LoadGameObject("Tetris_Block", null));
        // The third argument becomes the renderer's sorting order, and the particles are already
        // playing.
        var effect = Util.LoadEffect("particle_ui_fireworks", parent, 5);
        Assert.Equal(5, effect.GetComponent<Renderer>().sortingOrder);
        Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void AnimatorAndSpineClipsReportTheirEnd()
    {
        Game.StartNew();
        var obj = new GameObject("anim");
        var animator = obj.AddComponent<Animator>();
        int ends = 0;
        // The Pop clip ends between 0.9 s and 1.1 s, so the callback fires exactly once in that
        // window.
        Util.PlayAnimation(obj, "Pop", () => ends++);
        Driver.Run(0.9f);
        Assert.Equal(0, ends);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Pop"));
        Driver.Run(0.2f);
        Assert.Equal(1, ends);
        Util.PlayAnimation(animator, "Pop", () => ends++, false); // already there: done at once
        Driver.Frame();
        Assert.Equal(2, ends);
        // A null object and an inactive animator both call back with no frame run, which takes the
        // count from 2 to 4.
        Util.PlayAnimation((GameObject)null, "Pop", () => ends++);
        obj.SetActive(false);
        Util.PlayAnimation(animator, "Pop", () => ends++);
        Assert.Equal(4, ends);

        var spine = new GameObject("spine").AddComponent<SkeletonAnimation>();
        var graphic = new GameObject("graphic").AddComponent<SkeletonGraphic>();
        int spineEnds = 0, graphicEnds = 0;
        Util.PlaySpine(spine.gameObject, "idle", true, () => spineEnds++);
        Util.PlayGraphicSpine(graphic.gameObject, "win", false, () => graphicEnds++);
        Driver.Run(0.5f);
        // The track time stays near 0.5 s, so passing true for the clip that is already running
        // leaves it going.
        Util.PlaySpine(spine, "idle", true, null, true); // same clip still running: not restarted
        Assert.InRange(spine.AnimationState.GetCurrent(0).TrackTime, 0.45f, 0.55f);
        Assert.Equal((0, 0), (spineEnds, graphicEnds));
        // By 3.1 s in total, the looping idle and the one-shot win have each fired their callback
        // once.
        Driver.Run(2.6f);
        Assert.Equal((1, 1), (spineEnds, graphicEnds));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void BattlePoolDespawnsParticlesAfterTheirDurationAndAnimatorsAfterTheirClip()
    {
        Game.StartNew();
        Game.Click("Btn_StartGame", 3);
        var pool = BattlePoolManager.getInstance();
        var effect = pool.SpawnGameObject(PoolEnum.Block);
        var ps = effect.AddComponent<ParticleSystem>();
        (ps.loop, ps.duration, ps.startLifetime) = (false, 1f, 0.5f);
        int done = 0;
        // A non-looping 1 s system keeps the object active at 0.9 s; by 1.1 s it is inactive, back
        // under SpawnPool_Battle, and the callback has run.
        pool.DespawnParticleOnComplete(effect, () => done++);
        Driver.Run(0.9f);
        Assert.True(effect.activeSelf);
        Driver.Run(0.2f);
        Assert.True(!effect.activeSelf && done == 1 && effect.transform.parent.name == "SpawnPool_Battle");

        var animated = pool.SpawnGameObject(PoolEnum.Block);
        var animator = animated.GetComponent<Animator>() ?? animated.AddComponent<Animator>();
        animator.Play("Merge", 0, 0);
        // The Merge clip gives the same timing, so the object is still active at 0.9 s and
        // despawned by 1.1 s, which takes done to 2.
        pool.DespawnAnimatorOnComplete(animator, () => done++);
        Driver.Run(0.9f);
        Assert.True(animated.activeSelf);
        Driver.Run(0.2f);
        Assert.True(!animated.activeSelf && done == 2 && animated.transform.parent.name == "SpawnPool_Battle");
    }
}
