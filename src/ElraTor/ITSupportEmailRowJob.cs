/*
 * Fills a job email row from an ITSupportJob with the staff name, primary and secondary info, an
 * optional deadline and notes, all localised. GetJobInfoStartHeight measures where job details
 * begin below the content block.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public class ITSupportEmailRowJob : EmailRowBase
  {
    [SerializeField]
    private RectTransform m_contentTransform;
    [SerializeField]
    private Text m_targetStaffName;
    [SerializeField]
    private Text m_primaryText;
    [SerializeField]
    private Text m_secondaryText;
    [SerializeField]
    private Text m_deadlineHeader;
    [SerializeField]
    private Text m_deadlineText;
    [SerializeField]
    private Text m_noteText;
    [SerializeField]
    private float m_jobDetailsOffset = 30f;

    public override float GetJobInfoStartHeight()
    {
      // Rebuilds the parent's layout first so that sizeDelta is current. For example, a height of
      // 400 with anchoredPosition.y at -50 and the default 30 offset gives 480.
      UIHelper.UpdateLayout(m_contentTransform.parent);
      Vector2 size = m_contentTransform.sizeDelta;
      return size.y + -m_contentTransform.anchoredPosition.y + m_jobDetailsOffset;
    }

    protected override void UpdateJobInfo()
    {
      base.UpdateJobInfo();

      ITSupportJob itSupportJob = m_email as ITSupportJob;
      // Any non-job email logs an error and leaves the texts as they were.
      if(itSupportJob == null)
      {
        Debug.LogError("ITSupportEmailRowJob:Attempt to show a non-Job using the Job email row. Should never happen.");
        return;
      }

      m_targetStaffName.text = itSupportJob.GetStaffNameLocalised ();
      m_primaryText.text = itSupportJob.GetPrimaryInfoLocalised();
      m_secondaryText.text = itSupportJob.GetSecondaryInfoLocalised();

      string deadlineInfo = itSupportJob.GetDeadlineInfoLocalised ();
      // The header and value are hidden together when there is no deadline text, so no empty
      // heading is shown.
      if (string.IsNullOrEmpty(deadlineInfo))
        {
          m_deadlineHeader.gameObject.SetActive (false);
          m_deadlineText.gameObject.SetActive (false);
        }
      else
        {
          m_deadlineHeader.gameObject.SetActive (true);
          m_deadlineText.gameObject.SetActive (true);
          m_deadlineText.text = deadlineInfo;
        }

      m_noteText.text = itSupportJob.GetNotesLocalised ();
    }
  }
}
