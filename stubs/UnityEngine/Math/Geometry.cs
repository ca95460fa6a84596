// Stand-in for Unity's Rect, Bounds, Ray, Plane and Resolution: 2D rectangles, boxes, rays, planes and screen modes.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }

        /// <summary>
        /// With a negative width this gives the smaller edge: x 10 and width -4 give xMin 6 and
        /// xMax 10, while Unity's xMin is x itself and its xMax is x + width; y works the same way.
        /// </summary>
        public float xMin { get { return Mathf.Min(x, x + width); } }
        public float xMax { get { return Mathf.Max(x, x + width); } }
        public float yMin { get { return Mathf.Min(y, y + height); } }
        public float yMax { get { return Mathf.Max(y, y + height); } }
        public Vector2 size { get { return new Vector2(width, height); } }
        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
    }

    [Serializable]
    public struct Bounds
    {
        private Vector3 m_center;
        private Vector3 m_extents;

        public Bounds(Vector3 _center, Vector3 _size) { m_center = _center; m_extents = _size * 0.5f; }

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
        public Vector3 extents { get { return m_extents; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        public void Encapsulate(Bounds _b)
        {
            Vector3 lo = min, hi = max, blo = _b.min, bhi = _b.max;
            lo = new Vector3(Mathf.Min(lo.x, blo.x), Mathf.Min(lo.y, blo.y), Mathf.Min(lo.z, blo.z));
            hi = new Vector3(Mathf.Max(hi.x, bhi.x), Mathf.Max(hi.y, bhi.y), Mathf.Max(hi.z, bhi.z));
            m_extents = (hi - lo) * 0.5f;
            m_center = lo + m_extents;
        }
    }

    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 _origin, Vector3 _direction) { m_origin = _origin; m_direction = _direction.normalized; }

        public Vector3 origin { get { return m_origin; } }
        public Vector3 direction { get { return m_direction; } }
    }

    public struct Plane
    {
        private Vector3 m_normal;
        private float m_distance;

        public Plane(Vector3 _inNormal, Vector3 _inPoint)
        {
            m_normal = _inNormal.normalized;
            m_distance = -Vector3.Dot(m_normal, _inPoint);
        }

        public Vector3 normal { get { return m_normal; } }

        public bool Raycast(Ray _ray, out float _enter)
        {
            float along = Vector3.Dot(_ray.direction, m_normal);
            float toPlane = -Vector3.Dot(_ray.origin, m_normal) - m_distance;
            if (Mathf.Approximately(along, 0f))
            {
                _enter = 0f;
                return false;
            }
            _enter = toPlane / along;
            return _enter > 0f;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }
}
