/*
 * Shows an appraisal email. The floor-info display is hidden on Awake, job details start at height
 * zero, and each job-info update copies the email body into the body text after the base update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public class ITSupportEmailRowAppraisal : EmailRowBase
  {
    [SerializeField]
    private ITSupportEmailRowAppraisalFloorInfo m_floorDisplay;
    [SerializeField]
    private Text m_body;

    void Awake ()
    {
      m_floorDisplay.gameObject.SetActive (false);
    }

    public override float GetJobInfoStartHeight()
    {
      return 0f;
    }

    protected override void UpdateJobInfo()
    {
      base.UpdateJobInfo();

      m_body.text = m_email.GetBody ();
      ITSupportStoryDLC.ITSupportProgression progression = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression;
    }
  }
}
