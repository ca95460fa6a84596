using System.Collections.Generic;
using cakeslice;
using UnityEngine;

// Something the player opens and closes by hand: a latch, clip, lever or hinged panel. It swings
// (m_openEuler) or slides (m_openOffset) between closed and open over m_animationTime, and will
// not move while a slot in m_blockedBy holds a part. Listed in a slot's blockers it holds that
// slot's part in while closed.
public class CPin : CBlocker, ISelectable, IPin
{
    public PinName m_uiName;
    public bool m_open;
    public float m_animationTime = 0.4f;
    public Vector3 m_openEuler;
    public Vector3 m_openOffset;
    public List<Slot> m_blockedBy = new List<Slot>();

    private Vector3 m_closedPosition;
    private Quaternion m_closedRotation;
    private bool m_opening;
    private float m_animationStart = -1f;

    protected void Awake()
    {
        m_closedPosition = transform.localPosition;
        m_closedRotation = transform.localRotation;
        if (m_open)
        {
            Pose(1f);
        }
    }

    public string GetUIName()
    {
        return ("Pins/" + m_uiName).Localized();
    }

    public bool IsOpen()
    {
        return m_open;
    }

    public bool IsAnimating()
    {
        return m_animationStart >= 0f;
    }

    public void TogglePin()
    {
        if (IsAnimating())
        {
            return;
        }
        List<Slot> blockers = m_blockedBy.FindAll(x => x && x.IsBlocking(null));
        if (blockers.Count > 0)
        {
            blockers.ForEach(x => x.ShowBlocking(true));
            return;
        }
        m_opening = !m_open;
        m_animationStart = Time.time;
        if (Pin.s_onPinStartAnimating != null)
        {
            Pin.s_onPinStartAnimating(this);
        }
    }

    // Opened at once, with no animation or events (a saved PC being rebuilt).
    public void PopOpen()
    {
        m_open = true;
        m_animationStart = -1f;
        Pose(1f);
    }

    public void ReplaceBlocker(Slot oldSlot, Slot newSlot)
    {
        int i = m_blockedBy.IndexOf(oldSlot);
        if (i >= 0)
        {
            m_blockedBy[i] = newSlot;
        }
    }

    protected void Update()
    {
        if (!IsAnimating())
        {
            return;
        }
        float t = m_animationTime > 0f ? Mathf.Clamp01((Time.time - m_animationStart) / m_animationTime) : 1f;
        Pose(m_opening ? t : 1f - t);
        if (t >= 1f)
        {
            m_open = m_opening;
            m_animationStart = -1f;
            if (Pin.s_onPinChange != null)
            {
                Pin.s_onPinChange(this);
            }
        }
    }

    private void Pose(float _open)
    {
        transform.localPosition = m_closedPosition + m_openOffset * _open;
        transform.localRotation = m_closedRotation * Quaternion.Euler(m_openEuler * _open);
    }

    public override bool IsBlocking(Slot checkingFor)
    {
        return !m_open || IsAnimating();
    }

    public void SetHighlighted(bool highlighted)
    {
        Highlight(gameObject, highlighted, CustomOutline.REMOVABLE);
    }

    public void SetSelected(bool selected, bool showBlockingState)
    {
        bool blocked = m_blockedBy.Exists(x => x && x.IsBlocking(null));
        Highlight(gameObject, selected, blocked ? CustomOutline.NOT_REMOVABLE : CustomOutline.REMOVABLE);
    }
}
