// Stand-in for Unity's Physics, RaycastHit and colliders: no solver; a camera ray hits what the player looks at, boxes overlap for real.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The collider's box in its own space; rotations are kept when it is turned into world bounds.
        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

        public Bounds bounds { get { return Renderer.WorldBounds(transform, LocalBox()); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class MeshCollider : Collider
    {
        internal override Bounds LocalBox()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.LocalBounds() : new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Height is a fixed 2 here, while Unity's CharacterController has a settable height
        /// property.
        /// </summary>
        private const float c_height = 2f;

        public float radius { get; set; } = 0.5f;
        public float skinWidth { get; set; } = 0.08f;

        internal override Bounds LocalBox() { return new Bounds(Vector3.zero, new Vector3(radius * 2f, c_height, radius * 2f)); }

        // Nothing blocks the move.
        public void Move(Vector3 _motion) { transform.position = transform.position + _motion; }
    }

    public static class Physics
    {
        private const int c_defaultRaycastLayers = ~(1 << 2);
        private static readonly List<Ray> s_cameraRays = new List<Ray>();

        public static bool autoSimulation { get; set; } = true;

        /// <summary>
        /// Does nothing here, so stepping by hand moves no body, while Unity's Simulate advances
        /// the physics scene by the step.
        /// </summary>
        public static void Simulate(float _step) { }

        private static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        // Trigger volumes: a character controller whose box enters or leaves a trigger collider's box
        // sends OnTriggerEnter/OnTriggerExit to the scripts of both objects, once a frame.
        internal static void StepTriggers()
        {
            List<Collider> colliders = new List<Collider>(Object.FindObjectsOfType<Collider>());
            List<Collider> triggers = colliders.FindAll(c => c.enabled && c.isTrigger);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider mover in colliders)
            {
                if (mover is CharacterController && mover.enabled)
                {
                    foreach (Collider trigger in triggers)
                    {
                        if (Overlap(trigger.bounds, mover.bounds))
                        {
                            now.Add((trigger, mover));
                        }
                    }
                }
            }
            foreach ((Collider, Collider) pair in now)
            {
                if (!s_touching.Contains(pair))
                {
                    Engine.SendMessage(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
                    Engine.SendMessage(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
                }
            }
            foreach ((Collider, Collider) pair in s_touching)
            {
                if (!now.Contains(pair) && pair.Item1 && pair.Item2)
                {
                    Engine.SendMessage(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
                    Engine.SendMessage(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
                }
            }
            s_touching = now;
        }

        private static bool Overlap(Bounds _a, Bounds _b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (_a.min[i] > _b.max[i] || _b.min[i] > _a.max[i])
                {
                    return false;
                }
            }
            return true;
        }

        // Rays made by a camera are the player's eye; only they can hit what the player looks at.
        internal static void AddCameraRay(Ray _ray)
        {
            s_cameraRays.Add(_ray);
            if (s_cameraRays.Count > 16)
            {
                s_cameraRays.RemoveAt(0);
            }
        }

        private static bool Hit(Ray _ray, int _mask, out RaycastHit _hit)
        {
            _hit = default(RaycastHit);
            GameObject target = Engine.LookedAt;
            if (!target || !target.activeInHierarchy || !s_cameraRays.Exists(r => r.origin == _ray.origin && r.direction == _ray.direction))
            {
                return false;
            }
            Collider[] colliders = target.GetComponentsInChildren<Collider>();
            Collider hit = System.Array.Find(colliders, c => c.enabled && (_mask & (1 << c.gameObject.layer)) != 0);
            if (hit == null && (colliders.Length > 0 || (_mask & (1 << target.layer)) == 0))
            {
                return false;
            }
            // An object on a layer in the mask that has no colliders at all still counts as hit,
            // with a null collider, while Unity reports hits only on colliders.
            Transform t = hit != null ? hit.transform : target.transform;
            // The hit point is the transform's position, not the spot where the ray meets the
            // collider's surface as in Unity.
            _hit = new RaycastHit { collider = hit, transform = t, point = t.position, distance = Vector3.Distance(_ray.origin, t.position) };
            return true;
        }

        /// <summary>
        /// The distance limit is ignored here, unlike Unity, which skips hits farther than it.
        /// </summary>
        public static bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _maxDistance, int _layerMask)
        {
            return Hit(_ray, _layerMask, out _hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray _ray, float _maxDistance)
        {
            // Gives at most one hit and no distance limit, while Unity returns every collider
            // along the ray within the distance.
            return Hit(_ray, c_defaultRaycastLayers, out RaycastHit hit) ? new[] { hit } : new RaycastHit[0];
        }

        public static int RaycastNonAlloc(Ray _ray, RaycastHit[] _results, float _maxDistance, int _layerMask)
        {
            if (_results.Length == 0 || !Hit(_ray, _layerMask, out RaycastHit hit))
            {
                return 0;
            }
            _results[0] = hit;
            return 1;
        }

        public static int RaycastNonAlloc(Vector3 _origin, Vector3 _direction, RaycastHit[] _results, float _maxDistance, int _layerMask)
        {
            return RaycastNonAlloc(new Ray(_origin, _direction), _results, _maxDistance, _layerMask);
        }

        // Overlap of the two colliders' boxes placed at the given poses, axis-aligned (their turn is left out):
        // the direction to move A out of B along the axis of least overlap, and that overlap.
        public static bool ComputePenetration(Collider _a, Vector3 _posA, Quaternion _rotA, Collider _b, Vector3 _posB, Quaternion _rotB, out Vector3 _direction, out float _distance)
        {
            _direction = Vector3.zero;
            _distance = 0f;
            Bounds a = Placed(_a, _posA, _rotA), b = Placed(_b, _posB, _rotB);
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float overlap = a.extents[i] + b.extents[i] - Mathf.Abs(a.center[i] - b.center[i]);
                if (overlap <= 0f)
                {
                    _distance = 0f;
                    return false;
                }
                if (axis < 0 || overlap < _distance)
                {
                    axis = i;
                    _distance = overlap;
                }
            }
            _direction = (axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward) * (a.center[axis] >= b.center[axis] ? 1f : -1f);
            return true;
        }

        private static Bounds Placed(Collider _c, Vector3 _position, Quaternion _rotation)
        {
            Bounds local = _c.LocalBox();
            Vector3 scale = _c.transform.lossyScale;
            Vector3 size = Vector3.Scale(local.size, scale);
            return new Bounds(_position + _rotation * Vector3.Scale(local.center, scale), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
        }
    }
}
