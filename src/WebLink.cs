/*
 * Opens the configured URL through Application.OpenURL when the Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class WebLink : MonoBehaviour
{
    public string m_url;
    private void Awake()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(VisitURL);
    }

    private void VisitURL()
    {
        Application.OpenURL(m_url);
    }
}
