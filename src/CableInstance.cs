using cakeslice;
using UnityEngine;

// A cable plugged in between two connectors (made by Cable.CreateCableInstance). Its plugs sit
// under the connectors; removing the cable removes them and frees both ends.
public class CableInstance : MonoBehaviour, ISelectable
{
    public PowerConnector m_start;
    public PowerConnector m_end;
    public PartDesc m_desc;
    public bool m_playerChoice;
    public CableMesh m_cableMesh;

    private Case m_case;

    private void Awake()
    {
        m_case = GetComponentInParent<Case>();
    }

    // Loaded cables take their final shape at once.
    public void SnapToInstalled()
    {
        if (m_cableMesh)
        {
            m_cableMesh.Build();
        }
    }

    public void SetHighlighted(bool highlighted)
    {
        CBlocker.Highlight(gameObject, highlighted, CustomOutline.REMOVABLE);
    }

    public void SetSelected(bool selected, bool showBlockingState)
    {
        SetHighlighted(selected);
    }

    private void OnDestroy()
    {
        foreach (PowerConnector end in new[] { m_start, m_end })
        {
            if (!end)
            {
                continue;
            }
            end.SetConnected(false);
            foreach (Plug plug in end.GetComponentsInChildren<Plug>(true))
            {
                if (plug.m_cable == gameObject)
                {
                    Destroy(plug.gameObject);
                }
            }
        }
        if (m_case)
        {
            m_case.currentCables.Remove(this);
        }
    }
}
