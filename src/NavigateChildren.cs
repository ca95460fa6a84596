using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Links the first usable control of each active child to the ones above and below it, in child order.
public class NavigateChildren : MonoBehaviour
{
    public void UpdateNavigation()
    {
        List<Selectable> list = new List<Selectable>();
        foreach (Transform child in transform)
        {
            Selectable s = child.gameObject.activeSelf ? child.GetComponentInChildren<Selectable>() : null;
            if (s != null && s.interactable)
            {
                list.Add(s);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].navigation = new Navigation
            {
                selectOnUp = i > 0 ? list[i - 1] : null,
                selectOnDown = i + 1 < list.Count ? list[i + 1] : null
            };
        }
    }
}
