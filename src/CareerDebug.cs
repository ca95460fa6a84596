/*
 * Draws an immediate-mode debug panel for career state that is redrawn on every GUI pass, so its
 * fields are the only state kept between frames. DoCareer adds cash or kudos, adjusts the star
 * rating and flips flags on DebugVars. It also lists active jobs with complete and quit buttons,
 * and lists random and story job descriptions through DoJobDesc, which reports a Generate click.
 * GenerateJob then retries generation until a valid job appears, switching to the IT support path
 * when that mode is active. DoRandomText is a separate panel that regenerates a chosen random
 * job's text using a changing index.
 */
using System;
using System.Linq;
using ElraTor;
using UnityEngine;

public class CareerDebug
{
	/// <summary>
	/// The inactive toggles let DoJobDesc show descriptions that fail their requirements, and the
	/// search strings filter descriptions by id.
	/// </summary>
	private bool showInactiveStoryJobs;
	private bool showInactiveRandomJobs;
	private bool showResultScreen;
	private string randomJobSearch;
	private string jobSearch;

	public void DoCareer()
	{
		CareerStatus cs = CareerStatus.Get();

		using (new GUILayout.HorizontalScope())
		{
			if (GUILayout.Button("Gain $1000"))
				cs.AddCash(1000);

			if (GUILayout.Button("Gain 1000K"))
				cs.AddKudos(1000);
		}
		using (new GUILayout.HorizontalScope())
		{
			if (GUILayout.Button("Gain $1000000"))
				cs.AddCash(1000000);

			if (GUILayout.Button("Gain 1000000K"))
				cs.AddKudos(1000000);
		}

		if (GameController.IsITSupportDLC())
		{
			int k = CareerStatus.Get().GetKudos();
			int newLevel = LevelProgression.GetZeroIndexedLevel(k);
			// Kudos at the start of the current level: zero for level 0, otherwise the previous
			// level's threshold.
			int min = newLevel <= 0 ? 0 : LevelProgression.s_levelKudosThreshold[newLevel - 1];

			// Fraction of the way from min to the next threshold, capped at 1; with min 100, a
			// next threshold of 300 and 200 kudos it gives 0.5, which is shown as 50.
			float percThrough = Mathf.Min(1.0f, (k - min) / (float)(LevelProgression.s_levelKudosThreshold[newLevel] - min));
			int percentage = (int)(percThrough * 100);

			GUILayout.Label(string.Format("Kudos/XP:[{0}]  Level:[{1}]  %thru:[{2}]", k, newLevel, percentage));
		}

		DebugVars.s_showHiddenObjectives = GUILayout.Toggle(DebugVars.s_showHiddenObjectives, "Show hidden objectives");
		DebugVars.s_showDiagnoseObjectives = GUILayout.Toggle(DebugVars.s_showDiagnoseObjectives, "Show diagnose objectives");
		DebugVars.s_allowAcceptAny = GUILayout.Toggle(DebugVars.s_allowAcceptAny, "Allow accept ignoring requirements");

		using (new GUILayout.HorizontalScope())
		{
			if (GUILayout.Button("-"))
				CareerStatus.Get().SetStarRating(CareerStatus.Get().GetStarRating() - 0.1f);

			GUILayout.Label(string.Format("Star rating: {0}", CareerStatus.Get().GetStarRating()));

			if (GUILayout.Button("+"))
				CareerStatus.Get().SetStarRating(CareerStatus.Get().GetStarRating() + 0.1f);

			// The on-screen star widget is synced on every pass when a PlayerStatus exists; the
			// Unity bool checks skip a missing or destroyed object or widget.
			PlayerStatus ps = UnityEngine.Object.FindObjectOfType<PlayerStatus>();
			if (ps && ps.m_starRating)
				ps.m_starRating.SetRating(CareerStatus.Get().GetStarRating());
		}

		GUILayout.Label("Current Jobs:");
		// Iterates over a copy, so the loop stays valid if OnCollected or OnQuit changes the job
		// list partway through.
		foreach (Job job in cs.GetJobs().ToArray())
		{
			using (new GUILayout.HorizontalScope())
			{
				GUILayout.Label(string.Format("({0}:{1}) {2}", job.GetDesc().m_id, job.GetId(), job.GetSubject()));
				if (GUILayout.Button("Complete"))
				{
					// The result screen is shown before OnCollected runs.
					if (showResultScreen)
						job.ShowResult();

					job.OnCollected();
				}
				if (GUILayout.Button("Quit"))
					job.OnQuit();

				// A job with no generation info is labelled Old; the toggle only displays this,
				// and its return value is dropped.
				bool oldJob = job.m_generationInfo == null;
				GUILayout.Toggle(!oldJob, oldJob ? "Old" : "New");

				if (!oldJob)
					GUILayout.Label(string.Format("v.{0}, {1}", job.m_generationInfo.m_gameVersion, job.m_generationInfo.m_commit));
			}
		}

		showResultScreen = GUILayout.Toggle(showResultScreen, "Show result screen for debug complete jobs");

		GUILayout.Label("Random Jobs");
		showInactiveRandomJobs = GUILayout.Toggle(showInactiveRandomJobs, "Show inactive");
		randomJobSearch = GUILayout.TextField(randomJobSearch);
		// A job is generated only from a description whose Generate button was clicked on this
		// pass.
		foreach (JobDesc job in CareerDesc.GetRandomJobs())
		{
			if (DoJobDesc(job, showInactiveRandomJobs, cs, randomJobSearch))
				GenerateJob(job);
		}

		// Generates one job from every random description, ignoring the requirement checks that
		// DoJobDesc displays.
		if (GUILayout.Button("Generate All Random Jobs"))
		{
			foreach (JobDesc job in CareerDesc.GetRandomJobs())
				GenerateJob(job);
		}

		GUILayout.Label("Story Jobs");
		showInactiveStoryJobs = GUILayout.Toggle(showInactiveStoryJobs, "Show inactive");
		jobSearch = GUILayout.TextField(jobSearch);
		foreach (JobDesc job in CareerDesc.GetStoryJobs())
		{
			if (DoJobDesc(job, showInactiveStoryJobs, cs, jobSearch))
				GenerateJob(job);
		}
	}

