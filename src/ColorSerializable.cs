/*
 * Copies a Unity Color into four plain float fields so binary saves can hold it, and Get rebuilds
 * a Color from those same components.
 */
using System;
using UnityEngine;

// A colour that the binary saves can hold.
[Serializable]
public class ColorSerializable
{
    public float m_r;
    public float m_g;
    public float m_b;
    public float m_a;

    public ColorSerializable(Color _colour)
    {
        m_r = _colour.r;
        m_g = _colour.g;
        m_b = _colour.b;
        m_a = _colour.a;
    }

    public Color Get()
    {
        return new Color(m_r, m_g, m_b, m_a);
    }
}
