// Stand-in for Unity's Transform and RectTransform: the object tree and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        public bool hasChanged { get; set; }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; hasChanged = true; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.m_parent != null) { t = t.m_parent; } return t; } }
        public int childCount { get { return m_children.Count; } }

        public Vector3 TransformPoint(Vector3 _p)
        {
            Vector3 q = m_localRotation * Vector3.Scale(m_localScale, _p) + m_localPosition;
            return m_parent == null ? q : m_parent.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 _p)
        {
            Vector3 q = m_parent == null ? _p : m_parent.InverseTransformPoint(_p);
            q = Quaternion.Inverse(m_localRotation) * (q - m_localPosition);
            return new Vector3(Div(q.x, m_localScale.x), Div(q.y, m_localScale.y), Div(q.z, m_localScale.z));
        }

        private static float Div(float _a, float _b) { return _b == 0f ? 0f : _a / _b; }

        public Vector3 TransformDirection(Vector3 _d) { return rotation * _d; }
        public Vector3 InverseTransformDirection(Vector3 _d) { return Quaternion.Inverse(rotation) * _d; }

        public void SetPositionAndRotation(Vector3 _position, Quaternion _rotation)
        {
            position = _position;
            rotation = _rotation;
        }

        public void Rotate(Vector3 _eulers, Space _space = Space.Self)
        {
            Quaternion q = Quaternion.Euler(_eulers);
            if (_space == Space.Self)
            {
                localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float _x, float _y, float _z) { Rotate(new Vector3(_x, _y, _z)); }

        public void Rotate(Vector3 _axis, float _angle)
        {
            localRotation = m_localRotation * Quaternion.AngleAxis(_angle, _axis);
        }

        public void RotateAround(Vector3 _point, Vector3 _axis, float _angle)
        {
            Quaternion q = Quaternion.AngleAxis(_angle, _axis);
            position = _point + q * (position - _point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 _worldPosition) { LookAt(_worldPosition, Vector3.up); }

        public void LookAt(Vector3 _worldPosition, Vector3 _worldUp)
        {
            Vector3 dir = _worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir, _worldUp);
            }
        }

        public void LookAt(Transform _target) { LookAt(_target.position); }

        public void SetParent(Transform _parent) { SetParent(_parent, true); }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if (_parent == m_parent)
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = m_gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = _parent;
            if (_parent != null)
            {
                _parent.m_children.Add(this);
                if (_parent.m_gameObject.m_scene != m_gameObject.m_scene)
                {
                    foreach (Transform t in Walk(true))
                    {
                        t.m_gameObject.m_scene = _parent.m_gameObject.m_scene;
                    }
                }
            }
            if (_worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            hasChanged = true;
            bool isActive = m_gameObject.activeInHierarchy;
            if (wasActive != isActive)
            {
                UnityStandIn.Engine.OnHierarchyActiveChanged(m_gameObject, isActive);
            }
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int _index) { return m_children[_index]; }

        /// <summary>
        /// A root Transform always reports 0 in this stub; Unity gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }

        /// <summary>
        /// For a root Transform this does nothing, while Unity reorders the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int _index)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(Mathf.Clamp(_index, 0, m_parent.m_children.Count), this);
            }
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public bool IsChildOf(Transform _parent)
        {
            for (Transform t = this; t != null; t = t.m_parent)
            {
                if (t == _parent)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string _path)
        {
            Transform t = this;
            foreach (string part in _path.Split('/'))
            {
                t = t.m_children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }

        internal IEnumerable<Transform> Walk(bool _includeInactive)
        {
            if (!_includeInactive && !m_gameObject.activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform c in m_children.ToArray())
            {
                if (_includeInactive || c.m_gameObject.activeSelf)
                {
                    foreach (Transform d in c.Walk(_includeInactive))
                    {
                        yield return d;
                    }
                }
            }
        }

        internal void ReplaceWith(Transform _other)
        {
            GameObject go = m_gameObject;
            _other.m_gameObject = go;
            _other.m_localPosition = m_localPosition;
            _other.m_localRotation = m_localRotation;
            _other.m_localScale = m_localScale;
            _other.m_parent = m_parent;
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = _other;
            }
            foreach (Transform c in m_children)
            {
                c.m_parent = _other;
                _other.m_children.Add(c);
            }
            go.m_components[go.m_components.IndexOf(this)] = _other;
            go.m_transform = _other;
            m_destroyed = true;
        }

        internal void CopyLocal(Transform _from)
        {
            m_localPosition = _from.m_localPosition;
            m_localRotation = _from.m_localRotation;
            m_localScale = _from.m_localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// anchoredPosition, like the other RectTransform values, is kept apart from localPosition,
        /// so setting it moves nothing; in Unity it moves the transform's local position.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform p = m_parent as RectTransform;
                if (p != null)
                {
                    Vector2 ps = p.rect.size;
                    size += Vector2.Scale(ps, anchorMax - anchorMin);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        internal void CopyRect(RectTransform _from)
        {
            anchorMin = _from.anchorMin;
            anchorMax = _from.anchorMax;
            anchoredPosition = _from.anchoredPosition;
            sizeDelta = _from.sizeDelta;
            pivot = _from.pivot;
        }
    }
}
