/*
 * At start, also in edit mode, puts this object's TextMesh renderer on the configured sorting
 * layer and order.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshSort:MonoBehaviour
{
    public string LayerName = "WorldText";
    public int SortingOrder = 99;
    
    private void Start()
    {
        TextMesh tMesh = this.GetComponent<TextMesh>();
        MeshRenderer render = tMesh.GetComponent<MeshRenderer>();

        render.sortingLayerName = this.LayerName;
        render.sortingOrder = this.SortingOrder;
    }
}
