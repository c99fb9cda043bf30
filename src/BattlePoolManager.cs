/*
 * Keeps one PathologicalGames spawn pool for battle objects, keyed by integer ids that map to
 * prefab asset names. CreateBattlePool must run first: it loads every listed asset, then a
 * coroutine builds the preloaded sub-pools one per frame and calls back. Spawning builds a
 * one-item sub-pool on demand for prefabs not yet preloaded. Two helpers despawn effects after a
 * particle duration or an Animator state ends, and DoRelease tears the pool down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using DG.Tweening;

public class BattlePoolManager : BattleSingletonControlBase<BattlePoolManager> {
    //对象池
    private SpawnPool _battlePool;
    //预设资源id_原始资源
    private Dictionary<int, BattlePrefabEntity> _battlePrefabs = new Dictionary<int, BattlePrefabEntity>();

    public BattlePoolManager() {
        this.Init();
    }
    /// <summary>
    /// Ids 1 to 7 map to the seven tetromino prefabs and PoolEnum.Block maps to the single block;
    /// SpawnGameObject accepts only keys present here.
    /// </summary>
    void  Init() {
         _battlePrefabs = new Dictionary<int, BattlePrefabEntity>() {
            { 1,new BattlePrefabEntity("Tetris_I")},
            { 2, new BattlePrefabEntity("Tetris_O")},
            { 3,new BattlePrefabEntity("Tetris_S")},
            { 4,new BattlePrefabEntity("Tetris_Z")},
            { 5,new BattlePrefabEntity("Tetris_L")},
            { 6,new BattlePrefabEntity("Tetris_J")},
            { 7,new BattlePrefabEntity("Tetris_T")},
        //方块
        { PoolEnum.Block,new BattlePrefabEntity("Tetris_Block")},
       
          
        };
    }

    #region 对象池相关

    public void CreateBattlePool(Action onComplete)
    {
        LogUtil.Log("CreateBattlePool!!!");
        // A second call while a pool exists is logged and ignored, so onComplete is not invoked in
        // that case.
        if (this._battlePool != null)
        {
            LogUtil.LogError("CreateBattlePool错误！！！对象池不为空!!!");
            return;
        }

        GameObject poolObj = new GameObject("SpawnPool_Battle");
        this._battlePool = poolObj.AddComponent<SpawnPool>();
        this._battlePool.poolName = "SpawnPool_Battle";
        this._battlePool.dontReparent = false;

        //先预设置50个Block
        this._battlePrefabs[PoolEnum.Block].PreloadCount = 50;
        LogUtil.Log("CreateBattlePool single end");

        var assetNames = this._battlePrefabs.Values.Select(s => s.AssetName).ToList();
        SingletonBehaviour<ResourceManager>.instance.LoadAssetAsync(assetNames, (dic) =>
        {
            SingletonBehaviour<UIController>.instance.StartCoroutine(IECreateBattlePool(onComplete));
        }, "Page_Battle");
        LogUtil.Log("CreateBattlePool end");
    }

    //IEnumerator 实现一帧只生产一个GameObject
    private IEnumerator IECreateBattlePool(Action onComplete)
    {
        // Creates one PrefabPool per entry with a positive preload count and yields a frame after
        // each one, spreading the instantiation cost across frames.
        LogUtil.Log("CreateBattlePool IEnumerator start");
        foreach (KeyValuePair<int, BattlePrefabEntity> pair in this._battlePrefabs)
        {
            if (pair.Value.PreloadCount > 0)
            {
                GameObject assetObj = SingletonBehaviour<ResourceManager>.instance.LoadAsset<GameObject>(pair.Value.AssetName);
                if (assetObj == null)
                {
                    // An asset that failed to load is skipped without yielding, and its PrefabObj
                    // stays null so SpawnGameObject tries it again later.
                    continue;
                }

                PrefabPool childPool = new PrefabPool(assetObj.transform);
                childPool.preloadAmount = pair.Value.PreloadCount;
                this._battlePool.CreatePrefabPool(childPool);

                pair.Value.PrefabObj = assetObj;
                yield return null;
            }
           
        }

        LogUtil.Log("CreateBattlePool IEnumerator end");
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Returns a pooled instance for objType, or null for an unknown id or a failed load; it needs
    /// the pool built by CreateBattlePool. With setDefaultValue it resets local scale to one and
    /// local position to zero.
    /// </summary>
    public GameObject SpawnGameObject(int objType, bool setDefaultValue = true)
    {
        BattlePrefabEntity battlePrefabEntity;
        if (!this._battlePrefabs.TryGetValue(objType, out battlePrefabEntity))
        {
            LogUtil.LogError(string.Format("{0}没有在原始的缓存资源列表!!!", objType));
            return null;
        }

        // On the first spawn of a prefab that was not preloaded, load it synchronously and
        // register a sub-pool preloading one instance before spawning.
        if (battlePrefabEntity.PrefabObj == null)
        {
            battlePrefabEntity.PreloadCount = 1;
            GameObject assetObj = SingletonBehaviour<ResourceManager>.instance.LoadAsset<GameObject>(battlePrefabEntity.AssetName);
            if (assetObj == null)
            {
                LogUtil.LogError(string.Format("加载资源失败!objType = {0},AssetName = {1}", objType, battlePrefabEntity.AssetName));
                return null;
            }

            PrefabPool childPool = new PrefabPool(assetObj.transform);
            childPool.preloadAmount = battlePrefabEntity.PreloadCount;
            this._battlePool.CreatePrefabPool(childPool);

            battlePrefabEntity.PrefabObj = assetObj;
        }

        Transform spawnTransform = this._battlePool.Spawn(battlePrefabEntity.PrefabObj.transform);
        if (setDefaultValue)
        {
            spawnTransform.localScale = Vector3.one;
            spawnTransform.transform.localPosition = Vector3.zero;
        }
        //修改数据
        Util.DestroyComponent<SpriteRenderAnimation>(spawnTransform.gameObject);
        // A recycled instance may still carry a SpriteRenderAnimation or running tweens from its
        // last use, so both are removed before it is handed out.
        spawnTransform.DOKill();

        return spawnTransform.gameObject;
    }
    
    /// <summary>
    /// Does nothing if the pool is released or trans is null. Otherwise it clears animation and
    /// tweens, reparents the object under the pool and deactivates it before Despawn.
    /// </summary>
    public void DespawnGameObject(Transform trans, bool isElement=false)
    {
        if (this._battlePool == null || trans == null)
        {
            return;
        }
        //修改数据
        Util.DestroyComponent<SpriteRenderAnimation>(trans.gameObject);
        trans.DOKill();

        trans.SetParent(this._battlePool.transform);
        trans.gameObject.SetActive(false);
        this._battlePool.Despawn(trans);
    }

    public void DespawnAll()
    {
        LogUtil.Log("DespawnAll!!!");
        this._battlePool.DespawnAll();
    }
    #endregion
    
    /// <summary>
    /// 根据粒子播放时间回收特效
    /// </summary>
    /// <param name="effectObj"></param>
    /// <param name="onComplete"></param>
    /// <param name="despawnTime"></param>
    public void DespawnParticleOnComplete(GameObject effectObj, Action onComplete = null,  float despawnTime = -1)
    {
        if (effectObj == null)
        {
            LogUtil.LogError("回收特效失败，特效物体为空！");
            return;
        }

        // A non-negative despawnTime overrides the measured duration, so 2.5 despawns after 2.5
        // seconds; the default of -1 uses the particle duration.
        float totalTime = 0;
        if (despawnTime >= 0)
        {
            totalTime = despawnTime;
        }
        else
        {
            //计时
            totalTime = Util.GetParticleSystemDuration(effectObj);
            // A result of -1 means no finite duration, so the effect is left for manual release
            // and onComplete never runs.
            if (Util.CheckFloatEquals(totalTime, -1))
            {
                LogUtil.LogError(effectObj.name + "不是粒子,或者是循环播放的粒子特效，需要手动释放");
                return;
            }
        }

        //粒子特效
        DOVirtual.DelayedCall(totalTime, () =>
        {
            //特效只在独立的对象池中存在
            if (effectObj!=null)
            {
                // The object may be destroyed during the wait, in which case neither the despawn
                // nor onComplete runs.
                DespawnGameObject(effectObj.transform);
                //回调
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        });
    }

    /// <summary>
    /// 根据Animator释放特效
    /// </summary>
    /// <param name="ani"></param>
    /// <param name="onComplete"></param>
    public void DespawnAnimatorOnComplete(Animator ani, Action onComplete = null)
    {
        Timing.Instance.RunCoroutineOnInstance(DoAnimatorDespawn(ani, onComplete));
    }

    IEnumerator<float> DoAnimatorDespawn(Animator ani, Action onComplete)
    {
        // Waits frame by frame until the current state on layer 0 reaches normalizedTime 1, which
        // is one full play; a looping state passes 1 after its first cycle.
        while (ani != null && ani.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            // If the object is deactivated meanwhile, for example despawned elsewhere, the
            // coroutine stops without despawning again or calling onComplete.
            if (!ani.gameObject.activeSelf)
            {
                yield break;
            }
            yield return Timing.DeltaTime;
        }

        if (ani != null)
        {
            DespawnGameObject(ani.transform);
            //回调
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// The base OnRelease calls this before it clears the instance; nulling the pool lets a later
    /// CreateBattlePool build a new one.
    /// </summary>
    protected override void DoRelease()
    {
        DespawnAll();
        GameObject.Destroy(this._battlePool.gameObject);
        this._battlePool = null;

        LogUtil.Log("realease battlepoolManager!!!");
    }
}

/// <summary>
/// 资源实体类
/// </summary>
public sealed class BattlePrefabEntity
{
    public GameObject PrefabObj;
    public int PreloadCount;
    public readonly string AssetName;

    public BattlePrefabEntity(string assetName, int preloadCount = 0)
    {
        this.AssetName = assetName;
        this.PreloadCount = preloadCount;
    }
}
