using UnityEngine;

// On the CPU part: whether thermal paste is on it (m_paste shows it).
public class CPU : MonoBehaviour
{
    public GameObject m_paste;
    [SerializeField] private bool m_thermalPaste;

    public void SetThermalPasteState(bool _applied = true)
    {
        m_thermalPaste = _applied;
        if (m_paste)
        {
            m_paste.SetActive(_applied);
        }
    }

    public bool IsThermalPasteApplied()
    {
        return m_thermalPaste;
    }
}
