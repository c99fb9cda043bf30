/*
 * Numbered block that merges with an equal-numbered block on contact and pushes nearby bodies
 * away. A block starts inside a TetrisPieces slot as a trigger with no Rigidbody2D of its own;
 * once a merge or a breakdown frees it, it gets its own Rigidbody2D and a solid collider. The
 * collision and trigger callbacks both feed DoCombineCheck. For equal numbers, both blocks shrink
 * into their midpoint, go back to the pool, and one block of double the number appears there. For
 * unequal numbers, the first piece that has not landed pushes its surroundings with a force scaled
 * by its sped-up fall. InitData clears the per-use flags and sets size and sprite from the number.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class TetrisBlock : MonoBehaviour
{
    /// <summary>
    /// Gap left between neighbouring blocks; IsNeighbor adds it to the scaled collider width to get
    /// the expected centre distance.
    /// </summary>
    public const float SPACE = 0.05f;
    /// <summary>
    /// Unscaled block width; TetrisPieces multiplies it by Settings.BlockSize when laying out and
    /// outlining a piece.
    /// </summary>
    public const float BLOCK_WIDTH = 1.3f;
    public int Index { get; set; }

    private TextMeshPro _text;
    /// <summary>
    /// Sprite names indexed by LoadSpriteInfo: by the absolute value for zero and negative numbers,
    /// by log2 of the number otherwise.
    /// </summary>
    private readonly string[] _sprites = new string[] {"block_1", "block_2", "block_3", "block_4", "block_5", "block_6", "block_7", "block_8"};
    private BoxCollider2D _boxCollider;
    private Rigidbody2D _rigidbody;
    
    private SpriteRenderer _sprite;

    public TetrisPieces ParentPieces { get; set; }
    public int Number { get; private set; }
    /// <summary>
    /// Set once a merge has claimed this block; DoCombineCheck ignores any later contact with it,
    /// so the mirrored callback on the other block of the same contact cannot merge it again.
    /// </summary>
    public bool IsDespwan { get; private set; }
    public bool IsJointAnother { get; private set; }
    public bool IsJointedByAnother { get; private set; }
    public int ChildIndex { get; private set; }
    public float OverLineTime { get; set; }
    public float IsOverLine { get; set; }
    void Awake()
    {
        this._text = this.transform.Find("Text_Number").GetComponent<TextMeshPro>();
        this._boxCollider = this.GetComponent<BoxCollider2D>();
        // A small edge radius rounds the corners of the box collider.
        this._boxCollider.edgeRadius = 0.01f;
        this._sprite = this.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Prepares the block for a new use: clears flags, stores number and owning piece, then applies
    /// text, scale and sprite for the number. childIndex stays -1 for a block that belongs to no
    /// slot.
    /// </summary>
    public void InitData(int num, TetrisPieces parent, int childIndex = -1)
    {
        ResetData();
        this.Number = num;
        this.ParentPieces = parent;
        this.ChildIndex = childIndex;

        this._text.text = num.ToString();
        // The label is hidden for zero and negative numbers, which show only their sprite.
        this._text.gameObject.SetActive(this.Number > 0);
        
        this.SetScaleInfo();
        this.LoadSpriteInfo();
    }

    /// <summary>
    /// Example: -3 picks index 3, "block_4"; 32 gives log2 = 5, "block_6"; 256 gives 8, which wraps
    /// to index 0. The negative numbers TetrisPieces generates go down to -7, which stays within
    /// the eight names.
    /// </summary>
    private void LoadSpriteInfo()
    {
        string spriteName = "";
        if (this.Number <= 0)
        {
            spriteName = this._sprites[Mathf.Abs(this.Number)];
        }
        else
        {
            int offset = (int)Mathf.Log(this.Number, 2) % this._sprites.Length;
            spriteName = this._sprites[offset];
        }
        
        SingletonBehaviour<SpriteLoader>.instance.LoadSprite(this._sprite, spriteName);
    }

    /// <summary>
    /// Numbers up to 16, zero and negatives included, use the base BlockSize. Larger ones grow by
    /// BlockSizeChange per doubling above 16: 32 gives 32&gt;&gt;4 = 2, log2 = 1, so size = base *
    /// coefficient; 64 gives interval 2, base * coefficient squared.
    /// </summary>
    private void SetScaleInfo()
    {
        if (this.Number <= 16)
        {
            this.transform.localScale = Vector3.one * BattleManager.getInstance().Settings.BlockSize;
            return;
        }

        int interval = (int)Mathf.Log((this.Number >> 4), 2);
        float coefficient = BattleManager.getInstance().Settings.BlockSizeChange;
        float basicSize = BattleManager.getInstance().Settings.BlockSize;
        float timesSize = Mathf.Pow(coefficient, interval);
        
        this.transform.localScale = Vector3.one * basicSize * timesSize;
    }

    /// <summary>
    /// Turns a block split off from its piece into a free body: no owner, reparented under
    /// TetrisParent, solid collider and its own Rigidbody2D.
    /// </summary>
    public void SetAsSingle()
    {
        this.ParentPieces = null;
        Transform parent = BattleManager.getInstance().TetrisParent;
        this.transform.SetParent(parent);
        this.EnableTrigger(false);
        this.EnableRigidbody(true);
    }

    /// <summary>
    /// Enabling reuses an existing Rigidbody2D or adds one, then applies the stable settings.
    /// Disabling hands the component to Util.DestroyComponent and clears the cached reference,
    /// which the collision callbacks, Update and ForceStop check.
    /// </summary>
    public void EnableRigidbody(bool isTrue)
    {
        if (isTrue)
        {
            this._rigidbody = this.gameObject.GetComponent<Rigidbody2D>();
            if (this._rigidbody == null)
            {
                this._rigidbody = this.gameObject.AddComponent<Rigidbody2D>();
            }
            ResetRigidbodyData();
        }
        else
        {
            Util.DestroyComponent<Rigidbody2D>(this.gameObject, false);
            this._rigidbody = null;
        }
    }

    /// <summary>
    /// Logs an error when there is no body but still returns null, so callers must check the
    /// result.
    /// </summary>
    public Rigidbody2D GetRigidbody()
    {
        if (this._rigidbody == null)
        {
            LogUtil.LogError("_rigidbody is null!!!name = " + this.name);
        }
        return this._rigidbody;
    }

    /// <summary>
    /// Same stable gravity and 0.1 drag that TetrisPieces.SetCollided gives a landed piece, with
    /// rotation left free.
    /// </summary>
    private void ResetRigidbodyData()
    {
        if (this._rigidbody == null)
        {
            return;
        }
        this._rigidbody.gravityScale = BattleManager.getInstance().Settings.Gravity_Stable;
        this._rigidbody.interpolation = RigidbodyInterpolation2D.Extrapolate;
        this._rigidbody.useAutoMass = true;
        this._rigidbody.drag = 0.1f;
        this._rigidbody.constraints = RigidbodyConstraints2D.None;
        this._rigidbody.freezeRotation = false;
    }

    private void EnableCollider(bool isTrue)
    {
        this._boxCollider.enabled = isTrue;
    }

    public void EnableTrigger(bool isTrue)
    {
        this._boxCollider.isTrigger = isTrue;
    }

    /// <summary>
    /// True only when the centres are one scaled collider width plus SPACE apart, as compared by
    /// Util.CheckFloatEquals. Side-by-side blocks match; a diagonal block is farther away and the
    /// block itself is at distance zero, so neither counts.
    /// </summary>
    public bool IsNeighbor(TetrisBlock block)
    {
        float distance = Vector3.Distance(block.transform.position, this.transform.position);
        float theDistance = this._boxCollider.size.x*this.transform.localScale.x + SPACE;
        
        return Util.CheckFloatEquals(distance, theDistance);
    }

    /// <summary>
    /// Both blocks must belong to the same non-null piece; free blocks never count as siblings.
    /// </summary>
    private bool IsSameParent(TetrisBlock another)
    {
        if (another == null)
        {
            return false;
        }
        
        return this.ParentPieces != null && another.ParentPieces != null && this.ParentPieces == another.ParentPieces;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (this._rigidbody != null)
        {
            // Switches to continuous detection at once on contact; Update switches back to
            // discrete when the block slows to 2 or less.
            this._rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        }

        DoCombineCheck(collision.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (this._rigidbody != null)
        {
            this._rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        }
        
        DoCombineCheck(collider.gameObject);
    }
    
    /// <summary>
    /// Merging is off in Building battles. Contacts are ignored with anything not tagged
    /// TetrisBlock, with a block of the same piece, or with a block already claimed by a merge.
    /// </summary>
    private void DoCombineCheck(GameObject anotherObj)
    {
        if (BattleManager.getInstance().BattleType == EBattleType.Building)
        {
            return;
        }
        
        if (anotherObj == null || anotherObj.tag != "TetrisBlock")
        {
            return;
        }
        TetrisBlock another = anotherObj.GetComponent<TetrisBlock>();
        if (this.IsSameParent(another))
        {
            return;
        }
        if (this.IsDespwan || another.IsDespwan)
        {
            return;
        }
        
        // Midpoint where the merged block will appear and where the push is centred.
        Vector3 middlePos = (this.transform.position + another.transform.position) / 2;
        // Unequal numbers: only the first of the two pieces that has not yet landed is marked as
        // landed. If it was sped up, it also pushes its surroundings; the contact ends there.
        if (this.Number != another.Number)
        {
            float explosionRadius = BattleManager.getInstance().Settings.ExplosionRadius_Drop;
            float explosionForce = BattleManager.getInstance().Settings.Explosion_Drop;

            if (this.ParentPieces != null && !this.ParentPieces.IsCollided)
            {
                this.ParentPieces.SetCollided();
                DoExplosionBySpeed(middlePos, explosionRadius, explosionForce, this.ParentPieces);
            }
            else if (another.ParentPieces != null && !another.ParentPieces.IsCollided)
            {
                another.ParentPieces.SetCollided();
                DoExplosionBySpeed(middlePos, explosionRadius, explosionForce, another.ParentPieces);
            }
            return;
        }
        
        bool hasNoDestroy = false;

        // Each merging block is split off its piece first, which also marks the piece as landed
        // and may free or destroy the rest of it through Breakdown.
        if (this.ParentPieces != null)
        {
            this.ParentPieces.SetCollided();
            this.ParentPieces.Breakdown(this);
            this.EnableTrigger(false);
            this.ParentPieces = null;
        }
        
        if (another.ParentPieces != null)
        {
            another.ParentPieces.SetCollided();
            another.ParentPieces.Breakdown(another);
            another.EnableTrigger(false);
            another.ParentPieces = null;
        }
        
        // Both blocks lose their bodies and leave BattleManager's tracking before the animation
        // starts.
        this.EnableRigidbody(false);
        BattleManager.getInstance().RemoveBlock(this);
        
        another.EnableRigidbody(false);
        BattleManager.getInstance().RemoveBlock(another);
        
        // These flags make the mirrored callback on the other block return early.
        this.IsDespwan = true;
        another.IsDespwan = true;
        // Only the first block's animation runs this callback, after both blocks are despawned.
        // For positive numbers, a free block of double the number appears at the midpoint, e.g.
        // two 8s give a 16; zeros and negatives just vanish.
        DoCombineAnim(this, another, () =>
            {
                if (this.Number > 0)
                {
                    TetrisBlock block = BattleManager.getInstance().CreateBlock(null);
                    block.transform.position = middlePos;
                    block.InitData(this.Number * 2, null);
                    block.EnableTrigger(false);
                    block.EnableRigidbody(true);
                }
            });
        
        if (!hasNoDestroy)
        {
            float explosionRadius = BattleManager.getInstance().Settings.ExplosionRadius_Merge;
            float explosionForce = BattleManager.getInstance().Settings.Explosion_Merge;

            // The merge push uses the full coefficient of 1.
            DoExplosion(middlePos, explosionRadius, explosionForce);
        }
        
        // Score is ten times the new number: two 8s add 160. Zero and negative merges score
        // nothing.
        if (this.Number > 0)
        {
            BattleManager.getInstance().AddScore(this.Number * 2 * 10);
        }
    }

    /// <summary>
    /// Both blocks move to their shared midpoint; only block1 carries the completion callback, so
    /// it fires once.
    /// </summary>
    private void DoCombineAnim(TetrisBlock block1, TetrisBlock block2, Action onComplete)
    {
        Vector3 pos = (block1.transform.position + block2.transform.position) / 2;
        DoSingleBlockCombineAni(block1, pos, onComplete);
        DoSingleBlockCombineAni(block2, pos);
    }
    
    /// <summary>
    /// Plays the merge sound and slides the block to pos over 0.15 s, halving its scale in the
    /// first 0.075 s. It then returns the block to the pool and invokes onComplete.
    /// </summary>
    private void DoSingleBlockCombineAni(TetrisBlock block, Vector3 pos, Action onComplete = null)
    {
        BattleManager.getInstance().PlayMergeSound();

        float moveTime = 0.15f;
        block.transform.DOMove(pos, moveTime);
        block.transform.DOScale(block.transform.localScale * 0.5f, moveTime/2f);
        DOVirtual.DelayedCall(moveTime, () =>
        {
            BattlePoolManager.getInstance().DespawnGameObject(block.transform, false);
            onComplete?.Invoke();
        });
    }

    /// <summary>
    /// Returns false with no push unless the piece was sped up. The push is scaled by the vertical
    /// distance from StartSpeedUpPos to EndDropPos, capped at 6: a 3-unit fall gives 0.5, a 9-unit
    /// fall gives 1.
    /// </summary>
    private bool DoExplosionBySpeed(Vector3 explosionPos, float radius, float force, TetrisPieces pieces)
    {
        if (!pieces.IsSpeedUp)
        {
            return false;
        }

        Vector3 distance = pieces.EndDropPos - pieces.StartSpeedUpPos;
        float maxDistance = 6f;
        float currDistance = Mathf.Abs(distance.y);
        currDistance = currDistance < maxDistance ? currDistance : maxDistance;
        float coefficient = currDistance / maxDistance;

        DoExplosion(explosionPos, radius, force, coefficient);

        return true;
    }

    /// <summary>
    /// Applies an impulse away from explosionPos to every Rigidbody2D found on a collider within
    /// radius, falling off linearly. With radius 2, a body 0.5 away gets 0.75 of force times
    /// coefficient; one at the edge gets almost none. The falling piece is skipped until it has
    /// landed, and colliders without a Rigidbody2D on their own object are left alone.
    /// </summary>
    private void DoExplosion(Vector3 explosionPos, float radius, float force, float coefficient = 1f)
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(explosionPos, radius);
        TetrisPieces currentPieces = BattleManager.getInstance().CurrentTetrisPieces;
        foreach (Collider2D col in cols)
        {
            if (currentPieces != null && col.gameObject == currentPieces.gameObject && !currentPieces.IsCollided)
            {
                continue;
            }
            Rigidbody2D rb = col.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                float dist = Vector3.Distance(rb.transform.position, explosionPos);
                float finalForce = 1f - (dist / radius);
                Vector3 direction = rb.transform.position - explosionPos;
                Vector2 resultForce = (direction.normalized * force * finalForce * coefficient);
                rb.AddForce(resultForce, ForceMode2D.Impulse);
            }
        }
    }

    /// <summary>
    /// Removes the block with the merge push and the shrink animation, but spawns nothing and adds
    /// no score.
    /// </summary>
    public void ExplodeSelf()
    {
        BattleManager.getInstance().RemoveBlock(this);
        
        float explosionRadius = BattleManager.getInstance().Settings.ExplosionRadius_Merge;
        float explosionForce = BattleManager.getInstance().Settings.Explosion_Merge;

        DoExplosion(this.transform.position, explosionRadius, explosionForce);
        
        DoSingleBlockCombineAni(this, this.transform.position);
    }

    /// <summary>
    /// Freezes the body, if any, and turns the collider off; InitData turns it back on through
    /// ResetData.
    /// </summary>
    public void ForceStop()
    {
        if (this._rigidbody != null)
        {
            this._rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
            this._rigidbody.freezeRotation = true;
        }
        
        this.EnableCollider(false);
    }

    /// <summary>
    /// Called first by InitData, so a reused block starts unowned, unclaimed and with its collider
    /// on.
    /// </summary>
    private void ResetData()
    {
        this.ParentPieces = null;
        this.IsDespwan = false;
        this.IsJointAnother = false;
        this.IsJointedByAnother = false;
        this.EnableCollider(true);
    }

    /// <summary>
    /// Continuous detection while faster than 2 units per second, discrete otherwise.
    /// </summary>
    void Update()
    {
        if (this._rigidbody != null)
        {
            if (Vector2.Distance(this._rigidbody.velocity, Vector2.zero) <= 2f)
            {
                this._rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
            }
            else
            {
                this._rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            }
        }
    }
}
