/*
 * Keeps an inbox of email rows in step with the career status. Start registers CreateRowForEmail
 * as an email listener, and each email it receives becomes a row that Layout sorts newest first
 * and places by hand. Every frame, Update drops rows whose email has left the inbox and keeps one
 * row selected. All selection goes through OnClickRow, which highlights the row and fills the
 * pane. When the parent OS gains focus, the pane and every row refresh their status.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ElraTor;

public class EmailApp : MonoBehaviour, IBadgedApp
{
    //assign in prefab
    public EmailRow m_rowPrefab;
    public ScrollRect m_inbox;
    public EmailPane m_pane;
    public float m_initialOffset;
    public float m_spacing;

    private List<EmailRowBase> m_rows = new List<EmailRowBase>();
    private CareerStatus m_status;
    private EmailRowBase m_selectedRow;
    /// <summary>
    /// Index of the selected row, kept so that Update can select whichever row moves into its place
    /// when that row is removed.
    /// </summary>
    private int m_selectedRowIndex;
    private OS m_os;

    [SerializeField] private bool m_isDLC2TabletVersion = false;
    /// <summary>
    /// Stops CreateRowForEmail from being registered twice when the focus-by-ID methods run before
    /// or after Start.
    /// </summary>
    private bool m_listenerAdded = false;

    public bool NeedsBadge()
    {
        return CareerStatus.Get() != null && CareerStatus.Get().AnyNewEmails();
    }

    private void Start()
    {
        m_status = CareerStatus.Get();
        if (m_status)
            AddEmailListenerIfRequired();

        m_inbox.verticalNormalizedPosition = 1;

        m_os = GetComponentInParent<OS>();
        if (m_os != null)
            m_os.m_gainFocus += UpdateStatus;
    }

    void AddEmailListenerIfRequired()
    {
        if (m_listenerAdded) return;

        if (m_status == null)
            m_status = CareerStatus.Get();

        m_status.RegisterEmailListener(CreateRowForEmail);
        m_listenerAdded = true;
    }

    void Update()
    {
        // The predicate destroys each row whose email has left the inbox and clears the pane if
        // that row was selected. Layout runs again only if something was removed.
        if (m_rows.RemoveAll(r =>
        {
            if (!r.GetEmail().ShowInInbox())
            {
                Destroy(r.gameObject);
                if (m_selectedRow == r)
                {
                    m_selectedRow = null;
                    m_pane.Clear();
                }
                return true;
            }
            return false;
        }
        ) > 0)
            Layout();

        if (m_selectedRow == null && m_rows.Count > 0)
        {
            // Example: with rows 0 to 3 and row 2 selected, removing row 2 leaves index 2 pointing
            // at the old row 3, the next older email. If the removed row was last, the new last
            // row is chosen.
            if (m_selectedRowIndex < m_rows.Count)
                OnClickRow(m_rows[m_selectedRowIndex]);
            else
                OnClickRow(m_rows[m_rows.Count - 1]);
        }
    }

    // UI callback
    public void OnClickRow(EmailRowBase row)
    {
        m_selectedRow = row;
        m_selectedRowIndex = m_rows.IndexOf(row);
        foreach (EmailRowBase r in m_rows)
            r.SetSelected(row == r);

        m_pane.Set(row, m_isDLC2TabletVersion);
    }

    public void UpdateStatus()
    {
        m_pane.UpdateStatus();
        foreach (EmailRowBase row in m_rows)
        {
            row.UpdateStatus();
        }
    }

    private void OnDestroy()
    {
        if (m_status)
            m_status.RemoveEmailListener(CreateRowForEmail);

        if (m_os != null)
            m_os.m_gainFocus -= UpdateStatus;
    }

    void Layout()
    {
        // Resizing the content moves the scroll view, so the position is saved here and restored
        // at the end.
        float scroll = m_inbox.verticalNormalizedPosition;

        // Sorts by received time, descending, so the newest email is row 0 at the top.
        m_rows.Sort((x, y) => y.GetReceivedTime().CompareTo(x.GetReceivedTime()));

        float height;

        Rect r = ((RectTransform)m_rowPrefab.transform).rect;
        height = r.height;

        int i = 0;
        foreach (EmailRowBase row in m_rows)
        {
            RectTransform rt = (RectTransform)row.transform;
            // Rows stack downward from m_initialOffset. Example with height 40, spacing 5 and
            // offset 0: row 0 spans -40 to 0, and row 1 spans -85 to -45.
            rt.offsetMin = new Vector2(rt.offsetMin.x, m_initialOffset - (i * (height + m_spacing)) - height);
            rt.offsetMax = new Vector2(rt.offsetMax.x, rt.offsetMin.y + height);
            i++;
        }

        RectTransform content = (RectTransform)m_inbox.content.transform;
        content.offsetMin = new Vector2(content.offsetMin.x, 0);
        // The content's top offset grows by height plus spacing for each row, less
        // m_initialOffset. With the example numbers and 3 rows, it is 135.
        content.offsetMax = new Vector2(content.offsetMax.x, -m_initialOffset + ((height + m_spacing) * m_rows.Count));

        m_inbox.verticalNormalizedPosition = scroll;
    }

    void CreateRowForEmail(IEmail email, bool newlyGenerated)
    {
        var job = email as Job;
        // In Esports mode, jobs flagged as phone jobs get no inbox row.
        if (GameController.IsEsportsDLC())
        {
            var e = job as EsportsJob;
            if (e != null && e.IsPhoneJob()) return;
        }

        EmailRow row = Instantiate(m_rowPrefab);
        row.transform.SetParent(m_inbox.content.transform, false);
        row.SetEmail(email);
        m_rows.Add(row);
        Layout();
        // Scrolls back to the top after each new email, so the newest row, which Layout put first,
        // is visible.
        m_inbox.verticalNormalizedPosition = 1;
    }

    // ---------------------------------------
    //  Email ID and Job ID
    // ---------------------------------------

    public void SetEmailFocusFromID(int _emailID)
    {
        // Registers the listener first if Start has not done so. The search selects the first row
        // holding an Email with this ID, and logs a warning when none matches.
        AddEmailListenerIfRequired();
        foreach (EmailRowBase row in m_rows)
        {
            var email = row.GetEmail() as Email;
            if (email != null)
            {
                if (email.GetDLC2UniqueID() == _emailID)
                {
                    OnClickRow(row);
                    return;
                }
            }
        }
        Debug.LogWarning("EmailApp:SetEmailFocusFromID:Unable to match ID to an email: " + _emailID);
        return;
    }

    public void SetJobFocusFromID(int _jobID)
    {
        // Same search as SetEmailFocusFromID, but over rows holding a Job, matched by job ID.
        AddEmailListenerIfRequired();
        foreach (EmailRowBase row in m_rows)
        {
            var job = row.GetEmail() as Job;
            if (job != null)
            {
                if (job.GetId() == _jobID)
                {
                    OnClickRow(row);
                    return;
                }
            }
        }
        Debug.LogWarning("EmailApp:SetJobFocusFromID:Unable to match ID to a job: " + _jobID);
        return;
    }
}
