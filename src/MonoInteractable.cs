/*
 * Default IInteractable. It counts as active while the component is active and enabled, offers no
 * interactions and is always selectable. GetInteractionsForWOCState forwards to GetInteractions,
 * and SetHighlighted forwards to SetSelected. Selection is shown with CustomOutline components on
 * the renderers.
 */
using System.Collections.Generic;
using cakeslice;
using UnityEngine;

// Base of the workshop's things the player looks at and acts on; subclasses supply the interactions.
public class MonoInteractable : MonoBehaviour, IInteractable
{
    public GameObject m_interactionVisuals;
    public int m_priority;

    public int GetPriority()
    {
        return m_priority;
    }

    public bool IsActive()
    {
        return isActiveAndEnabled;
    }

    public virtual List<WorldInteraction> GetInteractions()
    {
        return new List<WorldInteraction>();
    }

    public List<WorldInteraction> GetInteractionsForWOCState()
    {
        return GetInteractions();
    }

    // Outlines the interaction visuals (or the whole object) while selected.
    public virtual void SetSelected(bool selected)
    {
        // Falls back to the object itself when no visuals are assigned.
        GameObject visuals = m_interactionVisuals ? m_interactionVisuals : gameObject;
        foreach (Renderer renderer in visuals.GetComponentsInChildren<Renderer>())
        {
            CustomOutline outline = renderer.GetComponent<CustomOutline>();
            if (!outline)
            {
                // Deselecting never adds outlines, since a renderer without one has nothing to
                // switch off.
                if (!selected)
                {
                    continue;
                }
                // An outline is added on first selection and only toggled after that, so repeated
                // selection reuses it.
                outline = renderer.gameObject.AddComponent<CustomOutline>();
                outline.color = CustomOutline.REMOVABLE;
            }
            outline.enabled = selected;
        }
    }

    public void SetHighlighted(bool highlighted)
    {
        SetSelected(highlighted);
    }

    public virtual bool WhileSelected()
    {
        return true;
    }

    public virtual bool AvailableForSelection()
    {
        return true;
    }

    public virtual void OnMouseWheel(float dir)
    {
    }
}
