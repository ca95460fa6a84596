using UnityEngine;

// The marker drawn where a pipe node would be added, grabbed or removed (CommonUI.PipeNodePreview).
public class PipeNodePreview : MonoBehaviour
{
    public enum Mode
    {
        ASSEMBLY,
        CONTROL,
        REMOVE
    }

    public GameObject m_assembly;
    public GameObject m_control;
    public GameObject m_remove;

    private Mode m_mode;

    public void SetMode(Mode _mode)
    {
        m_mode = _mode;
        GameObject[] icons = { m_assembly, m_control, m_remove };
        for (int i = 0; i < icons.Length; i++)
        {
            if (icons[i])
            {
                icons[i].SetActive(i == (int)m_mode);
            }
        }
    }
}
