/*
 * Lists the building-mode variants. Each load builds one Sol_BuildingItems card per block count
 * under Tran_Items, and the back button returns to the previous window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Page_Building : UIBase
{
    /// <summary>
    /// Cards created by the last LoadItems, in the order 20, 50, 200, 1000.
    /// </summary>
    private List<Sol_BuildingItems> _items = new List<Sol_BuildingItems>();
    
    #region 自动生成

    //Auto Generate Code Start By UIMemberGen
    public MyButton Btn_Back;
    public Transform Tran_Items;
    //Auto Generate Code End By UIMemberGen

    #endregion

    #region 初始化
    
    protected override void OnLoadedUIObj()
    {
        // bind btn click evt
        Btn_Back.onClick.AddListener(() => ReturnBack());
    }

    public override void InitData(params object[] args)
    {
        LoadItems();
    }

    protected override void OnReshowAndRefocus()
    {
        // Rebuilding whenever the window comes back refreshes each card's best height from user
        // data.
        LoadItems();
    }

    private void LoadItems()
    {
        // Clearing the list and destroying the children first means repeated calls replace the
        // four cards instead of adding more.
        _items.Clear();
        Tran_Items.DestroyAllChild();
        _items.Add(LoadSingleItems(20));
        _items.Add(LoadSingleItems(50));
        _items.Add(LoadSingleItems(200));
        _items.Add(LoadSingleItems(1000));
    }

    private Sol_BuildingItems LoadSingleItems(int count)
    {
        // Each card is instantiated under Tran_Items, then given its block count.
        var items = Sol_BuildingItems.Initialization("Sol_BuildingItems",
            Tran_Items);
        items.InitData(count);
        return items;
    }

    #endregion
    
    #region 固定方法，代码自动生成代码写在这个中间
    protected override void OnRelease()
    {
    }
    #endregion
    
    #region 动态创建节点方法
    // 动态加载节点必须调用方法
    protected override void OnAutoLoadedUIObj()
    {
        Btn_Back = transform.Find("SafePanel/TopLeft/Btn_Back").GetComponent<MyButton>();
        Tran_Items = transform.Find("SafePanel/Tran_Items").GetComponent<Transform>();
        OnLoadedUIObj();
    }
    protected override void OnAutoRelease()
    {
        OnRelease();
        Btn_Back = null;
        Tran_Items = null;
    }
    #endregion
}
