/*
 * Every change goes through Show, which keeps an owner only while text is actually shown, so Clear
 * from any other object does nothing. A player preference, on by default, gates all tooltips, and
 * turning it off hides the current one at once.
 */
using UnityEngine;

// The one tooltip on screen (CommonUI.tooltip) and who set it: only its owner clears it.
public static class ToolTips
{
    private const string c_pref = "ShowTooltips";
    private static MonoBehaviour s_owner;

    public static bool AllowTooltips()
    {
        return PlayerPrefs.GetInt(c_pref, 1) != 0;
    }

    public static void SetAllowTooltips(bool _allow)
    {
        PlayerPrefs.SetInt(c_pref, _allow ? 1 : 0);
        if (!_allow)
        {
            Show(null, null);
        }
    }

    public static void Set(string _text, MonoBehaviour _owner)
    {
        Show(_text, _owner);
    }

    public static void Set(string _action, ComponentPC _component, string _name, string _function)
    {
        // Action, then the name in bold, then the function on a third line only when one is given.
        Show(_action + "\n" + _name.InBold() + (string.IsNullOrEmpty(_function) ? "" : "\n" + _function), _component);
    }

    public static void SetComponent(string _action, PartInstanceContainer _container)
    {
        PartInstance part = _container.GetInstance();
        Show(part == null ? _action : _action + "\n" + part.GetPart().m_uiName.InBold(), _container);
    }

    public static void Clear(MonoBehaviour _owner)
    {
        if (s_owner == _owner)
        {
            Show(null, null);
        }
    }

    private static void Show(string _text, MonoBehaviour _owner)
    {
        bool show = !string.IsNullOrEmpty(_text) && AllowTooltips();
        // Empty text or disabled tooltips also drop the owner, so a later Clear from the old owner
        // cannot hide a newer tooltip.
        s_owner = show ? _owner : null;
        if (CommonUI.tooltip)
        {
            CommonUI.tooltip.text = show ? _text : string.Empty;
            CommonUI.tooltip.gameObject.SetActive(show);
        }
    }
}
