using System;
using cakeslice;
using UnityEngine;

// A port on a water-cooling part (reservoir, radiator, block, water-cooled GPU) that takes one pipe;
// it points (forward) the way a pipe leaves it.
public class WaterConnector : MonoBehaviour, ISelectable
{
    [NonSerialized] public WaterPipe m_pipe;

    public bool IsConnected()
    {
        return m_pipe;
    }

    public void SetHighlighted(bool highlighted)
    {
        CBlocker.Highlight(gameObject, highlighted, CustomOutline.REMOVABLE);
    }

    public void SetSelected(bool selected, bool showBlockingState)
    {
        SetHighlighted(selected);
    }

    // A pipe cannot outlive a part it runs to.
    private void OnDestroy()
    {
        if (m_pipe)
        {
            Destroy(m_pipe.gameObject);
        }
    }
}
