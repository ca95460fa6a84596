using UnityEngine;
using UnityEngine.UI;

// One row of a delivery or storage manifest: a part's name and icon, marked when broken.
public class StoredComponent : MonoBehaviour
{
    public Text m_name;
    public Image m_icon;
    public GameObject m_broken;

    public void Init(PartDesc _part, bool _broken)
    {
        if (m_name)
        {
            m_name.text = _part.m_uiName;
        }
        if (m_icon)
        {
            m_icon.sprite = PartsDatabase.GetProductIcon(_part);
        }
        if (m_broken)
        {
            m_broken.SetActive(_broken);
        }
    }
}
