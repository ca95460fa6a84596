/*
 * Each frame matches this Graphic's alpha to the alpha held on another Graphic's canvas renderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyAlpha : MonoBehaviour
{
	public Graphic			m_from;
	Graphic					m_dst;

	void			Awake()
	{
		m_dst = GetComponent<Graphic>();
	}

	void			Update()
	{
		m_dst.color = m_dst.color.WithAlpha(m_from.canvasRenderer.GetColor().a);
	}
}
