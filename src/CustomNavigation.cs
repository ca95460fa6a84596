using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A list whose items are made at run time: selecting the list selects its first item.
public class CustomNavigation : NavigateChildren
{
    public void OnSelect(BaseEventData _eventData)
    {
        UpdateNavigation();
        Selectable first = GetComponentInChildren<Selectable>();
        if (first != null && EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(first.gameObject);
        }
    }
}
