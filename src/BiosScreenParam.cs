using System;
using UnityEngine;
using UnityEngine.UI;

// A row of the firmware settings screen: the setting's name and value, and its up and down buttons.
public class BiosScreenParam : MonoBehaviour
{
    public Text m_name;
    public Text m_value;

    private Func<int, bool> m_changeFn;
    private Func<string> m_valueFn;

    public BiosScreenParam Instantiate(Transform _parent, string _name, Func<int, bool> _changeFn, Func<string> _valueFn)
    {
        BiosScreenParam ret = UnityEngine.Object.Instantiate(this, _parent);
        ret.m_name.text = _name.ToUpper();
        ret.m_changeFn = _changeFn;
        ret.m_valueFn = _valueFn;
        return ret;
    }

    // The up (1) and down (-1) buttons.
    public void Change(int _dir)
    {
        GetComponentInParent<BiosScreen>().OnChanged(m_changeFn(_dir));
    }

    public void Refresh()
    {
        m_value.text = m_valueFn();
    }
}
