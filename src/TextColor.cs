/*
 * On start, including in edit mode, colors the sibling Text from index type.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextColor : MonoBehaviour
{
    public int type;
    void Start()
    {
        transform.GetComponent<Text>().color = TextColorHelper.GetColorByIndex(type);
    }
}
