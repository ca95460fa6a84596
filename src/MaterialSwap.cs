/*
 * Builds a part variant from another part's model: ApplyMaterialSwaps maps each renderer material
 * found in m_from to the m_to entry at the same index, and ApplyObjectSwaps switches named
 * children on or off, inactive children included.
 */
using System.Linq;
using UnityEngine;

// A part variant made from another part's model: materials replaced by others, child objects
// shown or hidden by name.
public class MaterialSwap : MonoBehaviour
{
    public Material[] m_from = new Material[0];
    public Material[] m_to = new Material[0];
    public string[] m_show = new string[0];
    public string[] m_hide = new string[0];

    public void ApplyMaterialSwaps(GameObject _obj)
    {
        foreach (Renderer renderer in _obj.GetComponentsInChildren<Renderer>(true))
        {
            // A material missing from m_from, or whose index is past the end of m_to, is kept as
            // it is.
            renderer.sharedMaterials = renderer.sharedMaterials.Select(x => { int i = System.Array.IndexOf(m_from, x); return i >= 0 && i < m_to.Length ? m_to[i] : x; }).ToArray();
        }
    }

    public void ApplyObjectSwaps(GameObject _obj)
    {
        foreach (Transform child in _obj.GetComponentsInChildren<Transform>(true))
        {
            if (m_show.Contains(child.name) || m_hide.Contains(child.name))
            {
                // A name in both lists ends up shown.
                child.gameObject.SetActive(m_show.Contains(child.name));
            }
        }
    }
}
