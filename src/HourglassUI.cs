/*
 * Splits progress between two fill images: t = 0.25 fills the top to 0.75 and the bottom to 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class HourglassUI : MonoBehaviour
{
	[SerializeField]
	private	Image	m_top;
	[SerializeField]
	private Image	m_bottom;

	public void		SetProgress(float t)
	{
		m_top.fillAmount = 1.0f - t;
		m_bottom.fillAmount = t;
	}
}
