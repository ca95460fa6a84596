/*
 * Shows a sell email. The body's format placeholders get the first PC's 3DMark score as {0} and
 * its final sell price as {1}. A fixed set of single-PC panels each shows one computer together
 * with the email's creation day.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{

  public class ITSupportEmailRowSell : EmailRowBase
  {
    [SerializeField]
    private RectTransform m_contentTransform;
    [SerializeField]
    private Text m_body;
    [SerializeField]
    private ITSupportEmailRowSinglePC[] m_sellPCInfo;
    [SerializeField]
    private float m_contentSize = 1100f;

    public override float GetJobInfoStartHeight()
    {
      return m_contentSize;
    }

    protected override void UpdateJobInfo()
    {
      base.UpdateJobInfo();

      ITSupportSellEmailMessage email = m_email as ITSupportSellEmailMessage;
      ComputerSave examplePC = email.GetPCsForSale ()[0];
      string body = m_email.GetBody ();

      m_body.text = string.Format (body, examplePC.Get3dMarkScore (), ITSupportEmailRowSinglePC.GetFinalSellPrice (examplePC).ToCash());

      // PCs beyond the panel count are not shown; only a warning is logged.
      if (email.GetPCsForSale ().Count > m_sellPCInfo.Length)
      {
        Debug.LogWarning ("ITSupportEmailRowSell:UpdateJobInfo:There are more PCs for sale than the email can display. Speak to Alex or Sam");
      }

      // Panels past the number of PCs are deactivated; e.g. with 2 PCs and 3 panels, the third is
      // hidden.
      for (int i = 0; i < m_sellPCInfo.Length; i++)
      {
        if (i < email.GetPCsForSale ().Count)
          {
            m_sellPCInfo[i].gameObject.SetActive (true);
            m_sellPCInfo[i].ShowComputer (email.GetPCsForSale()[i], m_email.GetCreationDay());
          }
        else
          {
            m_sellPCInfo[i].gameObject.SetActive (false);
          }
      }
    }
  }
}
