/*
 * One card in the building-mode list. Initialization creates it from a prefab, attaches this
 * script and wires its texts and click. InitData shows the block count and the stored best height,
 * and a click starts a Building battle with that count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sol_BuildingItems : MonoBehaviour
{
    #region 自动生成

    //Auto Generate Code Start By UIMemberGen
    public Text Txt_Type;
    public Text Txt_Best;
    //Auto Generate Code End By UIMemberGen

    #endregion

    #region 初始化

    private int _count;
    
    private void OnLoadedUIObj()
    {
        GetComponent<MyButton>().onClick.AddListener(OnBtnClick);
    }

    public void InitData(int count)
    {
        _count = count;
        Txt_Type.text = string.Format("{0}块模式", count);
        int highest = 0;
        // The return value is ignored. For a standard dictionary, TryGetValue writes 0 when the
        // count has no record, so the card shows 0.
        SingletonBehaviour<UserDataManager>.instance.UserData.BuildingDatas.TryGetValue(count, out highest);
        Txt_Best.text = string.Format("best: {0} m", highest);
    }

    private void OnBtnClick()
    {
        LogUtil.Log(string.Format("OnBtnClick!!!_count = {0}", _count));
        // Scene arguments are the battle type followed by the stored block count.
        SingletonBehaviour<SceneLoader>.instance.ChangeScene2Battle(
            new object[]{ EBattleType.Building, _count });
    }
    
    public static Sol_BuildingItems Initialization(string assetName, Transform parent = null, bool setFormatTransformInfo = true, bool active = true)
    {
        var gameObj = SingletonBehaviour<ResourceManager>.instance.LoadAsset<GameObject>(assetName);
        gameObj = GameObject.Instantiate(gameObj);
        if (parent != null)
        {
            // SetParent keeps the world position by default. setFormatTransformInfo then resets
            // the local position to zero and the local scale to one.
            gameObj.transform.SetParent(parent);
            if (setFormatTransformInfo)
            {
                gameObj.transform.localPosition = Vector3.zero;
                gameObj.transform.localScale = Vector3.one;
            }
        }
        gameObj.gameObject.SetActive(active);
        
        // The script is added at runtime, so the prefab itself does not need to carry it.
        Sol_BuildingItems scriptInstance = gameObj.AddComponent<Sol_BuildingItems>();
        scriptInstance.Txt_Type = gameObj.transform.Find("Txt_Type").GetComponent<Text>();
        scriptInstance.Txt_Best = gameObj.transform.Find("Txt_Best").GetComponent<Text>();
        scriptInstance.OnLoadedUIObj();
        return scriptInstance;
    }
    

    
    #endregion
}
