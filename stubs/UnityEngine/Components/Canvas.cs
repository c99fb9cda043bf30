// Stands in for UnityEngine.Canvas: sorting values only (no rendering).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
    }
}
