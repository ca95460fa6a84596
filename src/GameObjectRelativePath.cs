using System;
using System.Collections.Generic;
using UnityEngine;

// A saved link to an object inside a tree: the name and sibling index of each step from the
// tree's root down to it. A step takes the child at the saved index when its name still matches,
// and otherwise the first child with that name.
[Serializable]
public class GameObjectRelativePath
{
    private string[] m_names;
    private int[] m_indices;

    public GameObjectRelativePath(GameObject _target, GameObject _root)
    {
        List<Transform> steps = new List<Transform>();
        for (Transform t = _target.transform; t != null && t != _root.transform; t = t.parent)
        {
            steps.Insert(0, t);
        }
        m_names = steps.ConvertAll(x => x.name).ToArray();
        m_indices = steps.ConvertAll(x => x.GetSiblingIndex()).ToArray();
    }

    public GameObject GetFor(GameObject _root)
    {
        Transform t = _root.transform;
        for (int i = 0; i < m_names.Length && t != null; i++)
        {
            int index = m_indices[i];
            t = index < t.childCount && t.GetChild(index).name == m_names[i] ? t.GetChild(index) : t.Find(m_names[i]);
        }
        return t != null ? t.gameObject : null;
    }
}
