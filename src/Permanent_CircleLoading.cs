/*
 * Loading spinner kept as a singleton window. Awake finds the circle image, and each frame Update
 * turns it a fixed 3 degrees about its local Z axis.
 */
using UnityEngine;
using UnityEngine.UI;

// 此UI窗口是常驻窗口，无须打开，始终存在
public class Permanent_CircleLoading : SingletonWindow<Permanent_CircleLoading>, ISingletonWindow
{
    /// <summary>
    /// Degrees added per Update call, so the spin speed follows the frame rate.
    /// </summary>
    private const float ROTATE_SPEED = 3f;
    
    #region 自动生成

    //Auto Generate Code Start By UIMemberGen
    public Image Img_Circle;
    //Auto Generate Code End By UIMemberGen

    #endregion

    #region 初始化
    
    private void OnLoadedUIObj()
    {
        WindowType = EWindowType.Internet;
    }

    private void Update()
    {
        Img_Circle.transform.Rotate(Vector3.forward, ROTATE_SPEED);
    }

    #endregion

    #region 固定方法，代码自动生成代码写在这个中间
    private void OnRelease()
    {
    }
    #endregion

    #region 单例创建节点，非动态创建节点，不可删除 
    protected override void Awake()
    {
        // base.Awake runs before the image lookup and OnLoadedUIObj.
        base.Awake();
        Img_Circle = transform.Find("Img_Circle").GetComponent<Image>();
        OnLoadedUIObj();
    }

    private void OnDestroy()
    {
        OnRelease();
        Img_Circle = null;
    }
    #endregion
}
