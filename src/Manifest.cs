/*
 * Lists parts as stored-component rows in a scroll view, replacing any previous rows, and offers a
 * back action that returns to the previous game state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Manifest : MonoBehaviour
{
    public ScrollRect m_itemList;
    public StoredComponent m_itemPrefab;
	
    public void Init(IEnumerable<PartInstance> parts, bool _showBroken = false)
    {
        foreach (Transform child in m_itemList.content)
        {
            Destroy(child.gameObject);
        }

        foreach (var part in parts)
        {
            // Parts are flagged as broken only when _showBroken is set.
            Instantiate(m_itemPrefab, m_itemList.content).Init(part.GetPart(), _showBroken && part.IsBroken());
        }
    }
    
    public void OnBack()
    {
        GameController.Get().GoToPreviousState();
    }
}
