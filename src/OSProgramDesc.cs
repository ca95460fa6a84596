using System;
using UnityEngine;

using I2.Loc;

public class OSProgramDesc : MonoBehaviour
{
    public string m_id;
    public Sprite m_icon;
    public GameObject m_panel;
    public float m_minWidth = 100;
    public float m_minHeight = 100;
    public float m_initWidth = 100;
    public float m_initHeight = 100;
    public string m_minSpecs;
    public float m_gbMem = 0.1f;
    public bool m_canBeUninstalled = true;
    public int m_installTime = 60;
    public int m_removeTime = 30;
    public bool m_resizable = true;
    public bool m_canBeInstalled = true;
    public float m_autoCloseTime = -1;

	/// <summary>
	/// Localized name of the program. An ID holding a '/' is used as the localization term itself,
	/// otherwise the term is looked up under "OSProgramName/".
	/// </summary>
	public string m_uiName
	{
		get
        {
            if (m_id.IndexOf('/') < 0)
            {
                return ("OSProgramName/" + m_id).Localized();
            }
            return m_id.Localized(); // the ID is the localization term
        }
	}
}
