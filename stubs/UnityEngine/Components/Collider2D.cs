// Stands in for UnityEngine.Collider2D, BoxCollider2D, PolygonCollider2D, EdgeCollider2D, Collision2D and Physics2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // Half the collider's extent in world units, for Physics2D's overlap test.
        internal virtual float HalfExtent => 0f;

        internal static float MaxAbsScale(Transform t)
        {
            var s = t.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;
        internal override float HalfExtent => Mathf.Max(size.x, size.y) / 2f * MaxAbsScale(transform) + edgeRadius;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float HalfExtent => radius * MaxAbsScale(transform);
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> _paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public Vector2[] points
        {
            get => _paths.Count > 0 ? _paths[0] : new Vector2[0];
            set { if (_paths.Count == 0) _paths.Add(value); else _paths[0] = value; }
        }

        internal override float HalfExtent
        {
            get
            {
                float r = 0;
                foreach (var path in _paths) foreach (var p in path) r = Mathf.Max(r, p.magnitude);
                return r * MaxAbsScale(transform);
            }
        }

        protected internal override void OnStandInCloned() => _paths = new List<Vector2[]>(_paths);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
    }

    // What one side of a contact sees: gameObject/collider/rigidbody are the other side's.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        internal GameObject fallbackGameObject;
        // As Unity: the other body's object, else the other collider's.
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : fallbackGameObject;
    }

    public static class Physics2D
    {
        // Answers from collider positions: each enabled collider on an active object whose position
        // (plus offset) lies within radius + its half extent.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            var result = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var p = c.transform.position;
                var center = new Vector2(p.x + c.offset.x, p.y + c.offset.y);
                // Each collider counts as a circle of its half extent around its offset centre,
                // with no rotation, so boxes and polygons reach farther than their shape and edges
                // count only their centre; Unity tests the real shapes.
                if (Vector2.Distance(center, point) <= radius + c.HalfExtent) result.Add(c);
            }
            return result.ToArray();
        }
    }
}
