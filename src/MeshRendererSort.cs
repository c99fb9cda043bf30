/*
 * Empty component flagged to run in edit mode; it adds no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshRendererSort : MonoBehaviour
{
}