	private void GenerateJob(JobDesc desc)
	{
		if (GameController.IsITSupportDLC())
		{
			GenerateJobForDLC2(desc);
			return;
		}

		CareerStatus cs = CareerStatus.Get();
		// Each invalid result increments count after the comparison, so up to eleven attempts are
		// made before the warning.
		int count = 0;
		for (; ; )
		{
			// Each attempt takes a fresh id from GetNextJobId.
			Job job = desc.Generate(cs.GetNextJobId());
			if (job.IsValid())
			{
				cs.AddJob(job);
				break;
			}

			if (count++ == 10)
			{
				Debug.LogWarning("Gave up after 10 tries");
				break;
			}
		}
	}

	private void GenerateJobForDLC2(JobDesc desc)
	{
		CareerStatus cs = CareerStatus.Get();

		int count = 0;

		for (; ; )
		{
			var job = ITSupportJob.Generate(CareerStatus.Get().GetNextJobId(), desc);

			if (job.IsValid())
			{
				// Story jobs record their id in the generated jobs list, which DoJobDesc reads to
				// tag a story as GENERATED; random jobs get SetupForRandom instead.
				if (job.GetDesc().m_isStory)
				{
					// A null or empty replacement id leaves the job's PC as generated.
					string replacementId = job.GetPrecedingReplacementIDForThisJob();
					if (!String.IsNullOrEmpty(replacementId))
						job.SetReplacementPC(replacementId);

					CareerStatus.GetState().m_generatedJobs.Add(job.GetDesc().m_id);
				}
				else
					job.SetupForRandom();

				CareerStatus.Get().AddJobForDLC2(job);

				break;
			}

			if (count++ == 10)
			{
				Debug.LogWarning("Gave up after 10 tries");
				break;
			}
		}
	}

