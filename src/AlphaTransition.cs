/*
 * Fades a CanvasGroup in or out. SetVisible sets the direction, and Update moves a timer that way
 * each frame. Alpha stays zero for the first second, then rises to full over a tenth of a second.
 * Running back below zero deactivates the object, which Awake starts hidden and inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaTransition : MonoBehaviour
{
	private const float m_appearDelay = 1.0f;
	private const float m_appearDuration = 0.1f;

	private CanvasGroup			m_group;
	private float				m_timer;
	private float				m_dTimer;
	private MonoBehaviour		m_focus;

	public void		Awake()
	{
		m_group = GetComponent<CanvasGroup>();
		m_group.alpha = 0.0f;
		gameObject.SetActive(false);
	}
	private void OnDisable()
	{
		m_group.alpha = 0.0f;
	}
	public void		Update()
	{
		if (m_dTimer != 0.0f)
		{
			m_timer += Time.deltaTime * m_dTimer;
			if (m_timer < 0.0f)
			{
				m_dTimer = 0.0f;
				m_timer = 0.0f;
				gameObject.SetActive(false);
			}
			else if (m_timer > m_appearDelay + m_appearDuration)
			{
				m_dTimer = 0.0f;
				m_group.alpha = 1.0f;
				m_timer = m_appearDelay + m_appearDuration;
			}
			else
			{
				// Example: a timer of 1.05 gives (1.05 - 1.0) / 0.1 = 0.5 alpha, and any timer
				// under 1.0 clamps to 0.
				m_group.alpha = Mathf.Clamp((m_timer - m_appearDelay) / m_appearDuration, 0.0f, 1.0f);
			}
		}
	}

	public void		SetVisible(MonoBehaviour focus)
	{
		m_focus = focus;

		if (focus && GameController.Get().isUIShowing)
		{
			m_dTimer = 1.0f;
			gameObject.SetActive(true);
		}
		else
		{
			m_dTimer = -1.0f;
		}
	}
	public bool		VisibleFor(MonoBehaviour focus)
	{
		return m_focus == focus;
	}

	public void		SkipTransition()
	{
		m_group.alpha = 1.0f;
		m_dTimer = 0.0f;
	}
}
