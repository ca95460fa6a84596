/*
 * Builds the level-up email. The constructor stores the new level and the sorted, cleaned headline
 * lists. GetBody appends, in order, sections for unlocked headlines and unlocked components, a
 * fixed closing text and a teaser for the next level.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class LevelUpMessage : EmailMessage
{
	private int m_level;
	private List<string> m_nextLevelHeadlines;
	private List<string> m_headlines;
	private List<string> m_components;

	/// <summary>
	/// The level is passed to the base email as a string, alongside fixed keys.
	/// </summary>
	public LevelUpMessage(int day, int level, List<string> headlines, List<string> components, List<string> nextLevelHeadlines) : base("NEW_LEVEL", "FROM_PCBS", level.ToString(), day, null)
	{
		m_level = level;
		m_headlines = FormatHeadlines(headlines);
		m_components = components;
		m_nextLevelHeadlines = FormatHeadlines(nextLevelHeadlines);
	}

	/// <summary>
	/// Sorts the caller's list in place, since no copy is made, then returns a new list with each
	/// "/_" replaced by "/".
	/// </summary>
	private static List<string> FormatHeadlines(List<string> inheadlines)
	{
		List<string> headlines = inheadlines;
		headlines.Sort();
		return headlines.Select(x => x.Replace("/_", "/")).ToList();
	}

	public override string GetBody()
	{
		string body = base.GetBody();
		if (m_headlines.Any())
		{
			body = body + "\n\n" + string.Format(ScriptLocalization.Email.NEW_LEVEL_BODY_1, ((from x in m_headlines select x.Localized()).Distinct()).ToBulletPoints());
		}
		if (m_components.Any())
		{
			// Each component id is looked up in the parts database and shown by its level-up name,
			// with duplicates removed.
			body = body + "\n\n" + string.Format(ScriptLocalization.Email.NEW_LEVEL_BODY_2, ((from x in m_components select PartsDatabase.GetDesc(x, null).m_levelUpName).Distinct()).ToBulletPoints());
		}
		body = body + "\n\n" + ScriptLocalization.Email.NEW_LEVEL_BODY_3;
		if(m_nextLevelHeadlines.Count > 0)
		{
			// The teaser names level m_level + 1 and, unlike the sections above, keeps duplicate
			// headlines.
			body = body + "\n\n" + string.Format(ScriptLocalization.Email.NEW_LEVEL_TEASER, m_level + 1, ((from x in m_nextLevelHeadlines select x.Localized())).ToBulletPoints());
		}
		return body;
	}
}
