using UnityEngine;

[ExecuteInEditMode]
public class TextMeshSort:MonoBehaviour
{
    public string LayerName = "WorldText";
    public int SortingOrder = 99;
    
    private void Start()
    {
        TextMesh tMesh = (TextMesh)this.GetComponent<TextMesh>();
        MeshRenderer render = (MeshRenderer) tMesh.GetComponent<MeshRenderer>();

        render.sortingLayerName = this.LayerName;
        render.sortingOrder = this.SortingOrder;
    }
}
