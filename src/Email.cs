using System;
using System.Runtime.Serialization;
using I2.Loc;
using UnityEngine;

// A mail in the career inbox that is not a job: its texts come from the subclass; reading it marks it
// read, and Remove takes it out of the inbox.
[Serializable]
public abstract class Email : IEmail
{
    private static int s_nextUniqueID = 1;

    private int m_uniqueID;
    private int m_creationDay;
    private long m_creationTime;
    private bool m_read;
    private bool m_removed;

    protected Email(int day)
    {
        m_uniqueID = s_nextUniqueID++;
        m_creationDay = day;
        m_creationTime = DateTime.UtcNow.Ticks;
    }

    // Keeps ids given after a load from repeating the loaded ones.
    [OnDeserialized]
    private void OnLoaded(StreamingContext context)
    {
        s_nextUniqueID = Math.Max(s_nextUniqueID, m_uniqueID + 1);
    }

    public abstract string GetFrom();
    public abstract string GetSubject();
    public abstract string GetBody();

    public virtual Sprite GetIcon()
    {
        return CareerDesc.Get() ? CareerDesc.Get().m_messageIcon : null;
    }

    public int GetDLC2UniqueID()
    {
        return m_uniqueID;
    }

    public int GetCreationDay()
    {
        return m_creationDay;
    }

    public long GetCreationTime()
    {
        return m_creationTime;
    }

    public void UpdateCreationTime()
    {
        m_creationTime = DateTime.UtcNow.Ticks;
    }

    public bool IsUnread()
    {
        return !m_read;
    }

    public bool ShowInInbox()
    {
        return !m_removed;
    }

    public void Remove()
    {
        m_removed = true;
    }

    // A message has no objectives to check.
    public void UpdateCompletion()
    {
    }

    public virtual string GetPositiveAction()
    {
        return string.Empty;
    }

    public virtual string GetNegativeAction()
    {
        return ScriptLocalization.Email.DISCARD;
    }

    public virtual void OnPositiveAction()
    {
        m_read = true;
    }

    public virtual void OnNegativeAction()
    {
        Remove();
    }

    public virtual void OnRead()
    {
        m_read = true;
    }
}
