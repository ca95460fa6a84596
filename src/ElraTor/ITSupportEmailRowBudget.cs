/*
 * An email row for budget messages. Job details start at height zero, and each job-info update
 * copies the email body into the body text after the base update runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public class ITSupportEmailRowBudget : EmailRowBase
  {
    [SerializeField]
    private RectTransform m_contentTransform;
    [SerializeField]
    private Text m_body;
    [SerializeField]
    private Text m_mondayText;
    [SerializeField]
    private Text m_tuesdayText;
    [SerializeField]
    private Text m_wednesdayText;
    [SerializeField]
    private Text m_thursdayText;
    [SerializeField]
    private Text m_fridayText;

    public override float GetJobInfoStartHeight()
    {
      return 0f;
    }

    protected override void UpdateJobInfo()
    {
      base.UpdateJobInfo();

      m_body.text = m_email.GetBody ();
    }
  }
}
