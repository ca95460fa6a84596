/*
 * Keeps the dropdown's option texts from Awake as localization keys. On every enable, each option
 * is relabelled with its key's translation. Assigning options back makes the dropdown refresh its
 * shown caption.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class LocalizeDropdownOptions : MonoBehaviour
{

	private string[] m_optionKeys;
	private Dropdown m_dropdown;

	void Awake()
	{
		m_dropdown = GetComponent<Dropdown>();
		var options = m_dropdown.options;
		m_optionKeys = options.Select(x => x.text).ToArray();
	}

	private void OnEnable()
	{
		var options = m_dropdown.options;
		for (int i = 0; i < m_optionKeys.Length; i++)
		{
			options[i].text = m_optionKeys[i].Localized();
		}

		m_dropdown.options = options;
	}
}
