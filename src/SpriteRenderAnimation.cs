using UnityEngine;

/// <summary>
/// 序列帧动画组件：战斗对象池生成物体时把它移除，游戏里没有别的地方用它，所以这里不带成员
/// </summary>
public class SpriteRenderAnimation : MonoBehaviour
{
}
