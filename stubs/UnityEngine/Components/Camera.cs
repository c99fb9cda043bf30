// Stands in for UnityEngine.Camera: an orthographic view on the screen (no rendering).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera tagged MainCamera on an active object, as Unity does.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        // Plain orthographic math around the camera's position (the camera is not rotated).
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            float x = c.x + (p.x / Screen.width - 0.5f) * 2f * halfW;
            float y = c.y + (p.y / Screen.height - 0.5f) * 2f * halfH;
            return new Vector3(x, y, c.z + p.z);
        }
    }
}
