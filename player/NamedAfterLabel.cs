// A prefab's copies take the text of their child label once it is set (an inventory card its part's name, a category button
// its category's), so a click command can tell them apart.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public class NamedAfterLabel : MonoBehaviour
    {
        public string m_label;

        private void Start()
        {
            Transform child = transform.Find(m_label);
            Text label = child != null ? child.GetComponent<Text>() : null;
            if (label != null && label.text.Length > 0)
            {
                name = label.text;
            }
        }
    }
}
