/*
 * Shows one job objective as a coloured line with met, not-met and optional-not-met markers, and
 * sizes its layout element to fit the content. When a DLC setting asks for hidden objectives, a
 * diagnose objective also fills a fixed pool of child JobStatusObjective rows. Those rows hold the
 * job's objectives that diagnose hides. Each child row is initialised as a sub-objective so that
 * it does not expand any further.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElraTor;

public class JobStatusObjective : MonoBehaviour
{	
	public Text m_text;
	
	public GameObject m_met;
	public GameObject m_notMet;
	public GameObject m_notMetOptional;
	
	public bool m_optional;
	
	[SerializeField]
	private JobStatusObjective[] m_subObjectives;
	
	[SerializeField]
	private LayoutElement m_layoutElement;

	public float m_additionalHeight = 11f;
	
	public void Init(Job job, Objective obj, Objective.ObjectiveVisibilty visibilty, bool _isSubObjective = false, bool showSubObjectives = true)
	{
		SetStatus(obj.GetDescription(job), obj.IsSatisified(), visibilty == Objective.ObjectiveVisibilty.ShowAsVisibleButOptional);
		if (_isSubObjective)
		{
			// don't do anything after this if this objective IS a sub-objective to prevent infini-loop
			return;
		}
		// True in Esports when hidden objectives should show, or in IT Support when easy mode's
		// ShowHiddenObjectives is set. Because && binds tighter than ||, each DLC check pairs with
		// its own condition.
		var showDiagnoseSubTasks = (GameController.IsEsportsDLC() && EsportsObjective.ShouldShowHiddenObjectives()
		                            || GameController.IsITSupportDLC() && SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.EasyModeData.ShowHiddenObjectives );
		if (showDiagnoseSubTasks && showSubObjectives)
		{
			switch (obj.GetType())
			{
				case Objective.Type.DIAGNOSE:
					var subObjectives = new List<Objective>();
					foreach (var subObjective in job.GetObjectives())
					{
						if (subObjective.IsObjectiveTypeHiddenByDiagnose())
						{
							subObjectives.Add(subObjective);
						}
					}
					
					// Extra sub-objectives are logged here and again for each row in
					// ShowSubObjective, and are then dropped.
					if (subObjectives.Count > m_subObjectives.Length)
					{
						UnityEngine.Debug.LogError($"JobStatusObjective:Init:There are more sub-objectives than can be displayed. Later ones will not show. Total required: {subObjectives.Count}");
					}
					
					for (int i = 0; i < subObjectives.Count; i++)
					{
						var subObjective = subObjectives[i];
						ShowSubObjective(job, i, subObjective);
					}
					
					// Heights are fixed: three sub-objectives give 55 + 3 × 75 = 280. Objectives
					// that aren't diagnose ones leave preferredHeight unchanged in this branch.
					m_layoutElement.preferredHeight = 55f + subObjectives.Count * 75f;

					break;
				default:
					break;
			}
		}
		else
		{
			// Otherwise the height follows the wrapped text plus padding; text 40 tall gives 51
			// with the default 11.
			m_layoutElement.preferredHeight = m_text.preferredHeight + m_additionalHeight;
		}
	}
	
	public static Color GetOptionalColour()
	{
		// The components are 253, 125 and 22 out of 255, the same colour as the FD7D16 tag below.
		return new Color(253f / 255f, 125f / 255f, 22f / 255f, 1f);
	}

	public static string GetOptionalColourAsHex()
	{
		// Only the opening rich-text tag is returned; the matching closing tag is not included.
		return "<color=#FD7D16>";
	}

	public void SetStatus(string status, bool complete, bool optional = false)
	{
		// An incomplete objective is drawn red, or in the optional orange when it is optional.
		Color red = new Color(1f, 0f, 0f);
		
		m_optional = optional;
		if (m_optional)
		{
			m_text.fontStyle = FontStyle.Italic;
			red = GetOptionalColour();
		}
		else
		{
			m_text.fontStyle = FontStyle.Normal;
		}
		
		m_text.text = status;
		m_text.color = complete ? new Color(0.22f, 0.69f, 0.38f) : red;

		m_met.SetActive(complete);
		// At most one of the two not-met markers is active at a time. m_notMetOptional may be
		// unassigned, so it is null-checked below.
		m_notMet.SetActive(!complete && !m_optional);
		
		if (m_notMetOptional != null)
		{
			m_notMetOptional.SetActive(!complete && m_optional);
		}
	}

	private void ShowSubObjective(Job _job, int _index, Objective _objective)
	{
		if (_index >= m_subObjectives.Length)
		{
			Debug.LogError($"JobStatusObjective:ShowSubObjective:Unable to show this objective for index: {_index}");
			return;
		}

		// Activates the pooled row at this index; rows beyond the sub-objective count are not
		// touched here.
		m_subObjectives[_index].gameObject.SetActive(true);
		m_subObjectives[_index].Init(_job, _objective, Objective.ObjectiveVisibilty.ShowAsVisible, true);
	}
}
