/*
 * Shows a job's sender in bold above its subject, and picks the icon from m_jobIcons by the job
 * type's integer value.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class JobStatusHeader : MonoBehaviour {
	public Image m_icon;
	public Text m_title;

	public void Init( Job job ) {
		m_title.text = "<b>" + job.GetFrom() + "</b>\n" + job.GetSubject();
		m_icon.sprite = CareerDesc.Get().m_jobIcons[(int)job.GetJobType()];
	}
}
