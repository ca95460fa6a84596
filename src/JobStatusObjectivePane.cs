/*
 * Clears and refills the list of objective rows for a job. Objectives marked do-not-show are
 * skipped, as are diagnose sub-objectives, which the diagnose row shows itself. Optional rows are
 * then moved to the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobStatusObjectivePane : MonoBehaviour
{
	public Transform m_contents;
	public JobStatusObjective m_objectivePrefab;
	
	[SerializeField] private ScrollRect m_objectiveScrollRect;
	
	public void Init(Job job, bool showMissedHidden = false, bool showSubObjectives = true)
	{
		var objectives = job.GetObjectives();

		UnityExt.DestroyAllChildren(m_contents);

		if (m_objectiveScrollRect != null)
		{
			// Each new job scrolls the list back to the top.
			m_objectiveScrollRect.verticalNormalizedPosition = 1f;
		}

		for (int i = 0; i < objectives.Count; i++)
		{
			if (showMissedHidden)
			{
				// In missed-hidden mode, only hidden objectives that are satisfied are listed.
				if (!objectives[i].IsHidden() || !objectives[i].IsSatisified())
				{
					continue;
				}
			}
			
			var visibility = objectives[i].GetObjectUIVisibility(job);
			
			if (visibility == Objective.ObjectiveVisibilty.DoNotShow)
			{
				continue;
			}
			if (visibility == Objective.ObjectiveVisibilty.DiagnoseSubObjectiveHidden
			    || visibility == Objective.ObjectiveVisibilty.DiagnoseSubObjectiveVisible)
			{
				continue;
			}
			
			var go = Instantiate(m_objectivePrefab, m_contents);
			go.Init(job, objectives[i], visibility, showSubObjectives: showSubObjectives);
		}

		// Optional rows are moved last in list order, so they keep their relative order. Nested
		// sub-objective rows are also found here, but each one only moves within its own parent.
		var objectiveQuipmods = m_contents.GetComponentsInChildren<JobStatusObjective>();
		foreach (var quipmodObjective in objectiveQuipmods)
		{
			if (quipmodObjective.m_optional)
			{
				quipmodObjective.transform.SetAsLastSibling();
			}
		}
	}
}