	private
	bool DoJobDesc(JobDesc job, bool showInactive, CareerStatus cs, string search)
	{
		// An empty search shows everything; otherwise the id must contain the search text,
		// ignoring case.
		if (!string.IsNullOrEmpty(search))
		{
			if (job.m_id.IndexOf(search, StringComparison.OrdinalIgnoreCase) == -1)
				return false;
		}

		using (new GUILayout.HorizontalScope())
		{
			// The kudos range excludes its maximum while the rating range includes both ends, so
			// with a kudos range of 0–100, exactly 100 kudos fails.
			bool kudos = (cs.GetKudos() >= job.m_minPreReqKudos) && (cs.GetKudos() < job.m_maxPreReqKudos);
			bool rating = cs.GetStarRating() >= job.m_minPreReqRating && cs.GetStarRating() <= job.m_maxPreReqRating;
			// An empty prerequisite counts as met.
			bool preReq = ((job.m_preRequisite == string.Empty) || (cs.GetCompletedJobs().Contains(job.m_preRequisite)));
			// The repeat and generated checks apply only to story jobs, and the already-active
			// check applies only to random jobs.
			bool notRepeated = !job.m_isStory || !cs.GetCompletedJobs().Contains(job.m_id);
			bool notGeeratedBefore = !job.m_isStory || !cs.GetGeneratedJobs().Contains(job.m_id);
			bool notAlreadyActive = job.m_isStory || !cs.GetCurrentJobDesc().Contains(job);

			// With showInactive set, failing descriptions are still shown, tagged with each reason
			// they fail.
			if (!showInactive && (!kudos || preReq == false || notRepeated == false || notGeeratedBefore == false || rating == false || notAlreadyActive == false))
				return false;

			string text = string.Format("{0} ({1})", job.m_id, job.m_type);
			if (!kudos)
				text += string.Format(" <KUDOS {0}-{1}>", job.m_minPreReqKudos, job.m_maxPreReqKudos);
			if (!rating)
				text += string.Format(" <RATING {0}-{1}>", job.m_minPreReqRating, job.m_maxPreReqRating);
			if (!preReq)
				text += string.Format(" <PREREQ:{0}>", job.m_preRequisite);
			if (!notRepeated)
				text += " <DONE>";
			if (!notGeeratedBefore)
				text += " <GENERATED>";
			if (!notAlreadyActive)
				text += " <ALREADY_ACTIVE>";

			GUILayout.Label(text);
			// Returning true from inside the scope still closes the horizontal group, because
			// using disposes on return.
			if (GUILayout.Button("Generate"))
				return true;
		}

		// False when the row is shown but not clicked.
		return false;
	}

	/// <summary>
	/// Index passed to Generate for previews; the New job button increments it to get different
	/// text from the same description.
	/// </summary>
	private int m_jobIndex = 1;
	private JobDesc m_currentJob;
	private Job m_viewingJob;

	public void DoRandomText()
	{
		using (new GUILayout.HorizontalScope())
		{
			using (new GUILayout.VerticalScope())
			{
				foreach (JobDesc job in CareerDesc.GetRandomJobs())
				{
					// Shows every random description, regardless of requirements or search.
					if (DoJobDesc(job, true, CareerStatus.Get(), string.Empty))
					{
						m_currentJob = job;
						RegenerateText();
					}
				}
			}

			using (new GUILayout.VerticalScope())
			{
				if (m_viewingJob != null)
				{
					if (GUILayout.Button("New job"))
					{
						++m_jobIndex;
						RegenerateText();
					}
					GUILayout.Label("From:" + m_viewingJob.GetFrom());
					GUILayout.Label("Subject:" + m_viewingJob.GetSubject());
					GUILayout.Label(m_viewingJob.GetBody(), GUILayout.Width(300));
				}
			}
		}
	}


	void RegenerateText()
	{
		// Builds a preview job without adding it to the career.
		m_viewingJob = m_currentJob.Generate(m_jobIndex);
	}
}
