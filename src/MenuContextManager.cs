/*
 * Activates each non-null context whose id matches and passes it to the main menu, and deactivates
 * the rest. If several match, the main menu keeps the last one.
 */
using UnityEngine;

public class MenuContextManager : MonoBehaviour
{
	[SerializeField]
	private		MainMenu		m_mainMenu;
	[SerializeField]
	private 	MenuContext[]	m_contexts;

	public void SetContext(PCBS.CareerID id)
	{
		for (int i = 0; i < m_contexts.Length; i++)
		{
			if (m_contexts[i] != null)
			{
				if (m_contexts[i].m_id == id)
				{
					m_contexts[i].SetActive(true);
					m_mainMenu.SetContext(m_contexts[i]);
				}
				else
				{
					m_contexts[i].SetActive(false);
				}
			}
		}
	}
}
