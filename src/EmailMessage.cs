using System;
using System.Collections.Generic;

// A plain message whose texts are the terms "Email/<id>_SUBJECT", "Email/<id>_BODY" and "Email/<from>";
// the body is formatted with the parameter ({0}) and any extra ones ({1}, ...).
[Serializable]
public class EmailMessage : Email
{
    private string m_id;
    private string m_from;
    private List<string> m_params = new List<string>();

    public EmailMessage(string id, string from, string param, int day, List<string> extraParams) : base(day)
    {
        m_id = id;
        m_from = from;
        m_params.Add(param);
        if (extraParams != null)
        {
            m_params.AddRange(extraParams);
        }
    }

    public override string GetFrom()
    {
        return ("Email/" + m_from).Localized();
    }

    public override string GetSubject()
    {
        return string.Format(("Email/" + m_id + "_SUBJECT").Localized(), m_params.ToArray());
    }

    public override string GetBody()
    {
        return string.Format(("Email/" + m_id + "_BODY").Localized(), m_params.ToArray());
    }
}
