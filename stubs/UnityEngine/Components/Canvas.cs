// Stands in for UnityEngine.Canvas and RenderMode: sorting values only (no rendering).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public string sortingLayerName = "Default";
        public float planeDistance = 100f;
    }
}
