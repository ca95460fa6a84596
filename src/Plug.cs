using cakeslice;
using UnityEngine;

// One end of a cable, sitting in a PowerConnector; m_cable is the cable's object (CableInstance).
public class Plug : MonoBehaviour, ISelectable
{
    public GameObject m_cable;
    [Tooltip("Where the cable leaves the plug; the plug itself when empty")]
    public Transform m_cablePoint;
    [Tooltip("The plug's pin positions, one per CableDesc pin-out entry")]
    public Transform[] m_pins = new Transform[0];

    // Pulls the whole cable out: both plugs go and both connectors come free.
    public void Unplug()
    {
        if (m_cable)
        {
            DestroyImmediate(m_cable);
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
}
