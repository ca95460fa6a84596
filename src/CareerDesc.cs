/*
 * Loads the career data tables from text assets once in Awake and serves them through static
 * getters on a single instance, so every static method needs Awake to have run first. GenerateJob
 * turns these tables into jobs by calling GenerateJobInternal, which gathers eligible story jobs
 * and asks GetRandomJobDesc for a weighted random job, retrying up to ten times for a valid
 * result. On Start a coroutine also furnishes a fresh workshop and places a prebuilt computer on
 * each shop bench slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CareerDesc : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; every static getter reads through it, so they depend on Awake having run.
	/// </summary>
	private static CareerDesc s_instance;

	public TextAsset m_storyJobData;

	public TextAsset m_randomJobData;

	public TextAsset m_objectiveData;

	public TextAsset m_randomObjectiveData;

	public TextAsset m_preBuildData;

	public TextAsset m_programRequirementsData;

	public TextAsset m_furnitureData;

    public TextAsset m_additionalObjectives;
    public TextAsset m_additionalRandomObjectives;
    public TextAsset m_additionalProgramRequirements;

	public Sprite[] m_jobIcons;

	public Sprite m_messageIcon;

	private JobDesc[] m_storyJobs;

	private JobDesc[] m_randomJobs;

	private Dictionary<string, ObjectiveDesc> m_objectives;

	private Dictionary<string, ComputerSpec> m_preBuilds;

	private Dictionary<string, Furniture> m_furniture;

	private Dictionary<string, ProgramRequirementsDesc> m_programRequirements;

	public Dictionary<int, int> m_jobBudgetConstants;

	public CareerDesc()
	{
	}

	public static CareerDesc Get()
	{
		return CareerDesc.s_instance;
	}

	private void Awake()
	{
		// Assigned before any table is read, so static accessors resolve to this instance during
		// the loading below.
		CareerDesc.s_instance = this;
		this.LoadPreBuildPCsFromFile(this.m_preBuildData);
		this.m_programRequirements = HTMLTableReader.GetContents<ProgramRequirementsDesc>(this.m_programRequirementsData);
        // Extra tables are merged after the base table, so on a duplicate id the base entry is
        // kept and the extra one is skipped with a warning.
        if (m_additionalProgramRequirements != null)
        {
            AddAdditionalProgramRequirements(m_additionalProgramRequirements);
        }
		this.m_objectives = HTMLTableReader.GetContents<ObjectiveDesc>(this.m_objectiveData);
        if (m_additionalObjectives != null)
        {
            AddAdditionalObjectives(m_additionalObjectives);
        }
		// This overload adds the random objectives into the existing m_objectives dictionary
		// instead of replacing it, so base, extra and random objectives share one id space.
		HTMLTableReader.GetContents<ObjectiveDesc>(this.m_randomObjectiveData, this.m_objectives);
        if (m_additionalRandomObjectives != null)
        {
            AddAdditionalObjectives(m_additionalRandomObjectives);
        }
		this.LoadStoryJobsFromFile(this.m_storyJobData);
		this.m_randomJobs = HTMLTableReader.GetContentsArray<JobDesc>(this.m_randomJobData);
		this.m_furniture = HTMLTableReader.GetContents<Furniture>(this.m_furnitureData);
		this.m_jobBudgetConstants = CareerConstants.GetJobBudgetConstants();
	}

    private void Start()
    {
        StartCoroutine(SpawnShopComputer());
    }

	private void LoadStoryJobsFromFile(TextAsset _jobFile)
	{
		// Every row of the story table is flagged as story, which GenerateJob checks to record
		// generated story jobs.
		this.m_storyJobs = HTMLTableReader.GetContentsArray<JobDesc>(_jobFile);
		JobDesc[] mStoryJobs = this.m_storyJobs;
		for (int i = 0; i < (int)mStoryJobs.Length; i++)
		{
			mStoryJobs[i].m_isStory = true;
		}
	}

	private void LoadPreBuildPCsFromFile(TextAsset _prebuildFile)
	{
		this.m_preBuilds = HTMLTableReader.GetContents<ComputerSpec>(_prebuildFile);
	}

	private IEnumerator SpawnShopComputer()
	{
		// Waits just one extra frame when the game controller or its mode is not ready yet; it
		// does not loop until ready.
		if (GameController.Get() == null || GameController.Get().m_gameMode == GameMode.NOT_SET)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		if (WorkshopController.Get() == null)
		{
			yield break;
		}
		SaveLoadSystem slsys = WorkshopController.Get().slsys;
		// A loaded save already holds its own furniture and computers, so setup only runs on a new
		// game.
		if (slsys.WasLoadedFromSave())
		{
			yield break;
		}
		if (GameController.Get() != null && (GameController.Get().m_gameMode == GameMode.CAREER || GameController.IsElraTorDLC()))
		{
			bool createAllWorkbenches = false;
			if (GameController.IsElraTorDLC())
				createAllWorkbenches = true;

			// Only the first workbench is built, unless the ElraTor DLC is active, in which case
			// all are built.
			bool workbenchBuilt = false;
			foreach (BuildFurniture furn in slsys.furnitureSlots)
			{
				if (furn.m_furnitureId == "WORKBENCH" && (createAllWorkbenches || !workbenchBuilt))
				{
					furn.DoBuild();
					workbenchBuilt = true;
				}

				// Cupboards are built whenever this DLC check passes, independent of the workbench
				// rule above.
				if (GameController.IsITSupportDLC() && furn.m_furnitureId == "CUPBOARD")
				{
					furn.DoBuild();
				}
			}
			foreach (BenchSlot sd in slsys.benchSlots)
			{
				if (sd.m_type == BenchSlot.Type.SHOP_COMPUTER)
				{
					// Uses the "office" prebuild with error logging on, and yields one frame
					// between loading the computer and calling AlreadyOn, so the slot is switched
					// on only on the frame after the computer is placed.
					slsys.LoadComputerToSlot(CareerDesc.GetPreBuild("office", true).GenerateComputer(), sd, true);
					yield return new WaitForEndOfFrame();
					sd.AlreadyOn();
				}
			}
		}
	}

	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public static ObjectiveDesc GetObjective(string obj, bool _showError = false)
	{
		if (!CareerDesc.s_instance.m_objectives.ContainsKey(obj))
		{
			return null;
		}
		return CareerDesc.s_instance.m_objectives[obj];
	}

	public static string[] GetComputerIds()
	{
		// Key order follows the dictionary's enumeration order.
		return Enumerable.ToArray<string>(CareerDesc.s_instance.m_preBuilds.Keys);
	}

	public static ComputerSpec GetPreBuild(string spec, bool _showError = true)
	{
		if (!CareerDesc.s_instance.m_preBuilds.ContainsKey(spec))
		{
			if (_showError)
			{
				Debug.LogWarning("CareerDesc:GetPreBuild:Unable to find PreBuild PC with id: " + spec);
			}
			return null;
		}
		return CareerDesc.s_instance.m_preBuilds[spec];
	}

    /// <summary>
    /// Collects every prebuild whose id starts with root, e.g. root "office" matches "office" and
    /// "office2"; returns an empty list when none match.
    /// </summary>
    public static List<ComputerSpec> GetPreBuildFromRoot(string root)
    {
        List<ComputerSpec> specs = new List<ComputerSpec>();
        foreach (KeyValuePair<string, ComputerSpec> preBuild in CareerDesc.s_instance.m_preBuilds)
        {
            if (preBuild.Key.StartsWith(root))
            {
                specs.Add(preBuild.Value);
            }
        }

        return specs;
    }

	public static Furniture GetFurniture(string id)
	{
		if (!CareerDesc.s_instance.m_furniture.ContainsKey(id))
		{
			return null;
		}
		return CareerDesc.s_instance.m_furniture[id];
	}

	public static Dictionary<string, ProgramRequirementsDesc> GetProgramRequirements()
	{
		return CareerDesc.s_instance.m_programRequirements;
	}

	public static ProgramRequirementsDesc GetProgramRequirements(string id)
	{
		if (!CareerDesc.s_instance.m_programRequirements.ContainsKey(id))
		{
			return null;
		}
		return CareerDesc.s_instance.m_programRequirements[id];
	}

	/// <summary>
	/// Searches story jobs before random jobs with an exact, case-sensitive id match, so a story
	/// job wins if both share an id; logs an error and returns null when neither has it.
	/// </summary>
	public static JobDesc GetJobDesc(string id)
	{
		JobDesc jobDesc = Array.Find<JobDesc>(CareerDesc.s_instance.m_storyJobs, (JobDesc x) => x.m_id == id);
		if (jobDesc == null)
		{
			jobDesc = Array.Find<JobDesc>(CareerDesc.s_instance.m_randomJobs, (JobDesc x) => x.m_id == id);
		}
		if (jobDesc == null)
		{
			Debug.LogErrorFormat("Job not found {0}", new object[] { id });
		}
		return jobDesc;
	}

	public static JobDesc[] GetStoryJobs()
	{
		return CareerDesc.s_instance.m_storyJobs;
	}

	public static JobDesc[] GetRandomJobs()
	{
		return CareerDesc.s_instance.m_randomJobs;
	}

	/// <summary>
	/// Retries up to ten times while the generated job fails IsValid; a null from
	/// GenerateJobInternal means no candidate exists and ends the search at once. Story job ids are
	/// appended to generatedJobs so later calls skip them.
	/// </summary>
	public Job GenerateJob(int minKudos, int maxKudos, float minStarRating, float maxStarRating, bool includeStory, List<string> completedJobs, IEnumerable<JobDesc> currentJobs, List<string> generatedJobs, bool expandRatingSearch)
	{
		Job job;
		int attempts = 0;
		do
		{
			job = this.GenerateJobInternal(minKudos, maxKudos, minStarRating, maxStarRating, includeStory, completedJobs, currentJobs, generatedJobs, expandRatingSearch);
			if (job == null)
			{
				return null;
			}
			if (!job.IsValid())
			{
				continue;
			}
			if (job.GetDesc().m_isStory)
			{
				generatedJobs.Add(job.GetDesc().m_id);
			}
			return job;
		}
		while (++attempts < 10);
		Debug.LogErrorFormat("Gave up trying to generate a new job after {0} unsuccessful attempts", new object[] { attempts });
		return null;
	}

	/// <summary>
	/// Returns true when any required or optional TIME_LIMIT objective has a min or max target
	/// above _numDays; e.g. targets 2 and 5 with _numDays 3 give true.
	/// </summary>
	private bool JobHasObjectivesTooFarInTheFuture(JobDesc _jobDesc, int _numDays)
	{
		bool ret = false;

		List<ObjectiveDesc> allObjectives = new List<ObjectiveDesc>(_jobDesc.m_objectives);
		allObjectives.AddRange(_jobDesc.m_optionalObjectives);

		for (int index = 0; index < allObjectives.Count; index++)
		{
			ObjectiveDesc objectiveDesc = allObjectives[index];

			if (objectiveDesc.m_type == Objective.Type.TIME_LIMIT)
			{
				if (objectiveDesc.m_minTarget > _numDays || objectiveDesc.m_maxTarget > _numDays)
				{
					return true;
				}
			}
		}

		return ret;

	}

	/// <summary>
	/// Filters random jobs by kudos and rating windows, completed prerequisites, jobs already on
	/// offer, deadline and cost-free limits, then rebalances objectives and picks one at random.
	/// </summary>
	public JobDesc GetRandomJobDesc(int minkudos, int maxkudos, float minRating, float maxRating, bool anyStoryJobsFound, List<string> completedJobs, IEnumerable<JobDesc> currentJobs, List<string> generatedJobs, bool expandRatingSearch, int maxDaysAheadDeadline = int.MaxValue, bool _dlc2OnlyAllowCostFreeJobs=false)
	{
		List<JobDesc> list = new List<JobDesc>();
		// When expandRatingSearch is set and nothing matched, minRating drops by 0.5 per pass
		// until a match appears or it reaches zero; e.g. 2.0 tries 2.0, 1.5, 1.0 and 0.5.
		while (minRating > 0f)
		{
			JobDesc[] mRandomJobs = this.m_randomJobs;
			for (int i = 0; i < (int)mRandomJobs.Length; i++)
			{
				JobDesc desc = mRandomJobs[i];
				if (maxkudos >= desc.m_minPreReqKudos && minkudos < desc.m_maxPreReqKudos && maxRating >= desc.m_minPreReqRating && minRating <= desc.m_maxPreReqRating && !currentJobs.Contains(desc) && (string.IsNullOrEmpty(desc.m_preRequisite) || completedJobs.Contains(desc.m_preRequisite)))
				{
					if (maxDaysAheadDeadline != int.MaxValue && JobHasObjectivesTooFarInTheFuture(desc, maxDaysAheadDeadline))
					{
						continue;
					}

                    if (_dlc2OnlyAllowCostFreeJobs && !desc.IsDLC2FreeJob())
                    {
                        continue;
                    }

					list.Add(desc);
				}
			}
			if (list.Count > 0 || !expandRatingSearch)
			{
				break;
			}
			minRating -= 0.5f;
		}
		if (list.Count <= 0)
		{
			return null;
		}
		// Returning null here hands the choice to the story jobs in GenerateJobInternal;
		// Random.Range(0, 100) yields 0 to 99, so s_chanceStoryJob acts as a percentage.
		if (anyStoryJobsFound && (float)UnityEngine.Random.Range(0, 100) < CareerConstants.s_chanceStoryJob)
		{
			return null;
		}
		// Counts how many candidates use each objective id; max ends as the highest count.
		Dictionary<string, int> cutOffCounts = new Dictionary<string, int>();
		int max = 0;
		for (int i = 0; i < list.Count; i++)
		{
			for (int j = 0; j < list[i].m_objectives.Count; j++)
			{
				int count;
				cutOffCounts.TryGetValue(list[i].m_objectives[j].m_id, out count);
				count++;
				if (max < count)
				{
					max = count;
				}
				cutOffCounts[list[i].m_objectives[j].m_id] = count;
			}
		}
		Dictionary<string, int> currentCutOffCounts = new Dictionary<string, int>(cutOffCounts);
		foreach (KeyValuePair<string, int> kvp in cutOffCounts)
		{
			if (max <= kvp.Value)
			{
				continue;
			}
			// Adds duplicate candidates containing this objective to raise its odds. A pick
			// qualifies only if all its objectives are still below max in the running counts; each
			// copy raises minCountReq until it reaches max, so copies added equal the objective's
			// original count, e.g. max 3 and count 1 give minCountReq 2 and one copy.
			// failSafeCount caps attempts at 1000.
			int minCountReq = max - kvp.Value;
			int failSafeCount = 0;
			while (max > minCountReq && ++failSafeCount < 1000)
			{
				JobDesc checkDesc = list[UnityEngine.Random.Range(0, list.Count)];
				bool allObjectivesInvalid = true;
				for (int i = 0; i < checkDesc.m_objectives.Count; i++)
				{
					if (max <= currentCutOffCounts[checkDesc.m_objectives[i].m_id])
					{
						allObjectivesInvalid = false;
						break;
					}
				}
				if (!allObjectivesInvalid)
				{
					continue;
				}
				for (int i = 0; i < checkDesc.m_objectives.Count; i++)
				{
					if (checkDesc.m_objectives[i].m_id == kvp.Key)
					{
						for (int j = 0; j < checkDesc.m_objectives.Count; j++)
						{
							int currCount;
							currentCutOffCounts.TryGetValue(checkDesc.m_objectives[j].m_id, out currCount);
							currCount++;
							currentCutOffCounts[checkDesc.m_objectives[j].m_id] = currCount;
						}
						list.Add(checkDesc);
						minCountReq++;
						break;
					}
				}
			}
		}
		JobDesc d = list[UnityEngine.Random.Range(0, list.Count)];
		// Random.Range(1, 100) yields 1 to 99, so the constant is the percent chance to keep this
		// pick even when it has a Benchmark objective.
		if (CareerConstants.s_chance3DMarkJob >= UnityEngine.Random.Range(1, 100))
		{
			return d;
		}
		bool has3DMarkObjective = false;
		int failsafeCount = 0;
		// Otherwise rerolls up to 100 times to land on a job without any objective id containing
		// "Benchmark"; if the cap is hit, an error is logged and the last pick is returned
		// unchecked.
		do
		{
			has3DMarkObjective = false;
			for (int k = 0; k < d.m_objectives.Count; k++)
			{
				if (d.m_objectives[k].m_id.Contains("Benchmark"))
				{
					has3DMarkObjective = true;
					d = list[UnityEngine.Random.Range(0, list.Count)];
					break;
				}
			}
			if (!has3DMarkObjective)
			{
				break;
			}
		}
		while (++failsafeCount < 100);
		if (failsafeCount >= 100)
		{
			Debug.LogError("3DMark failsafeCount: " + failsafeCount);
		}
		return d;
	}

	/// <summary>
	/// Case-insensitive match, unlike GetJobDesc; logs an error and returns null when absent.
	/// </summary>
	public JobDesc GetSpecificRandomJobDesc(string _jobID)
	{
		JobDesc ret = null;
		JobDesc[] randomJobs = m_randomJobs;
		foreach (JobDesc currDesc in randomJobs)
		{
			if (string.Equals(_jobID, currDesc.m_id, StringComparison.OrdinalIgnoreCase))
			{
				return currDesc;
			}
		}

		Debug.LogError("CareerDesc:GetSpecificRandomJob:Unable to find random job to match: " + _jobID);
		return ret;
	}

    /// <summary>
    /// Same lookup as GetSpecificRandomJobDesc, but over the story table.
    /// </summary>
    public JobDesc GetSpecificStoryJobDesc(string _jobID)
    {
        JobDesc ret = null;
        JobDesc[] storyJobs = m_storyJobs;
        foreach (JobDesc currDesc in storyJobs)
        {
            if (string.Equals(_jobID, currDesc.m_id, StringComparison.OrdinalIgnoreCase))
            {
                return currDesc;
            }
        }

        Debug.LogError("CareerDesc:GetSpecificStoryJobDesc:Unable to find job to match: " + _jobID);
        return ret;
    }

	/// <summary>
	/// Precedence: the random pick wins, then the first eligible story job of type MESSAGE, then a
	/// random eligible story job; null when no story candidate exists either.
	/// </summary>
	private Job GenerateJobInternal(int minkudos, int maxkudos, float minRating, float maxRating, bool includeStory, List<string> completedJobs, IEnumerable<JobDesc> currentJobs, List<string> generatedJobs,bool expandRatingSearch)
	{
		List<JobDesc> desc = new List<JobDesc>();
		if (includeStory)
		{
			JobDesc[] mStoryJobs = this.m_storyJobs;
			for (int i = 0; i < (int)mStoryJobs.Length; i++)
			{
				JobDesc currDesc = mStoryJobs[i];
				// Story jobs already generated or completed are excluded, and a job with a
				// prerequisite needs it completed first.
				if (maxkudos >= currDesc.m_minPreReqKudos && minkudos < currDesc.m_maxPreReqKudos && maxRating >= currDesc.m_minPreReqRating && minRating <= currDesc.m_maxPreReqRating && !generatedJobs.Contains(currDesc.m_id) && !completedJobs.Contains(currDesc.m_id) && (currDesc.m_preRequisite == string.Empty || completedJobs.Contains(currDesc.m_preRequisite)))
				{
					desc.Add(currDesc);
				}
			}
		}
		// Passing whether story candidates exist lets GetRandomJobDesc yield to them by chance.
		JobDesc randomJobDesc = this.GetRandomJobDesc(minkudos, maxkudos, minRating, maxRating, (desc.Count > 0), completedJobs, currentJobs, generatedJobs, expandRatingSearch);
		int index;
		if (randomJobDesc != null)
		{
			return randomJobDesc.Generate(CareerStatus.Get().GetNextJobId());
		}
		JobDesc firstOrDefault = desc.FirstOrDefault<JobDesc>((JobDesc x) => x.m_type == JobDesc.Type.MESSAGE);
		if (firstOrDefault != null)
		{
			return firstOrDefault.Generate(CareerStatus.Get().GetNextJobId());
		}
		if (desc.Count <= 0)
		{
			return null;
		}
		index = UnityEngine.Random.Range(0, desc.Count);
		return desc[index].Generate(CareerStatus.Get().GetNextJobId());
	}

    /// <summary>
    /// Ids already present keep their existing entry; the new one is logged and dropped.
    /// </summary>
    private void AddAdditionalObjectives(TextAsset _additionalObjectives)
    {
        Dictionary<string, ObjectiveDesc> additionalObjectives = HTMLTableReader.GetContents<ObjectiveDesc>(_additionalObjectives);
        foreach (KeyValuePair<string, ObjectiveDesc> objective in additionalObjectives)
        {
            if (m_objectives.ContainsKey(objective.Key))
            {
                Debug.LogWarning("CareerDesc:AddAdditionalObjectives:Objectives already contain an objective with this ID, new one will be ignored. Please fix: " + objective.Key);
                continue;
            }

            m_objectives.Add(objective.Key, objective.Value);
        }   
    }

    /// <summary>
    /// Same merge rule as AddAdditionalObjectives, applied to program requirements.
    /// </summary>
    private void AddAdditionalProgramRequirements(TextAsset _additionalPrograms)
    {
        Dictionary<string, ProgramRequirementsDesc> additionalPrograms = HTMLTableReader.GetContents<ProgramRequirementsDesc>(_additionalPrograms);
        foreach (KeyValuePair<string, ProgramRequirementsDesc> program in additionalPrograms)
        {
            if (m_programRequirements.ContainsKey(program.Key))
            {
                Debug.LogWarning("CareerDesc:AddAdditionalProgramRequirements:Program Requirements already contain an objective with this ID, new one will be ignored. Please fix: " + program.Key);
                continue;
            }

            m_programRequirements.Add(program.Key, program.Value);
        }
    }

}
