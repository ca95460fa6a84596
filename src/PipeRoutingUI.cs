using UnityEngine;
using UnityEngine.UI;

// The pipe-routing panel of the bench UI: accept, undo and the bend / remove-corner mode buttons.
public class PipeRoutingUI : MonoBehaviour
{
    public Button m_accept;
    public Button m_undo;
    public WorkingOnPCButton m_bend;
    public WorkingOnPCButton m_removeCorner;
}
