// Stands in for UnityEngine.LineRenderer: keeps its points and widths (no rendering).
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public int numCornerVertices, numCapVertices;

        public int positionCount
        {
            get => _positions.Length;
            set
            {
                var p = new Vector3[Mathf.Max(0, value)];
                System.Array.Copy(_positions, p, Mathf.Min(p.Length, _positions.Length));
                _positions = p;
            }
        }

        /// <summary>
        /// An index outside positionCount throws here, whereas Unity logs an error instead.
        /// </summary>
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];

        public void SetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, _positions.Length);
            System.Array.Copy(positions, _positions, n);
        }
    }
}
