/*
 * Deactivates this object whenever the source is inactive; nothing here ever reactivates it.
 */
using UnityEngine;

public class CopyActive : MonoBehaviour
{
	public GameObject		m_source;

	void	Update()
	{
		if (!m_source.activeSelf)
			gameObject.SetActive(false);
	}
}
