using UnityEngine;

// The look of a coolant part: the liquid's material, tinted with the coolant's colour.
public class WaterCoolant : MonoBehaviour
{
    public Material m_material;
    public Color m_colour = Color.white;

    public Material GetMaterialInstance(PartDesc _coolant)
    {
        Material material = m_material != null ? new Material(m_material) : new Material(Shader.Find("Standard"));
        material.name = _coolant.m_id;
        material.color = m_colour;
        return material;
    }
}
