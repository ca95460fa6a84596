using cakeslice;
using UnityEngine;

// Anything that can stop a part going into or out of a slot: slots, pins, connectors, pipes, the case.
public class CBlocker : MonoBehaviour, IBlocker
{
    public Slot.SlotType m_slotType;

    // A plain blocker blocks for as long as it is there.
    public virtual bool IsBlocking(Slot checkingFor)
    {
        return gameObject.activeInHierarchy;
    }

    public bool IsBlocking()
    {
        return IsBlocking(null);
    }

    public virtual void ShowBlocking(bool on)
    {
        Highlight(gameObject, on, CustomOutline.NOT_REMOVABLE);
    }

    public void ShowBlocking()
    {
        ShowBlocking(true);
    }

    // Turns an object's outline on or off in one of the CustomOutline colours.
    public static void Highlight(GameObject _obj, bool _on, int _colour)
    {
        CustomOutline outline = _obj.GetComponent<CustomOutline>();
        if (!outline)
        {
            if (!_on)
            {
                return;
            }
            outline = _obj.AddComponent<CustomOutline>();
        }
        outline.enabled = _on;
        outline.color = _colour;
    }
}
