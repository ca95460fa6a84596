using System;
using I2.Loc;
using UnityEngine;

// Shows the variant of a piece of UI made for the current language (fonts, layouts, links), or the
// first variant when the language has none of its own.
public class CultureSwap : MonoBehaviour
{
    [SerializeField]
    private string[] m_languages;
    [SerializeField]
    private GameObject[] m_variants;

    private void Awake()
    {
        TryApplyCulture();
    }

    public void TryApplyCulture()
    {
        int index = Mathf.Max(0, Array.IndexOf(m_languages, LocalizationManager.CurrentLanguage));
        for (int i = 0; i < m_variants.Length; i++)
        {
            if (m_variants[i] != null)
            {
                m_variants[i].SetActive(i == index);
            }
        }
    }
}
