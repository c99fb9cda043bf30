using UnityEngine;

/// <summary>
/// 序列帧动画：按固定间隔轮换同一物体上SpriteRenderer的图片
/// </summary>
public class SpriteRenderAnimation : MonoBehaviour
{
    #region 字段

    public Sprite[] Sprites;

    //每帧间隔(秒)
    public float Interval = 0.1f;

    public bool Loop = true;

    private SpriteRenderer _spriteRenderer;
    private int _index;
    private float _timer;

    #endregion

    #region 方法

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (_spriteRenderer == null || Sprites == null || Sprites.Length == 0)
        {
            return;
        }

        _timer += Time.deltaTime;
        if (_timer < Interval)
        {
            return;
        }

        _timer = 0;
        _index++;
        if (_index >= Sprites.Length)
        {
            if (!Loop)
            {
                return;
            }

            _index = 0;
        }

        _spriteRenderer.sprite = Sprites[_index];
    }

    #endregion
}
