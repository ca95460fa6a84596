/*
 * Fills the job section of an email from a Job. Set stores the job, formats the labour, budget and
 * prerequisite fields, and then calls UpdateStatus. UpdateStatus rewrites the objectives and PC
 * status, and it can be called again while the same job is shown. Esports and IT-support modes
 * then hide or replace some of the fields.
 */
using System;
using System.Text;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using ElraTor;

public class EmailJobDetails : MonoBehaviour
{
    public Text m_labour;
    public Text m_budget;
    public Text m_reqRating;
    public Text m_reqLevel;
    public Text m_objectives;
    public Text m_pcStatus;
    public GameObject m_pcStatusBlock;
    
    private Job m_job;
    private bool m_dlc2IsShowingOnTablet;

    public void Set(Job job, bool _dlc2IsShowingOnTablet)
    {
        m_job = job;
        m_labour.text = String.Format(ScriptLocalization.Email.LABOUR, job.GetLabour().ToCash());
        m_budget.text = String.Format(ScriptLocalization.Email.BUDGET, job.GetBudget().ToCash());
        // A rating of 3 shows as three stars. A rating of 0 or below leaves the field empty.
        m_reqRating.text = job.GetDesc().m_minPreReqRating <= 0 ? string.Empty :
            String.Format(ScriptLocalization.Email.PREREQ_RATING, new string('★', job.GetDesc().m_minPreReqRating));
        m_reqLevel.text = String.Format(ScriptLocalization.Email.PREREQ_LEVEL, LevelProgression.GetLevel(job.GetDesc().m_minPreReqKudos));
        UpdateStatus();
        
        if (GameController.IsITSupportDLC())
        {
            // In IT-support mode, the labour field is overwritten with the pay label and the
            // amount paid for the job, and the tablet flag is kept for OnPCStats.
            var sup = job as ITSupportJob;
            m_labour.text = StringExt.Localized("UI/UI_INVOICE_PAY", true) + " " + sup.GetAmountPayForJob().ToCash();
            m_dlc2IsShowingOnTablet = _dlc2IsShowingOnTablet;
        }
    }

    public void UpdateStatus()
    {
        var status = Job.JobStatusTextType.Email; // default for PC (long one)
        if (GameController.IsITSupportDLC())
            status = Job.JobStatusTextType.DLC_Email ;
            
        m_objectives.text = m_job.GetStatusText(status);

        var builder = new StringBuilder();
        builder.Append("<b>");
        builder.Append(ScriptLocalization.PCStatus.PC_STATUS);
        builder.Append("</b> ");
        builder.Append(m_job.GetPCStatusText());
        m_pcStatus.text = builder.ToString();
        // The block appears only for a job whose computer has a case ID and that has not yet been
        // collected.
        m_pcStatusBlock.SetActive(m_pcStatus.text != string.Empty && m_job.GetComputer() != null && m_job.GetComputer().caseID != null && m_job.GetStatus() != Job.Status.COLLECTED);

        // fix for Esports DLC
        if (GameController.IsEsportsDLC()) DoEsportsDLCChanges();

        else if (GameController.IsITSupportDLC()) DoITSupportDLCChanges();
    }
    
    /// <summary>
    /// Hide the prerequisites, and the pay fields unless this is a side job.
    /// </summary>
    void DoEsportsDLCChanges()
    {
        m_reqLevel.gameObject.SetActive(false);
        m_reqRating.gameObject.SetActive(false);

        bool m_isASideJob = false;

        // A job that is not an EsportsJob counts as not a side job, so its labour and budget
        // fields stay hidden.
        var job = m_job as EsportsJob;
        if (job != null)
            m_isASideJob = job.IsASideJob();

        m_labour.gameObject.SetActive(m_isASideJob);
        m_budget.gameObject.SetActive(m_isASideJob);
    }
    
    void DoITSupportDLCChanges()
    {
    }
    
    public void OnPCStats()
    {
        // The flag is set only in IT-support mode, so in other modes true is always passed.
        PCStats.ShowPCState(m_job, !m_dlc2IsShowingOnTablet); //close this for non-tablets
    }
}
