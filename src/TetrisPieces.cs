/*
 * Falling multi-block piece: the root carries a Rigidbody2D and a PolygonCollider2D, and each
 * child slot holds one TetrisBlock that rides on the root's body as a trigger. Setup runs in this
 * order: InitData, the shape layout through SetPos, blocks from GenerateBlocks or AddBlock, an
 * outline from SetPolygonPoints, then DrawLine, which reads the collider points. StartDrop then
 * starts the fall. Player input goes through SpeedUp, Move2ThePosition/MoveEnd and Rotate, all
 * refused once CanHandle is false. The first real contact calls SetCollided, which gives stable
 * physics, records EndDropPos and tells BattleManager to start a turn; merges later call Breakdown
 * to split off blocks and rebuild or destroy the piece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TetrisPieces : MonoBehaviour
{
    public int Index { get; private set; }
    public EBattleGameObjectType TetrisType { get; private set; }
    public bool CanCollided { get; private set; }
    public bool IsCollided { get; private set; }
    public bool IsSpeedUp { get; private set; }
    /// <summary>
    /// Together with EndDropPos, gives TetrisBlock.DoExplosionBySpeed the sped-up fall distance.
    /// </summary>
    public Vector3 StartSpeedUpPos { get; private set; }
    public Vector3 EndDropPos { get; private set; }
    public bool IsNextPieces { get; set; }
    
    private Rigidbody2D _rigidbody;
    private LineRenderer _lineRender;
    
    /// <summary>
    /// Blocks still attached to the piece; Breakdown replaces this list with the ones it keeps.
    /// </summary>
    public List<TetrisBlock> TetrisBlocks = new List<TetrisBlock>();
    /// <summary>
    /// Fast downward velocity that SpeedUp sets, with gravity off.
    /// </summary>
    private readonly Vector2 _speedUpVelocity = new Vector2(0f, -100f);
    private Vector2 _force = new Vector2(0, 0);

    private bool _isMoving;
    private bool _isRotating;

    /// <summary>
    /// Gravity starts at zero, so the piece hangs in place until StartDrop.
    /// </summary>
    void Awake()
    {
        this._rigidbody = this.gameObject.GetComponent<Rigidbody2D>();
        this._rigidbody.gravityScale = 0f;
        this._rigidbody.interpolation = RigidbodyInterpolation2D.Extrapolate;
        this._rigidbody.drag = 0f;
        this._rigidbody.useAutoMass = true;
    }

    public void InitData(EBattleGameObjectType tetrisType, int index)
    {
        this.TetrisType = tetrisType;
        this.Index = index;
    }

    /// <summary>
    /// Lays out the child slots for the shape through BattleHelper, with a cell size of BLOCK_WIDTH
    /// times Settings.BlockSize (1.3 for a BlockSize of 1) and a SPACE gap. Types that match no
    /// branch leave the layout as it is.
    /// </summary>
    public void SetPos()
    {
        float blockSize = TetrisBlock.BLOCK_WIDTH*BattleManager.getInstance().Settings.BlockSize;
        float space = TetrisBlock.SPACE;
        
        if (this.TetrisType == EBattleGameObjectType.Tetris_I)
        {
            BattleHelper.SetPosTetris_I(this.gameObject, blockSize, space);
        }
        else if (this.TetrisType == EBattleGameObjectType.Tetris_O)
        {
            BattleHelper.SetPosTetris_O(this.gameObject, blockSize, space);
        }
        else if (this.TetrisType == EBattleGameObjectType.Tetris_S)
        {
            BattleHelper.SetPosTetris_S(this.gameObject, blockSize, space);
        }
        else if (this.TetrisType == EBattleGameObjectType.Tetris_Z)
        {
            BattleHelper.SetPosTetris_Z(this.gameObject, blockSize, space);
        }
        else if (this.TetrisType == EBattleGameObjectType.Tetris_L)
        {
            BattleHelper.SetPosTetris_L(this.gameObject, blockSize, space);
        }
        else if (this.TetrisType == EBattleGameObjectType.Tetris_J)
        {
            BattleHelper.SetPosTetris_J(this.gameObject, blockSize, space);
        }
        if (this.TetrisType == EBattleGameObjectType.Tetris_T)
        {
            BattleHelper.SetPosTetris_T(this.gameObject, blockSize, space);
        }
    }

    public void SetPolygonPoints()
    {
        float blockSize = TetrisBlock.BLOCK_WIDTH*BattleManager.getInstance().Settings.BlockSize;
        float space = TetrisBlock.SPACE;
        BattleHelper.SetPoligonPoints(this.gameObject, blockSize, space);
    }

    /// <summary>
    /// Outlines the piece from the collider's points in local space, repeating the first point to
    /// close the loop: four points give five positions. It uses the points set by SetPolygonPoints
    /// or RecalculatePoligonPoints.
    /// </summary>
    public void DrawLine()
    {
        PolygonCollider2D poligon = this.gameObject.GetComponent<PolygonCollider2D>();
        this._lineRender = this.gameObject.GetComponent<LineRenderer>();
        this._lineRender.positionCount = (poligon.points.Length+1);
        Vector3[] pos = new Vector3[poligon.points.Length+1];

        int count = poligon.points.Length;
        for (int i = 0; i < count; i++) {
            pos[i] = poligon.points[i];
        }
        
        pos[count] = poligon.points[0];
        this._lineRender.SetPositions(pos);

        // Unity multiplies the 0.1 start and end widths by this, for a drawn width of 0.04.
        this._lineRender.widthMultiplier = 0.4f;
        
        this._lineRender.startWidth = 0.1f;
        this._lineRender.endWidth = 0.1f;
        this._lineRender.startColor = Color.gray;
        this._lineRender.endColor = Color.gray;
        this._lineRender.sortingOrder = 2;
        
        this._lineRender.numCornerVertices = 5;
        this._lineRender.numCapVertices = 5;
        this._lineRender.useWorldSpace = false;
    }

    /// <summary>
    /// Fills the slot named by data.ChildIndex with a block of the given number. The block is a
    /// trigger without its own body, so the piece's body carries it.
    /// </summary>
    public void AddBlock(BlockData data)
    {
        Transform parent = this.transform.GetChild(data.ChildIndex);
        TetrisBlock block = BattleManager.getInstance().CreateBlock(parent);
        block.InitData(data.Number, this, data.ChildIndex);
        block.EnableTrigger(true);
        block.EnableRigidbody(false);
        block.transform.localPosition = Vector3.zero;
        block.transform.localEulerAngles = Vector3.zero;
        this.TetrisBlocks.Add(block);
    }
    
    /// <summary>
    /// Constant-speed mode sets a fixed downward velocity; otherwise the piece falls under
    /// Gravity_Drop. Rotate's completion resumes the fall the same way.
    /// </summary>
    public void StartDrop()
    {
        if (BattleManager.getInstance().Settings.IsConstantSpeed)
        {
            this._rigidbody.velocity = new Vector2(0, -BattleManager.getInstance().Settings.ConstantSpeed);
        }
        else
        {
            this._rigidbody.gravityScale = BattleManager.getInstance().Settings.Gravity_Drop;
        }
    }

    /// <summary>
    /// Fills every child slot with a weighted random number. Normal uses weights for 1, 2, 4 and 8
    /// plus the score-unlocked extras, Auto only the four base weights, Building only the extras.
    /// Example: weights 40, 30, 20 and 10 give a total of 100, which GetRandomNumber draws against.
    /// </summary>
    public void GenerateBlocks()
    {
        BattleSettings settings = BattleManager.getInstance().Settings;
        EBattleType battleType = BattleManager.getInstance().BattleType;
        Dictionary<int, int> dic = new Dictionary<int, int>();
        if (battleType == EBattleType.Normal)
        {
            dic.Add(1, (int)settings.Weight_1);
            dic.Add(2, (int)settings.Weight_2);
            dic.Add(4, (int)settings.Weight_4);
            dic.Add(8, (int)settings.Weight_8);
            this.DoAutoMixed(dic, false);
        }
        else if (battleType == EBattleType.Auto)
        {
            dic.Add(1, (int)settings.Weight_1);
            dic.Add(2, (int)settings.Weight_2);
            dic.Add(4, (int)settings.Weight_4);
            dic.Add(8, (int)settings.Weight_8);
        }
        else if (battleType == EBattleType.Building)
        {
            this.DoAutoMixed(dic, true);
        }

        int total = 0;
        dic.Values.ForEach(item => { total += item; });

        int childCount = this.transform.childCount;
        for (int index = 0; index < childCount; index++)
        {
            Transform child = this.transform.GetChild(index);
            TetrisBlock block = BattleManager.getInstance().CreateBlock(child);
            int num = this.GetRandomNumber(dic, total);
            block.InitData(num, this, index);
            block.EnableTrigger(true);
            block.EnableRigidbody(false);
            block.transform.localPosition = Vector3.zero;
            this.TetrisBlocks.Add(block);
        }
    }

    /// <summary>
    /// Adds zero (weight 3) and negative numbers (weight 5 each) as the current score tier's Id
    /// passes set thresholds, e.g. Id 10 adds 0, -1 and -2. With forceAdd, all eight extras are
    /// added. Each key is added once per fresh dictionary, since Dictionary.Add throws on a
    /// duplicate.
    /// </summary>
    private void DoAutoMixed(Dictionary<int, int> dic, bool forceAdd)
    {
        Tuple<ConfigScore, ConfigScore> scoreDuration = BattleManager.getInstance().GetScoreDuration();
        ConfigScore currentScore = scoreDuration.Item1;
        if (currentScore.Id >= 5 || forceAdd)
        {
            dic.Add(0, 3);
        }
        if (currentScore.Id >= 8 || forceAdd)
        {
            dic.Add(-1, 5);
        }
        if (currentScore.Id >= 10 || forceAdd)
        {
            dic.Add(-2, 5);
        }
        if (currentScore.Id >= 14 || forceAdd)
        {
            dic.Add(-3, 5);
        }
        if (currentScore.Id >= 50 || forceAdd)
        {
            dic.Add(-4, 5);
        }
        if (currentScore.Id >= 50 || forceAdd)
        {
            dic.Add(-5, 5);
        }
        if (currentScore.Id >= 90 || forceAdd)
        {
            dic.Add(-6, 5);
        }
        if (currentScore.Id >= 90 || forceAdd)
        {
            dic.Add(-7, 5);
        }
    }

    /// <summary>
    /// Draws from 0 to total-1 and walks the pairs, returning the first key whose running sum of
    /// weights exceeds the draw. With 40, 30, 20 and 10, a draw of 75 passes 40 and 70 and stops at
    /// 100, giving 4. If no key is reached, e.g. all weights are zero, the result stays 1.
    /// </summary>
    private int GetRandomNumber(Dictionary<int, int> dic, int total)
    {
        int randomValue = UnityEngine.Random.Range(0, total);
        int sum = 0;
        int result = 1;
        foreach (KeyValuePair<int, int> pair in dic)
        {
            sum += pair.Value;
            if (randomValue < sum)
            {
                result = pair.Key;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Detaches a merging block, then keeps each remaining block that has at least one side-by-side
    /// neighbour among the rest and frees the others with SetAsSingle. Example: in a straight four,
    /// removing the second block frees the first and keeps the third and fourth. Only direct
    /// adjacency is tested, not whether the kept blocks form one group.
    /// </summary>
    public void Breakdown(TetrisBlock target)
    {
        target.transform.SetParent(null);
        this.TetrisBlocks.Remove(target);

        List<TetrisBlock> remainBlocks = new List<TetrisBlock>();
        int length = this.TetrisBlocks.Count;
        for (int i = 0; i < length; i++)
        {
            TetrisBlock block1 = this.TetrisBlocks[i];
            bool hasNeighbor = false;
            for (int j = 0; j < length; j++)
            {
                TetrisBlock block2 = this.TetrisBlocks[j];
                if (block1.IsNeighbor(block2))
                {
                    hasNeighbor = true;
                    break;
                }
            }

            if (hasNeighbor)
            {
                remainBlocks.Add(block1);
            }
            else
            {
                block1.SetAsSingle();
            }
        }
        
        this.TetrisBlocks = remainBlocks;
        // With nothing left, the piece is removed; otherwise empty slots are destroyed and the
        // collider and outline are rebuilt for the smaller shape.
        if (remainBlocks.Count <= 0)
        {
            ManuallyDestroy();
        }
        else
        {
            this.DestroyEmptyChild();
            this.RecalculatePoligonPoints();
            this.DrawLine();
        }
    }
    
    public void RecalculatePoligonPoints()
    {
        float blockSize = TetrisBlock.BLOCK_WIDTH*BattleManager.getInstance().Settings.BlockSize;
        float space =  TetrisBlock.SPACE;
        BattleHelper.SetPoligonPoints(this.gameObject, blockSize, space);
    }
    
    /// <summary>
    /// Walks from the last child down, so removing a slot does not shift indices still to be
    /// visited; slots holding a block are kept.
    /// </summary>
    public void DestroyEmptyChild()
    {
        for (int i = this.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = this.transform.GetChild(i);
            if (child.childCount <= 0)
            {
                Util.DestroyGameObject(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Unregisters from BattleManager before destroying the object.
    /// </summary>
    public void ManuallyDestroy()
    {
        BattleManager.getInstance().RemovePieces(this);
        Util.DestroyGameObject(this.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Continuous detection is set on every contact, even after landing.
        this._rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        if (this.IsCollided)
        {
            return;
        }
        
        string tag = collision.gameObject.tag;
        // Landing counts on another piece, on the bottom wall, or on a block that is not one of
        // this piece's own.
        if (tag == "TetrisPieces" || tag == "Wall_Bottom")
        {
            this.SetCollided();
        }
        else if (tag == "TetrisBlock" && !IsSelfChild(collision.gameObject))
        {
            this.SetCollided();
        }
    }
    
    /// <summary>
    /// Runs once per piece; later calls return at once. It gives the body the stable gravity and
    /// 0.1 drag used for landed blocks and records EndDropPos. Unless canStartTure is false, it
    /// also asks BattleManager to start a turn.
    /// </summary>
    public void SetCollided(bool canStartTure = true)
    {
        if (this.IsCollided)
        {
            return;
        }
        this.IsCollided = true;
        
        if (this._rigidbody != null)
        {
            this._rigidbody.gravityScale = BattleManager.getInstance().Settings.Gravity_Stable;
            this._rigidbody.drag = 0.1f;
            this._rigidbody.constraints = RigidbodyConstraints2D.None;
        }

        EndDropPos = this.transform.position;

        if (canStartTure)
        {
            StartTurn();
        }
    }

    private bool IsSelfChild(GameObject obj)
    {
        return this.TetrisBlocks.Exists(item => item.gameObject == obj);
    }
    
    private void StartTurn()
    {
        BattleManager.getInstance().StartTurn();
    }

    public Rigidbody2D GetRigidbody()
    {
        return this._rigidbody;
    }
    
    /// <summary>
    /// Input is refused after landing, during a speed-up, or while a rotation tween runs; _isMoving
    /// does not block it.
    /// </summary>
    public bool CanHandle()
    {
        return !IsCollided && !IsSpeedUp && !this._isRotating;
    }
    
    /// <summary>
    /// Drops straight down at 100 units per second with gravity off, remembering where the speed-up
    /// began.
    /// </summary>
    public void SpeedUp()
    {
        if (!CanHandle())
        {
            return;
        }
        IsSpeedUp = true;
        StartSpeedUpPos = this.transform.position;
        this._rigidbody.gravityScale = 0f;
        this._rigidbody.velocity = this._speedUpVelocity;
        this._rigidbody.constraints = RigidbodyConstraints2D.None;
    }
    
    /// <summary>
    /// Moves the body to pos with rotation locked; MoveEnd lifts the lock.
    /// </summary>
    public void Move2ThePosition(Vector2 pos)
    {
        if (!CanHandle())
        {
            return;
        }
        this._rigidbody.constraints = RigidbodyConstraints2D.None;
        this._isMoving = true;
        _rigidbody.freezeRotation = true;
        this._rigidbody.MovePosition(pos);
    }

    public void MoveEnd()
    {
        this._isMoving = false;
        _rigidbody.freezeRotation = false;  
    }
    
    /// <summary>
    /// Turns the piece 90 degrees clockwise over 0.2 s after killing any tween on the body. Landing
    /// mid-turn stops the tween and hands the body back to physics. Kill does not run onComplete,
    /// so the fall is not restarted.
    /// </summary>
    public void Rotate()
    {
        if (!CanHandle())
        {
            return;
        }
        this._isRotating = true;
        _rigidbody.freezeRotation = false;  
        this._rigidbody.DOKill();
        var tween = this._rigidbody.DORotate(-90, 0.2f).SetRelative().SetEase(Ease.Flash);
        this._rigidbody.constraints = RigidbodyConstraints2D.None;
        tween.onUpdate = () =>
        {
            if (this.IsCollided)
            {
                this._isRotating = false;
                
                this._rigidbody.constraints = RigidbodyConstraints2D.None;
                tween.Kill();
            }
        };

        // A finished turn locks horizontal position and, if the piece is still airborne, resumes
        // the fall as StartDrop does.
        tween.onComplete = () =>
        {
            this._isRotating = false;
            this._rigidbody.constraints = RigidbodyConstraints2D.FreezePositionX;
            if (!IsCollided)
            {
                if (BattleManager.getInstance().Settings.IsConstantSpeed)
                {
                    this._rigidbody.velocity = new Vector2(0, -BattleManager.getInstance().Settings.ConstantSpeed);
                }
                else
                {
                    this._rigidbody.gravityScale = BattleManager.getInstance().Settings.Gravity_Drop;
                }
            }
        };
    }

    /// <summary>
    /// Freezes the body and disables the piece's PolygonCollider2D; its blocks' own colliders are
    /// left on.
    /// </summary>
    public void ForceStop()
    {
        this._rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
        this._rigidbody.freezeRotation = true;
        this.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
    }

    /// <summary>
    /// Same speed-based switch as TetrisBlock.Update: discrete at 2 or below, continuous above.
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
