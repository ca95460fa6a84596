/*
 * Models one job offered through the inbox, from generation to review. Init rolls rewards and
 * ratings from a JobDesc, builds the objective list and generates a start computer locked to the
 * job. Once the job is accepted, UpdateCompletion re-checks the objectives against the workshop's
 * live computer and moves the job between ACCEPTED and FINISHED. The positive and negative action
 * handlers advance the Status lifecycle from the inbox, and the text getters build email, status
 * and review strings from RandomText terms and bracketed tag substitution. Only m_descId survives
 * serialization; OnDeserialization looks the description up again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using UnityEngine;

[Serializable]
public class Job : IEmail, IReview, IDeserializationCallback
{
	/// <summary>
	/// Lifecycle of a job. NEW becomes READ in OnRead. Accepting gives IN_TRANSIT, which OnArrived
	/// turns into ACCEPTED, or gives ACCEPTED directly when auto-accepted. UpdateCompletion toggles
	/// ACCEPTED and FINISHED, collecting gives COLLECTED, and reject, quit or discard give DONE.
	/// CheckExpiry can set EXPIRED from NEW or READ.
	/// </summary>
	public enum Status
	{
		NEW,
		READ,
		IN_TRANSIT,
		ACCEPTED,
		FINISHED,
		COLLECTED,
		DONE,
		EXPIRED
	}

	/// <summary>
	/// Selects the layout in GetStatusText. Email drops the BootToOS and ReturnPC lines, and
	/// DLC2_Tikkit moves the time-limit objective to a trailing deadline line.
	/// </summary>
	public enum JobStatusTextType
	{
		Normal, 
		Email, 
		DLC_Email, 
		DLC2_Tikkit
	}

	/// <summary>
	/// Persisted key of the description. The NonSerialized m_desc is rebuilt from it in
	/// OnDeserialization.
	/// </summary>
	private string m_descId;

	[NonSerialized]
	protected JobDesc m_desc;

	[NonSerialized]
	private RandomText _m_text;

	/// <summary>
	/// UTC ticks taken when the object is constructed, not when Init runs.
	/// </summary>
	private long m_creationTime = DateTime.UtcNow.Ticks;

	public int m_cashReward;

	public int m_kudosReward;

	public int m_budget;

	private float m_starRating;

	private float m_bonusStarRating;

	protected List<Objective> m_objectives;

	/// <summary>
	/// Objectives kept outside m_objectives. They never count toward completion or IsSuccess, but
	/// any unsatisfied one caps GetStars at 1 for non-story jobs.
	/// </summary>
	private Objective[] m_outrightFails;

	/// <summary>
	/// Retail value of the start computer, recorded by SetUpComputerForJob. OnQuit compares the
	/// current value against it to settle any difference.
	/// </summary>
	protected int m_initialValue;

	private int m_creationDay;

	private int m_reviewDay;

	/// <summary>
	/// Last status text produced by ComputerSave.CheckStatus. OnUnassign clears it.
	/// </summary>
	private string m_pcStatus;

	private bool m_hasDiagnoseObjective;

	private int m_id;

	private ComputerSave m_startComputer;

	public JobGenerationInfo m_generationInfo;

	protected Status m_status;

	/// <summary>
	/// Builds the RandomText lazily on first use and keeps it in the NonSerialized backing field,
	/// so it is rebuilt after a load. Story jobs always get null, and the text getters then fall
	/// back to the fixed strings on m_desc. GetTag is passed as the tag resolver.
	/// </summary>
	protected RandomText m_text
	{
		get
		{
			if (_m_text == null && !m_desc.m_isStory)
			{
				string term = "RandomJob";
				if (GameController.IsITSupportDLC())
				{
					term = "DLC2RandomJob";
				}
				// Esports jobs also pass an extra blacklist term name; other modes pass an empty
				// string.
				_m_text = new RandomText(m_id, term, GetTag, (!GameController.IsEsportsDLC()) ? string.Empty : "EsportsBlacklist");
				if (GameController.IsEsportsDLC())
				{
					global::ElraTor.EsportsJob esportsJob = this as global::ElraTor.EsportsJob;
					if (esportsJob != null)
					{
						_m_text.SetForcedSignOffNameLookUp(esportsJob.GetFromAsNameNotEmail());
					}
				}
			}
			return _m_text;
		}
	}

	protected CareerStatus career => CareerStatus.Get();

	public Job()
	{
		m_generationInfo = new JobGenerationInfo();
	}

	/// <summary>
	/// Must be called once after construction, before any other member that reads m_desc or
	/// m_objectives.
	/// </summary>
	public void Init(JobDesc desc, int id, int day, BenchSlot targetSlot = null, bool _showAllErrors = true)
	{
		global::ElraTor.EsportsJob esportsJob = this as global::ElraTor.EsportsJob;
		global::ElraTor.ITSupportJob iTSupportJob = this as global::ElraTor.ITSupportJob;
		m_desc = desc;
		m_descId = desc.m_id;
		// Unity's integer Random.Range excludes its upper bound, so the cash and kudos rolls land
		// in min to max-1. The float star-rating rolls include max.
		m_cashReward = UnityEngine.Random.Range(desc.m_minCashReward, desc.m_maxCashReward);
		m_kudosReward = UnityEngine.Random.Range(desc.m_minKudosReward, desc.m_maxKudosReward);
		m_budget = desc.m_budget;
		m_starRating = UnityEngine.Random.Range(desc.m_minStarRating, desc.m_maxStarRating);
		m_bonusStarRating = UnityEngine.Random.Range(desc.m_minBonusStarRating, desc.m_maxBonusStarRating);
		m_creationDay = day;
		m_id = id;
		m_objectives = new List<Objective>();
		// BootToOS is added first, so m_objectives is never empty and index 0 is always BootToOS.
		Objective objective = CareerDesc.GetObjective("BootToOS").Generate(this);
		if (esportsJob != null)
		{
			if (esportsJob.IsACriticalJob())
			{
				objective.GetEsportsObjective().m_objectiveType = global::ElraTor.EsportsObjective.EsportsObjectiveType.MANAGER;
			}
			else
			{
				objective.GetEsportsObjective().m_objectiveType = global::ElraTor.EsportsObjective.EsportsObjectiveType.UNSET;
			}
		}
		m_objectives.Add(objective);
		if (GameController.IsITSupportDLC())
		{
			m_desc = desc;
			m_descId = desc.m_id;
		}
		// objectiveIndex advances even when a generated objective is invalid and skipped.
		// Objective types from the desc therefore stay aligned with desc positions, not with list
		// positions.
		int objectiveIndex = 0;
		foreach (ObjectiveDesc objectiveDesc in desc.m_objectives)
		{
			Objective generated = objectiveDesc.Generate(this);
			if (!generated.IsInvalid())
			{
				if (esportsJob != null && !esportsJob.IsASideJob())
				{
					generated.GetEsportsObjective().m_objectiveType = desc.GetEsportsObjectiveTypeForObjectiveIndex(objectiveIndex);
					if (generated.GetEsportsObjective().IsHiddenObjectiveType())
					{
						if (!esportsJob.IsPhoneJob())
						{
							generated.GetEsportsObjective().m_objectiveRevealDay = desc.GetObjectiveRevealDayForObjectiveID(desc.m_id, objectiveDesc.m_id);
						}
						generated.SetHidden();
					}
				}
				else if (iTSupportJob != null)
				{
					generated.GetITSupportObjective().m_objectiveType = desc.GetITSupportObjectiveTypeForObjectiveIndex(objectiveIndex);
					if (generated.GetITSupportObjective().IsHiddenObjectiveType())
					{
						generated.SetHidden();
					}
				}
				m_objectives.Add(generated);
			}
			objectiveIndex++;
		}
		foreach (Objective existing in m_objectives)
		{
			if (existing.GetType() == Objective.Type.DIAGNOSE)
			{
				m_hasDiagnoseObjective = true;
			}
		}
		// Picks half of the optional pool, rounded up, without repeats. For example, 5 optional
		// objectives give (5+1)/2 = 3 picks, 1 gives 1 and 0 gives 0. An invalid pick still uses
		// up its slot.
		int optionalCount = (desc.m_optionalObjectives.Count + 1) / 2;
		List<ObjectiveDesc> optionalPool = new List<ObjectiveDesc>(desc.m_optionalObjectives);
		for (int i = 0; i < optionalCount; i++)
		{
			int index = UnityEngine.Random.Range(0, optionalPool.Count);
			Objective optional = optionalPool[index].Generate(this);
			if (!optional.IsInvalid())
			{
				m_objectives.Add(optional);
			}
			optionalPool.RemoveAt(index);
		}
		// Builds outright-fail objectives from the comma-separated id list in CareerConstants.
		// They are created directly rather than through Generate.
		m_outrightFails = (from x in CareerConstants.s_outrightFailObjectives.Split(new char[1] { ',' })
			select Objective.Create(CareerDesc.GetObjective(x), this)).ToArray();
		// No start computer is generated for id 0, so GetStartComputer stays null for such jobs.
		if (m_id != 0)
		{
			bool showErrors = ElraTor.EsportsStoryDLC.ShouldShowAllErrors();
			if (GameController.IsITSupportDLC())
			{
				showErrors = m_desc.m_isStory;
			}
			// For non-story jobs GenerateComputer also overwrites m_budget from the generated
			// parts' cost, replacing the desc.m_budget set above.
			m_startComputer = GenerateComputer(showErrors);
			if (m_startComputer != null)
			{
				m_startComputer.CheckStatus(out m_pcStatus, this);
			}
		}
		// Esports auto-accept goes through OnAccept. The base game spawns the PC and sets ACCEPTED
		// directly, skipping objective OnAccept hooks and UpdateCompletion. IT Support does
		// neither here.
		if (GameController.IsEsportsDLC())
		{
			if (m_desc.m_autoAccept || global::ElraTor.SceneOnlySingleton<global::ElraTor.EsportsStoryDLC>.Instance.DebugSceneConfig.AutoAcceptAllJobs)
			{
				OnAccept(true, targetSlot);
			}
		}
		else if (!GameController.IsITSupportDLC() && m_desc.m_autoAccept)
		{
			if ((bool)WorkshopController.Get())
			{
				WorkshopController.Get().slsys.RefreshSlots();
				WorkshopController.Get().SpawnPC(m_startComputer, targetSlot, _showAllErrors);
			}
			m_status = Status.ACCEPTED;
		}
		// Applied after GenerateComputer, so the derived budget is also reduced. Integer
		// arithmetic truncates; with a penalty of 80, a reward of 999 becomes 799.
		if (CareerStatus.IsHardMode() && !m_desc.m_isStory)
		{
			m_cashReward = m_cashReward * CareerConstants.s_hardModeRewardPenalty / 100;
			m_budget = m_budget * CareerConstants.s_hardModeBudgetPenalty / 100;
		}
		// Finalisation runs last, after every objective, including the optional ones, is in the
		// list.
		foreach (Objective finalObjective in m_objectives)
		{
			finalObjective.FinaliseObjective();
		}
	}

	/// <summary>
	/// While the job is on a bench or in storage, this returns the workshop's live computer, which
	/// the player edits. Otherwise it returns the untouched start computer.
	/// </summary>
	public ComputerSave GetComputer()
	{
		if (m_status == Status.ACCEPTED || m_status == Status.FINISHED)
		{
			return WorkshopController.Get().GetComputerForJob(this);
		}
		return m_startComputer;
	}

	public ComputerSave GetStartComputer()
	{
		return m_startComputer;
	}

	/// <summary>
	/// Returns null only when random generation fails; IsValid then rejects the job.
	/// </summary>
	protected virtual ComputerSave GenerateComputer(bool _showError = true)
	{
		ComputerSave computerSave;
		if (!m_desc.m_isStory)
		{
			computerSave = RandomJobComputer.Generate(this, m_objectives, out var rawCost);
			if (computerSave == null)
			{
				return null;
			}
			// Budget is the raw part cost plus a percentage margin. For example, rawCost 500 with
			// m_budgetPercentage 20 gives 500 * 120 / 100 = 600.
			m_budget = rawCost * (100 + m_desc.m_budgetPercentage) / 100;
		}
		else
		{
			computerSave = m_desc.GenerateComputer(_showError);
		}
		return SetUpComputerForJob(computerSave);
	}

	/// <summary>
	/// Tags the computer and every part with the job id and lets each objective condition the
	/// machine. The benchmark and retail value are captured only after that conditioning, so
	/// m_initialValue reflects the state the player receives.
	/// </summary>
	protected ComputerSave SetUpComputerForJob(ComputerSave save)
	{
		save.m_status.jobID = m_id;
		save.m_status.bootedToOS = false;
		foreach (PartInstance part in save.GetAllParts())
		{
			part.LockToJob(m_id);
		}
		foreach (Objective objective in m_objectives)
		{
			objective.ConditionComputer(save);
			objective.UnlockReplaceableParts(save);
		}
		save.m_status.lastBenchMark = save.Get3dMarkScore();
		save.m_status.benchMarkIsCurrent = true;
		m_initialValue = save.GetRetailValue();
		return save;
	}

	public bool HasHiddenObjectives()
	{
		foreach (Objective objective in m_objectives)
		{
			if (objective.IsHidden())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds hidden bonus objectives after generation by comparing the start machine with a target
	/// finish machine.
	/// </summary>
	public void GenerateHiddenObjectives(ComputerSave start, ComputerSave finish)
	{
		bool allowNoCostJobs = false;
		if (GameController.IsITSupportDLC() && global::ElraTor.SceneOnlySingleton<global::ElraTor.ITSupportStoryDLC>.Instance.ShouldOnlyGetCostFreeJobs())
		{
			allowNoCostJobs = true;
		}
		string hiddenObjectiveIds;
		// Build jobs use their own list. Jobs where finish adds no new parts, or IT Support runs
		// limited to cost-free jobs, use the no-budget list.
		if (GetJobType() == JobDesc.Type.BUILD)
		{
			hiddenObjectiveIds = CareerConstants.GetHiddenObjectivesBuild();
		}
		else if (allowNoCostJobs || !ComputerSave.GetNewParts(start, finish).Any())
		{
			hiddenObjectiveIds = CareerConstants.GetHiddenObjectivesNoBudget();
		}
		else
		{
			hiddenObjectiveIds = CareerConstants.GetHiddenObjectives();
		}
		// Drops any candidate whose type is already covered by an existing objective, as decided
		// by RemoveHiddenObjective.
		List<ObjectiveDesc> candidates = (from x in hiddenObjectiveIds.Split(new char[1] { ',' }).Select((string objectiveId) => CareerDesc.GetObjective(objectiveId))
			where !m_objectives.Any((Objective y) => RemoveHiddenObjective(x, y))
			select x).ToList();
		// A scan candidate is dropped when the boot drive differs between the start and finish
		// machines.
		if (start.GetBiosConfig().GetBootDrive() != finish.GetBiosConfig().GetBootDrive())
		{
			candidates.RemoveAll((ObjectiveDesc x) => x.m_type == Objective.Type.RUN_SCAN);
		}
		int added = 0;
		// The base game aims for 2 hidden objectives. IT Support rolls 1 to numHiddenForLevel
		// inclusive; for example, 3 gives 1, 2 or 3.
		int targetCount = 2;
		if (GameController.IsITSupportDLC())
		{
			int numHiddenForLevel = global::ElraTor.ITSupportLevelRandomHiddenObjectives.GetNumHiddenForLevel(LevelProgression.GetLevel(CareerStatus.Get().GetKudos()));
			targetCount = UnityEngine.Random.Range(1, numHiddenForLevel + 1);
		}
		// Each pass draws a candidate with RemoveRandom. The loop ends once targetCount valid
		// objectives are added or the candidates run out; a draw that ends invalid or disallowed
		// does not count.
		while (added < targetCount && candidates.Count > 0)
		{
			Objective objective = Objective.Create(candidates.RemoveRandom(), this);
			if (GameController.IsITSupportDLC())
			{
				global::ElraTor.ITSupportJob iTSupportJob = this as global::ElraTor.ITSupportJob;
				if (!iTSupportJob.AllowThisHiddenObjective(objective))
				{
					continue;
				}
				objective.GetITSupportObjective().m_objectiveType = global::ElraTor.ITSupportObjective.ITSupportObjectiveType.SECONDARY;
			}
			objective.ConditionRandomComputer(this, start, finish);
			objective.DeriveRandomTarget(finish);
			if (!objective.IsInvalid())
			{
				objective.SetHidden();
				m_objectives.Add(objective);
				added++;
			}
		}
	}

	public virtual void AddAdditionalRandomObjectives(ComputerSave start, ComputerSave finish)
	{
	}

	/// <summary>
	/// Returns true when an existing objective makes a hidden candidate redundant: the same type,
	/// or an existing benchmark-score objective covering a run-benchmark candidate.
	/// </summary>
	protected bool RemoveHiddenObjective(ObjectiveDesc desc, Objective obj)
	{
		if (desc.m_type == obj.GetType())
		{
			return true;
		}
		if (desc.m_type == Objective.Type.RUN_BENCHMARK && obj.GetType() == Objective.Type.BENCHMARK_SCORE)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only skippable jobs still waiting in the inbox (NEW or READ) can expire. This happens when a
	/// visible time limit has been reached, or when today is later than s_jobExpiry working days
	/// after the creation day.
	/// </summary>
	public void CheckExpiry()
	{
		if (m_status == Status.READ || m_status == Status.NEW)
		{
			if (!m_desc.m_isSkippable)
			{
				return;
			}
			int today = CareerStatus.Get().GetToday();
			foreach (Objective objective in m_objectives)
			{
				if (!objective.IsHidden() && objective is TimeLimitObjective timeLimitObjective && today >= timeLimitObjective.GetTimeLimit())
				{
					m_status = Status.EXPIRED;
				}
			}
			if (today > CareerStatus.Get().GetCalendar().GetWorkingDaysAfter(m_creationDay, CareerConstants.s_jobExpiry))
			{
				m_status = Status.EXPIRED;
			}
		}
	}

	/// <summary>
	/// Build jobs need a free post-it slot, and without one nothing changes. Other jobs either
	/// spawn the PC now when auto-accepting, or go IN_TRANSIT with delivery scheduled one day
	/// ahead. An IT Support message stays NEW instead.
	/// </summary>
	public virtual void OnAccept(bool _autoAccepting, BenchSlot _targetSlot = null, bool _autoTurnOn = true)
	{
		if (GetJobType() == JobDesc.Type.BUILD && !WorkshopController.Get().AreAnyPostItSlotFree())
		{
			MessageBox.Show(I2.Loc.ScriptLocalization.Email.CANT_ACCEPT, I2.Loc.ScriptLocalization.Email.NO_SPACE_FOR_POST_IT);
			return;
		}
		Tutorial.OnAcceptJob(this);
		if (GetJobType() == JobDesc.Type.BUILD)
		{
			m_status = Status.ACCEPTED;
			WorkshopController.Get().SpawnJobPostItAtAnySlot(this);
		}
		else if (_autoAccepting)
		{
			if (GameController.IsITSupportDLC() && GetJobType() == JobDesc.Type.MESSAGE)
			{
				m_status = Status.NEW;
			}
			else
			{
				if ((bool)WorkshopController.Get())
				{
					WorkshopController.Get().slsys.RefreshSlots();
					WorkshopController.Get().SpawnPC(m_startComputer, _targetSlot, m_desc.m_isStory);
				}
				m_status = Status.ACCEPTED;
			}
		}
		else
		{
			m_status = Status.IN_TRANSIT;
			// The calendar is expected to call OnArrived when the delivery lands, which sets
			// ACCEPTED.
			CareerStatus.Get().GetCalendar().ScheduleJobDelivery(1, m_id);
		}
		foreach (Objective objective in m_objectives)
		{
			objective.OnAccept(this);
			if (!GameController.IsITSupportDLC())
			{
				Tutorial.OnAcceptObjective(objective);
			}
		}
		// Runs immediately, so a job whose objectives are already met can become FINISHED at
		// accept time.
		UpdateCompletion();
	}

	public void OnArrived()
	{
		m_status = Status.ACCEPTED;
	}

	public void OnRejected()
	{
		career.OnReject(this);
		m_status = Status.DONE;
	}

	/// <summary>
	/// Records today as the review day that GetDay reports.
	/// </summary>
	public virtual void OnCollected()
	{
		SoundPlayer.Get().Play2DSound(SoundPlayer.Get().m_collectSound);
		m_reviewDay = CareerStatus.Get().GetToday();
		m_status = Status.COLLECTED;
		career.OnCollect(this);
		Tutorial.OnCollectJob(this);
	}

	/// <summary>
	/// Non-build jobs are settled by the change in the PC's retail value. A gain only asks for
	/// confirmation. A loss charges the player the difference; for example, an initial 500 and a
	/// current 420 costs 80. If SpendCash fails, a refusal is shown and the job stays accepted.
	/// Equal value, no PC or a build job quits at once.
	/// </summary>
	public void OnQuit()
	{
		if (GetJobType() != JobDesc.Type.BUILD)
		{
			ComputerSave computerForJob = WorkshopController.Get().slsys.GetComputerForJob(this);
			if (computerForJob != null)
			{
				int retailValue = computerForJob.GetRetailValue();
				if (retailValue > m_initialValue)
				{
					MessageBox.Show(I2.Loc.ScriptLocalization.Email.QUIT_JOB_TITLE, string.Format(I2.Loc.ScriptLocalization.Email.QUIT_JOB_OVER, m_initialValue.ToCash(), retailValue.ToCash()), DoQuit);
				}
				else if (retailValue < m_initialValue)
				{
					MessageBox.Show(I2.Loc.ScriptLocalization.Email.QUIT_JOB_TITLE, string.Format(I2.Loc.ScriptLocalization.Email.QUIT_JOB_UNDER, m_initialValue.ToCash(), retailValue.ToCash(), (m_initialValue - retailValue).ToCash()), delegate
					{
						if (CareerStatus.Get().SpendCash(m_initialValue - retailValue))
						{
							DoQuit();
						}
						else
						{
							MessageBox.Show(I2.Loc.ScriptLocalization.Email.QUIT_JOB_TITLE, string.Format(I2.Loc.ScriptLocalization.Email.QUIT_JOB_REFUSED, (m_initialValue - retailValue).ToCash()), null);
						}
					});
				}
				else
				{
					DoQuit();
				}
			}
			else
			{
				DoQuit();
			}
		}
		else
		{
			DoQuit();
		}
	}

	/// <summary>
	/// Re-evaluates every objective, including outright fails, against the start computer, so
	/// progress shown reverts to the unedited machine.
	/// </summary>
	public void OnUnassign()
	{
		foreach (Objective item in m_objectives.Concat(m_outrightFails))
		{
			item.UpdateSatisifiedBy(this, m_startComputer);
		}
		m_pcStatus = string.Empty;
	}

	/// <summary>
	/// Sets the review day before ShowResult, so the result screen sees it, and ends with DONE.
	/// </summary>
	private void DoQuit()
	{
		m_reviewDay = CareerStatus.Get().GetToday();
		ShowResult();
		career.OnQuit(this);
		m_status = Status.DONE;
	}

	public virtual void OnDiscard()
	{
		career.OnDiscard(this);
		m_status = Status.DONE;
	}

	/// <summary>
	/// Only ACCEPTED or FINISHED jobs with a computer in a workshop slot are evaluated. allComplete
	/// starts from the computer's own CheckStatus result and is cleared by any visible objective
	/// that is unsatisfied.
	/// </summary>
	public void UpdateCompletion()
	{
		if (m_status == Status.ACCEPTED || m_status == Status.FINISHED)
		{
			if (!WorkshopController.Get())
			{
				return;
			}
			ComputerSave computerForJob = WorkshopController.Get().slsys.GetComputerForJob(this);
			if (computerForJob != null)
			{
				bool allComplete = computerForJob.CheckStatus(out m_pcStatus);
				bool needsReturnPC = true;
				// needsReturnPC is true in the base game. The DLC job subclasses decide for
				// themselves.
				bool hasReturnPC = m_objectives.Count((Objective x) => x.GetType() == Objective.Type.RETURN_PC) > 0;
				if (GameController.IsEsportsDLC())
				{
					global::ElraTor.EsportsJob esportsJob = this as global::ElraTor.EsportsJob;
					needsReturnPC = esportsJob.NeedsReturnPCObjective();
				}
				else if (GameController.IsITSupportDLC())
				{
					global::ElraTor.ITSupportJob iTSupportJob = this as global::ElraTor.ITSupportJob;
					needsReturnPC = iTSupportJob.NeedsReturnPCObjective();
				}
				// While a ReturnPC objective still has to be added, an unmet time limit does not
				// block completion. Otherwise ReturnPC could never appear for a job that runs over
				// time.
				bool ignoreTimeLimit = needsReturnPC && !hasReturnPC;
				foreach (Objective objective in m_objectives)
				{
					if (!objective.UpdateSatisifiedBy(this, computerForJob) && !objective.IsHidden() && (objective.GetType() != Objective.Type.TIME_LIMIT || !ignoreTimeLimit))
					{
						allComplete = false;
					}
				}
				// Once everything else passes, ReturnPC is added and checked right away. The job
				// only becomes FINISHED on a call where ReturnPC is also satisfied.
				if (allComplete && needsReturnPC && !hasReturnPC)
				{
					Objective returnObjective = Objective.Create(CareerDesc.GetObjective("ReturnPC"), this);
					if (GameController.IsElraTorDLC())
					{
						// In the ElraTor DLC, a trailing time limit is kept last by inserting
						// ReturnPC just before it. This indexing assumes m_objectives is
						// non-empty, which BootToOS always ensures.
						int index = m_objectives.Count - 1;
						if (m_objectives[index] is TimeLimitObjective)
						{
							m_objectives.Insert(index, returnObjective);
						}
						else
						{
							m_objectives.Add(returnObjective);
						}
					}
					else
					{
						m_objectives.Add(returnObjective);
					}
					if (!returnObjective.UpdateSatisifiedBy(this, computerForJob))
					{
						allComplete = false;
					}
				}
				// Losing a requirement drops FINISHED back to ACCEPTED. The calendar is marked
				// dirty only when the status actually changed.
				Status previousStatus = m_status;
				if (allComplete)
				{
					m_status = Status.FINISHED;
					if (GameController.IsITSupportDLC())
					{
						global::ElraTor.SceneOnlySingleton<global::ElraTor.ITSupportStoryDLC>.Instance.TikkitBoard.TryMoveJobCardToInProgress(this as global::ElraTor.ITSupportJob, global::ElraTor.TikkITListType.Nightshift);
					}
				}
				else if (m_status == Status.FINISHED)
				{
					m_status = Status.ACCEPTED;
				}
				Objective[] outrightFails = m_outrightFails;
				foreach (Objective outrightFail in outrightFails)
				{
					outrightFail.UpdateSatisifiedBy(this, computerForJob);
				}
				if (m_status != previousStatus)
				{
					CareerStatus.Get().GetCalendar().SetDirty();
				}
			}
		}
	}

	/// <summary>
	/// Story jobs are always valid. Random jobs need a start computer and a budget of zero or more,
	/// checked after rounding. No objective may be invalid, and no objective flagged
	/// MustStartIncomplete may already be satisfied by the start machine.
	/// </summary>
	public bool IsValid()
	{
		if (GetDesc().m_isStory)
		{
			return true;
		}
		ComputerSave startComputer = GetStartComputer();
		if (startComputer == null)
		{
			return false;
		}
		if (GetBudget() < 0)
		{
			Debug.LogWarningFormat("Discarded a job ({0}:{1}) because it had negative budget: {2}", GetDesc().m_id, GetJobType(), GetBudget());
			return false;
		}
		bool value = false;
		foreach (Objective objective in GetObjectives())
		{
			if (objective.MustStartIncomplete() && objective.UpdateSatisifiedBy(this, GetStartComputer()))
			{
				value = true;
				LogPCOrJobWarningFormat(m_desc.m_isStory, "Discarded a job ({0}:{1}) because an objective ({2}) was already complete", GetDesc().m_id, GetJobType(), objective.GetType());
				break;
			}
			if (objective.IsInvalid())
			{
				value = true;
				LogPCOrJobWarningFormat(m_desc.m_isStory, "Discarded a job ({0}:{1}) because an objective ({2}) was invalid (e.g. zero target)", GetDesc().m_id, GetJobType(), objective.GetType());
				break;
			}
		}
		if (value)
		{
			return false;
		}
		return true;
	}

	public List<Objective> GetObjectives()
	{
		return m_objectives;
	}

	public JobDesc GetDesc()
	{
		return m_desc;
	}

	public JobDesc.Type GetJobType()
	{
		return m_desc.m_type;
	}

	public Status GetStatus()
	{
		return m_status;
	}

	public int GetKudos()
	{
		return m_kudosReward;
	}

	/// <summary>
	/// Total payout is labour plus the budget value of each part found on the job's current
	/// computer but not on the start computer. If there is no current computer, it is labour alone.
	/// </summary>
	public virtual int GetCash()
	{
		return m_cashReward + GetNewParts().Sum((PartInstance x) => x.GetBudgetValue());
	}

	public int GetLabour()
	{
		return m_cashReward;
	}

	/// <summary>
	/// Rounds m_budget in place before returning it, so the stored value is changed by the first
	/// call.
	/// </summary>
	public int GetBudget()
	{
		RoundBudget();
		return m_budget;
	}

	/// <summary>
	/// Rounds up to a step taken from the first m_jobBudgetConstants key that is at least the
	/// budget, or to s_maxBudgetNearest if none matches. For example, 1230 with a step of 50 gives
	/// 50 - 30 + 1230 = 1250, and exact multiples are left unchanged.
	/// </summary>
	private void RoundBudget()
	{
		if (m_desc.m_isStory)
		{
			return;
		}
		int nearest = CareerConstants.s_maxBudgetNearest;
		foreach (KeyValuePair<int, int> jobBudgetConstant in CareerDesc.Get().m_jobBudgetConstants)
		{
			if (m_budget <= jobBudgetConstant.Key)
			{
				nearest = jobBudgetConstant.Value;
				break;
			}
		}
		if (m_budget % nearest != 0)
		{
			m_budget = nearest - m_budget % nearest + m_budget;
		}
	}

	public bool IsFinished()
	{
		return m_status == Status.FINISHED;
	}

	public virtual string GetFrom()
	{
		return (m_text == null) ? m_desc.m_from : m_text.GetFrom();
	}

	public virtual string GetSubject()
	{
		// The subject term is the job type name plus "Subject".
		return DoBodySubstitutions((m_text == null) ? m_desc.m_subject : m_text.GetTerm(GetJobType().ToString() + "Subject"));
	}

	public string GetBody()
	{
		string term = ((!GameController.IsEsportsDLC()) ? "Body" : "ESportsBody");
		return DoBodySubstitutions((m_text == null) ? m_desc.m_body : m_text.GetTerm(term));
	}

	/// <summary>
	/// Builds the localisation key from the stored description id, so it works without m_desc.
	/// </summary>
	public string GetBodyLookUp()
	{
		return "Job/" + m_descId + "_BODY";
	}

	/// <summary>
	/// Build jobs pick a fixed success or fail term by IsSuccess. Other random jobs use the
	/// RandomText review, and story jobs use the desc text. Tags are substituted in every case.
	/// </summary>
	public virtual string GetReview()
	{
		string text;
		if (m_text != null)
		{
			if (GetJobType() == JobDesc.Type.BUILD)
			{
				text = m_text.GetTerm((!IsSuccess()) ? "BUILD_fail" : "BUILD_review");
			}
			else
			{
				text = m_text.GetReview();
			}
		}
		else
		{
			text = m_desc.m_review;
		}
		return DoBodySubstitutions(text);
	}

	/// <summary>
	/// Draws an integer from 0 to 999 inside a RandomSeed scope keyed by m_id.
	/// </summary>
	public int GetAvatarId()
	{
		using (new RandomSeed(m_id))
		{
			return UnityEngine.Random.Range(0, 1000);
		}
	}

	public virtual Sprite GetIcon()
	{
		// Indexed by the enum's integer value, so m_jobIcons needs an entry for each JobDesc.Type.
		return CareerDesc.Get().m_jobIcons[(int)GetJobType()];
	}

	public virtual bool IsUnread()
	{
		return m_status == Status.NEW;
	}

	/// <summary>
	/// Counts visible objectives only, including ReturnPC while it is present. Outright fails are
	/// not considered.
	/// </summary>
	public bool IsSuccess()
	{
		foreach (Objective objective in m_objectives)
		{
			if (!objective.IsHidden() && !objective.IsSatisified())
			{
				return false;
			}
		}
		return true;
	}

	public string GetPCStatusText()
	{
		return m_pcStatus;
	}

	private static string GetUnsatisfiedColour(Objective.ObjectiveVisibilty _visiblity)
	{
		if (_visiblity == Objective.ObjectiveVisibilty.ShowAsVisibleButOptional)
		{
			return JobStatusObjective.GetOptionalColourAsHex();
		}
		return "<color=#ff0000>";
	}

	/// <summary>
	/// Builds one bullet line. When coloured, satisfied objectives are green; unsatisfied ones are
	/// red, or use the optional colour for optional objectives, which are also italicised.
	/// </summary>
	private string GetObjectiveText(Objective _objective, bool _colouredObjectives, Objective.ObjectiveVisibilty _visiblity)
	{
		string text = "• ";
		if (_colouredObjectives)
		{
			if (_objective.IsSatisified())
			{
				text += "<color=#38B061>";
			}
			else
			{
				text += GetUnsatisfiedColour(_visiblity);
			}
		}
		if (_visiblity == Objective.ObjectiveVisibilty.ShowAsVisibleButOptional)
		{
			text += "<i>";
		}
		text += _objective.GetDescription(this);
		if (_visiblity == Objective.ObjectiveVisibilty.ShowAsVisibleButOptional)
		{
			text += "</i>";
		}
		if (_colouredObjectives)
		{
			text += "</color>\n";
		}
		else
		{
			text += "\n";
		}
		return text;
	}

	/// <summary>
	/// Returns tab-indented lines for the objectives that a diagnose objective normally hides. They
	/// are appended under the diagnose line when hidden objectives are shown.
	/// </summary>
	private string GetDiagnoseObjectiveSubStrings(bool _colouredObjectives)
	{
		string text = string.Empty;
		foreach (Objective objective in m_objectives)
		{
			if (objective.IsObjectiveTypeHiddenByDiagnose())
			{
				text = text + "\t" + GetObjectiveText(objective, _colouredObjectives, Objective.ObjectiveVisibilty.ShowAsVisible);
			}
		}
		return text;
	}

	/// <summary>
	/// Colours appear only while the job is ACCEPTED or FINISHED. Required lines come before
	/// optional ones, whatever order they have in m_objectives.
	/// </summary>
	public string GetStatusText(JobStatusTextType _displayType)
	{
		string requiredText = string.Empty;
		string optionalText = string.Empty;
		TimeLimitObjective timeLimitObjective = null;
		bool coloured = m_status == Status.ACCEPTED || m_status == Status.FINISHED;
		foreach (Objective objective in m_objectives)
		{
			if (_displayType == JobStatusTextType.Email && (objective.GetType() == Objective.Type.BOOT_TO_OS || objective.GetType() == Objective.Type.RETURN_PC))
			{
				continue;
			}
			Objective.ObjectiveVisibilty objectUIVisibility = objective.GetObjectUIVisibility(this);
			switch (objectUIVisibility)
			{
			case Objective.ObjectiveVisibilty.DiagnoseSubObjectiveHidden:
			case Objective.ObjectiveVisibilty.DoNotShow:
			case Objective.ObjectiveVisibilty.DiagnoseSubObjectiveVisible:
				break;
			default:
			{
				// In Tikkit mode, time limits are left out of the list and the last one found is
				// shown after it with a deadline label.
				if (_displayType == JobStatusTextType.DLC2_Tikkit && objective is TimeLimitObjective)
				{
					if (timeLimitObjective != null)
					{
						Debug.LogWarning("Job:GetStatus:Multiple time limit objectives are not supported");
					}
					timeLimitObjective = objective as TimeLimitObjective;
					break;
				}
				string line = GetObjectiveText(objective, coloured, objectUIVisibility);
				// The diagnose sub-objectives are expanded only under the esports or IT Support
				// show-hidden settings.
				bool showHidden = (GameController.IsEsportsDLC() && global::ElraTor.EsportsObjective.ShouldShowHiddenObjectives()) || (GameController.IsITSupportDLC() && global::ElraTor.SceneOnlySingleton<global::ElraTor.ITSupportStoryDLC>.Instance.Progression.EasyModeData.ShowHiddenObjectives);
				if (showHidden && objective.GetType() == Objective.Type.DIAGNOSE)
				{
					line += GetDiagnoseObjectiveSubStrings(coloured);
				}
				if (objectUIVisibility == Objective.ObjectiveVisibilty.ShowAsVisibleButOptional)
				{
					optionalText += line;
				}
				else
				{
					requiredText += line;
				}
				break;
			}
			}
		}
		string result = requiredText + optionalText;
		if (_displayType == JobStatusTextType.DLC2_Tikkit && timeLimitObjective != null)
		{
			Objective.ObjectiveVisibilty deadlineVisibility = timeLimitObjective.GetObjectUIVisibility(this);
			result += "TikkIT/Deadline".Localized() + GetObjectiveText(timeLimitObjective, coloured, deadlineVisibility);
		}
		return result;
	}

	/// <summary>
	/// Story jobs have no outright fails and return null. Otherwise the first unsatisfied one is
	/// returned.
	/// </summary>
	public Objective GetOutrightFail()
	{
		if (m_desc.m_isStory)
		{
			return null;
		}
		Objective[] outrightFails = m_outrightFails;
		foreach (Objective objective in outrightFails)
		{
			if (!objective.IsSatisified())
			{
				return objective;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for story jobs, but an empty list when a random job has no failures.
	/// </summary>
	public List<Objective> GetOutrightFails()
	{
		if (m_desc.m_isStory)
		{
			return null;
		}
		List<Objective> list = new List<Objective>();
		Objective[] outrightFails = m_outrightFails;
		foreach (Objective objective in outrightFails)
		{
			if (!objective.IsSatisified())
			{
				list.Add(objective);
			}
		}
		return list;
	}

	/// <summary>
	/// ReturnPC is ignored. Any unmet visible objective or any outright fail gives exactly 1 star.
	/// Otherwise the result is m_starRating plus the bonus scaled by the share of hidden objectives
	/// met; for example, 2 of 3 met with a 1.5 bonus adds 1.0.
	/// </summary>
	public float GetStars()
	{
		int hiddenCount = 0;
		int hiddenSatisfied = 0;
		bool allVisibleSatisfied = true;
		foreach (Objective objective in m_objectives)
		{
			if (objective.GetType() != Objective.Type.RETURN_PC)
			{
				if (objective.IsHidden())
				{
					hiddenCount++;
					if (objective.IsSatisified())
					{
						hiddenSatisfied++;
					}
				}
				else if (!objective.IsSatisified())
				{
					allVisibleSatisfied = false;
				}
			}
		}
		if (!allVisibleSatisfied || GetOutrightFail() != null)
		{
			return 1f;
		}
		float baseStars = ((!allVisibleSatisfied) ? 0f : m_starRating);
		float bonusStars = ((hiddenCount <= 0) ? 0f : ((float)hiddenSatisfied * m_bonusStarRating / (float)hiddenCount));
		// IT Support awards the full bonus when the job has no hidden objectives at all.
		if (GameController.IsITSupportDLC() && hiddenCount == 0)
		{
			bonusStars = m_bonusStarRating;
		}
		return baseStars + bonusStars;
	}

	/// <summary>
	/// Returns parts on the workshop's current computer for this job that were not on the start
	/// computer, or none when it is not in a slot.
	/// </summary>
	public IEnumerable<PartInstance> GetNewParts()
	{
		ComputerSave computerForJob = WorkshopController.Get().slsys.GetComputerForJob(this);
		if (computerForJob != null)
		{
			return ComputerSave.GetNewParts(m_startComputer, computerForJob);
		}
		return new PartInstance[0];
	}

	public long GetCreationTime()
	{
		return m_creationTime;
	}

	public int GetId()
	{
		return m_id;
	}

	public int GetInitialValue()
	{
		return m_initialValue;
	}

	public int GetCreationDay()
	{
		return m_creationDay;
	}

	public bool HasDiagnoseObjective()
	{
		return m_hasDiagnoseObjective;
	}

	/// <summary>
	/// With excludeHidden, only visible objectives of the type count.
	/// </summary>
	public bool HasObjective(Objective.Type type, bool excludeHidden = false)
	{
		if (excludeHidden)
		{
			return m_objectives.Any((Objective x) => x.GetType() == type && !x.IsHidden());
		}
		return m_objectives.Any((Objective x) => x.GetType() == type);
	}

	public bool HasObjective(params Objective.Type[] types)
	{
		return m_objectives.Any((Objective x) => types.Any((Objective.Type y) => x.GetType() == y));
	}

	public virtual string GetPositiveAction()
	{
		if (m_desc.m_type == JobDesc.Type.MESSAGE)
		{
			return string.Empty;
		}
		return GetActionForStatus(m_status);
	}

	/// <summary>
	/// Returns the inbox button label for a status. READ shows accept or the unmet prerequisite.
	/// ACCEPTED points to storage, the whiteboard or the workbench, depending on where the job's
	/// computer is. Other statuses show no action.
	/// </summary>
	protected string GetActionForStatus(Status _status)
	{
		switch (_status)
		{
		case Status.READ:
			if (CanAccept())
			{
				return I2.Loc.ScriptLocalization.Email.ACCEPT;
			}
			return GetAcceptFailText();
		case Status.ACCEPTED:
		{
			WorkshopController workshopController = WorkshopController.Get();
			if ((bool)workshopController && workshopController.GetComputerStorageIDForJob(this) >= 0)
			{
				return I2.Loc.ScriptLocalization.Email.PICK_UP_PC;
			}
			if ((bool)workshopController && workshopController.GetBenchSlotIDForJob(this) == -1)
			{
				return I2.Loc.ScriptLocalization.Email.GO_TO_WHITEBOARD;
			}
			return I2.Loc.ScriptLocalization.Email.GO_TO_WORKBENCH;
		}
		case Status.IN_TRANSIT:
			return I2.Loc.ScriptLocalization.Email.IN_TRANSIT;
		case Status.FINISHED:
			return I2.Loc.ScriptLocalization.Email.COLLECT;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Messages and collected jobs always offer discard. Non-skippable jobs otherwise offer
	/// nothing.
	/// </summary>
	public virtual string GetNegativeAction()
	{
		if (m_desc.m_type == JobDesc.Type.MESSAGE || m_status == Status.COLLECTED)
		{
			return I2.Loc.ScriptLocalization.Email.DISCARD;
		}
		if (!m_desc.m_isSkippable)
		{
			return string.Empty;
		}
		switch (m_status)
		{
		case Status.READ:
			return I2.Loc.ScriptLocalization.Email.REJECT;
		case Status.ACCEPTED:
			return I2.Loc.ScriptLocalization.Email.QUIT;
		case Status.EXPIRED:
			return I2.Loc.ScriptLocalization.Email.EXPIRED;
		default:
			return string.Empty;
		}
	}

	public void OnPositiveAction()
	{
		HandlePositiveAction(m_status);
	}

	/// <summary>
	/// Each branch mirrors a label from GetActionForStatus, so the two must stay in step.
	/// </summary>
	protected virtual void HandlePositiveAction(Status _status)
	{
		WorkshopController workshopController = WorkshopController.Get();
		switch (_status)
		{
		case Status.READ:
			if (CanAccept())
			{
				bool instantDelivery = false;
				if (GameController.IsEsportsDLC())
				{
					global::ElraTor.EsportsJob esportsJob = this as global::ElraTor.EsportsJob;
					// Instant esports delivery plays a delayed doorbell and passes true to
					// OnAccept, so the PC is spawned immediately.
					instantDelivery = esportsJob.DeliveryType == global::ElraTor.EsportsJob.JobDelivery.Instant;
					if (instantDelivery)
					{
						SoundPlayer.Get().Play2DSoundDelayed(global::ElraTor.SceneOnlySingleton<global::ElraTor.EsportsStoryDLC>.Instance.Audio.m_doorBell, 0.5f);
					}
				}
				OnAccept(instantDelivery);
			}
			break;
		case Status.ACCEPTED:
		{
			WorkshopController currentController = WorkshopController.Get();
			int computerStorageIDForJob = workshopController.GetComputerStorageIDForJob(this);
			// A stored computer is picked up, and the player is moved to the cupboard locator.
			// Without one, the player is sent to the job's bench slot, or to the whiteboard when
			// there is no slot. IT Support may travel offsite first, which ends the action.
			if (computerStorageIDForJob != -1)
			{
				if (GameController.IsITSupportDLC())
				{
					global::ElraTor.ITSupportJob iTSupportJob = this as global::ElraTor.ITSupportJob;
					bool travelledOffsite = iTSupportJob.HandleTravelOffsite();
					if (travelledOffsite)
					{
						break;
					}
				}
				currentController.PlayerController.MainCamera.gameObject.SetActive(value: true);
				workshopController.slsys.PickupComputerFromStorage(workshopController.GetComputerForJob(this));
				if (GameController.IsITSupportDLC())
				{
					global::ElraTor.SceneOnlySingleton<global::ElraTor.ITSupportStoryDLC>.Instance.MinimiseTablet();
					GameController.Get().SetCurrentStateAndClearPrevious(new WalkingState());
				}
				else
				{
					currentController.PlayerController.MainCamera.gameObject.SetActive(value: false);
					GameController.Get().GoToPreviousState();
				}
				currentController.PlayerController.SetPosition(currentController.cupboardLocator);
			}
			else
			{
				if (GameController.IsITSupportDLC())
				{
					global::ElraTor.ITSupportJob iTSupportJob = this as global::ElraTor.ITSupportJob;
					bool travelledOffsite = iTSupportJob.HandleTravelOffsite();
					if (travelledOffsite)
					{
						break;
					}
				}
				int benchSlotIDForJob = workshopController.GetBenchSlotIDForJob(this);
				if (benchSlotIDForJob != -1)
				{
					if (GameController.IsITSupportDLC())
					{
						global::ElraTor.SceneOnlySingleton<global::ElraTor.ITSupportStoryDLC>.Instance.MinimiseTablet();
						GameController.Get().SetCurrentStateAndClearPrevious(new WalkingState());
					}
					else
					{
						GameController.Get().GoToPreviousState();
					}
					workshopController.ActivateWorkingOnWorkbench(benchSlotIDForJob);
				}
				else
				{
					if (GameController.IsITSupportDLC())
					{
						global::ElraTor.SceneOnlySingleton<global::ElraTor.ITSupportStoryDLC>.Instance.MinimiseTablet();
						GameController.Get().SetCurrentStateAndClearPrevious(new WalkingState());
					}
					else
					{
						GameController.Get().GoToPreviousState();
					}
					workshopController.ActivateWhiteboard();
				}
			}
			break;
		}
		case Status.FINISHED:
		{
			bool canCollect = true;
			if (GameController.IsITSupportDLC())
			{
				global::ElraTor.ITSupportJob iTSupportJob = this as global::ElraTor.ITSupportJob;
				canCollect = iTSupportJob.CheckOffsiteJobCollect();
			}
			if (canCollect)
			{
				// ReturnPC is removed before the result is shown, so IsSuccess and status text no
				// longer include it.
				m_objectives.RemoveAll((Objective x) => x.GetType() == Objective.Type.RETURN_PC);
				ShowResult();
				OnCollected();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Messages are always rejected. Other jobs map READ and EXPIRED to reject, ACCEPTED to quit
	/// and COLLECTED to discard; other statuses do nothing.
	/// </summary>
	public virtual void OnNegativeAction()
	{
		if (m_desc.m_type == JobDesc.Type.MESSAGE)
		{
			OnRejected();
			return;
		}
		switch (m_status)
		{
		case Status.READ:
			OnRejected();
			break;
		case Status.ACCEPTED:
			OnQuit();
			break;
		case Status.COLLECTED:
			OnDiscard();
			break;
		case Status.EXPIRED:
			OnRejected();
			break;
		}
	}

	public void ShowResult()
	{
		WorkshopUI.m_jobResult.Init(this);
		UIState uIState = new UIState(WorkshopUI.m_jobResult.gameObject);
		uIState.SetBackButton(enabled: false);
		GameController.Get().SetCurrentState(uIState);
	}

	/// <summary>
	/// Only the first read counts: it moves NEW to READ and tells CareerStatus when a message is
	/// read.
	/// </summary>
	public virtual void OnRead()
	{
		if (m_status == Status.NEW)
		{
			m_status = Status.READ;
			Tutorial.OnViewJob(this);
			if (m_desc.m_type == JobDesc.Type.MESSAGE)
			{
				CareerStatus.Get().OnReadMessage(m_desc.m_id);
			}
		}
	}

	public bool ShowInInbox()
	{
		return m_status != Status.DONE;
	}

	/// <summary>
	/// Restores the NonSerialized description from m_descId before GetComputer runs, since
	/// GetComputer reads the status and may query the workshop. The status text is then
	/// regenerated.
	/// </summary>
	public void OnDeserialization(object sender)
	{
		m_desc = CareerDesc.GetJobDesc(m_descId);
		ComputerSave computer = GetComputer();
		if (computer != null)
		{
			computer.CheckStatus(out m_pcStatus, this);
		}
	}

	private bool CanAccept()
	{
		if (DebugVars.s_allowAcceptAny)
		{
			return true;
		}
		if (CareerStatus.Get().GetStarRating() < m_desc.m_minPreReqRating || CareerStatus.Get().GetKudos() < m_desc.m_minPreReqKudos)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reports the kudos requirement before the rating. The rating is shown as repeated stars; for
	/// example, a minimum of 3 gives "★★★".
	/// </summary>
	private string GetAcceptFailText()
	{
		if (CareerStatus.Get().GetKudos() < m_desc.m_minPreReqKudos)
		{
			return string.Format(I2.Loc.ScriptLocalization.Email.PREREQ_LEVEL, LevelProgression.GetLevel(m_desc.m_minPreReqKudos));
		}
		if (CareerStatus.Get().GetStarRating() < m_desc.m_minPreReqRating)
		{
			return string.Format(I2.Loc.ScriptLocalization.Email.PREREQ_RATING, new string('★', m_desc.m_minPreReqRating));
		}
		Debug.LogError("Calling GetAcceptFailText but CanAccept is true");
		return string.Empty;
	}

	/// <summary>
	/// Resolver that RandomText uses for the tags it expands. Unknown tags resolve to an empty
	/// string.
	/// </summary>
	private string GetTag(string tag)
	{
		if (tag == "ObjectiveText")
		{
			return GetObjectiveText();
		}
		if (tag == "ReviewObjective")
		{
			return GetReviewObjective();
		}
		if (tag == "ReviewAfterthought")
		{
			return GetReviewAfterthought();
		}
		if (this is global::ElraTor.ITSupportJob iTSupportJob)
		{
			if (tag == "PrimaryObjectiveText")
			{
				return iTSupportJob.GetPrimaryObjectiveText();
			}
			if (tag == "SecondaryObjectiveText")
			{
				return iTSupportJob.GetSecondaryObjectiveText();
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Starts with the type's intro term and appends one sentence per objective type, separated by
	/// a space. BootToOS, ReturnPC and repeated types are skipped. Hidden objectives use the
	/// "Hidden" term, and non-English languages pass an extra ISO term name.
	/// </summary>
	private string GetObjectiveText()
	{
		string text = m_text.GetTerm(GetJobType() + "Intro");
		List<Objective.Type> list = new List<Objective.Type>();
		list.Add(Objective.Type.BOOT_TO_OS);
		list.Add(Objective.Type.RETURN_PC);
		foreach (Objective objective in GetObjectives())
		{
			if (!list.Contains(objective.GetType()))
			{
				if (text.Last() != ' ')
				{
					text += " ";
				}
				text += m_text.GetTerm(objective.GetType().ToString() + (objective.IsHidden() ? "Hidden" : "Body"), 0, (GameController.GetLanguage() == Language.En) ? null : (objective.GetType().ToString() + "ISO")).Replace("[OBJPARAM]", objective.GetObjParam());
				list.Add(objective.GetType());
			}
		}
		return text;
	}

	private string GetReviewObjective()
	{
		// Uses the first visible objective other than BootToOS unless the job has a diagnose
		// objective. First() needs at least one such objective to exist.
		string text = (HasDiagnoseObjective() ? "DIAGNOSE" : GetObjectives().Where((Objective x) => x.GetType() != Objective.Type.BOOT_TO_OS && !x.IsHidden()).First().GetType().ToString());
		if (IsSuccess())
		{
			return m_text.GetTerm(text + "Review");
		}
		return m_text.GetTerm(text + "Failed");
	}

	/// <summary>
	/// On success, an outright fail is mentioned first. Next comes a passed hidden objective, used
	/// s_chanceOfHiddenSuccessReview percent of the time with the generic afterthought otherwise,
	/// and then a failed hidden objective. Failure always uses the generic fail afterthought.
	/// </summary>
	private string GetReviewAfterthought()
	{
		if (IsSuccess())
		{
			Objective outrightFail = GetOutrightFail();
			if (outrightFail != null)
			{
				return m_text.GetTerm(string.Concat(outrightFail.GetType(), "HiddenFail"));
			}
			Objective passedHidden = GetObjectives().FirstOrDefault((Objective x) => x.IsHidden() && x.IsSatisified());
			if (passedHidden != null)
			{
				if (UnityEngine.Random.Range(0, 100) < CareerConstants.s_chanceOfHiddenSuccessReview)
				{
					return m_text.GetTerm(string.Concat(passedHidden.GetType(), "HiddenPass"));
				}
				return m_text.GetTerm("GenericAfterthought");
			}
			Objective failedHidden = GetObjectives().FirstOrDefault((Objective x) => x.IsHidden() && !x.IsSatisified());
			if (failedHidden != null)
			{
				return m_text.GetTerm(string.Concat(failedHidden.GetType(), "HiddenFail"));
			}
			return m_text.GetTerm("GenericAfterthought");
		}
		return m_text.GetTerm("GenericFailAfterthought");
	}

	/// <summary>
	/// First replaces single-word tags like [CASH_REWARD]. The second pass handles two-part tags:
	/// \w excludes the separator, so the first pass leaves them alone.
	/// </summary>
	protected string DoBodySubstitutions(string body)
	{
		body = Regex.Replace(body, "\\[(\\w+)\\]", DoTag);
		return Regex.Replace(body, "\\[(\\w+).(\\w+)\\]", DoDescTag);
	}

	private string DoTag(Match match)
	{
		return DoTag(match.Groups[1].Value);
	}

	/// <summary>
	/// Resolves the second part of the tag on a job generated from the named description. An
	/// unknown description leaves the match text unchanged.
	/// </summary>
	private string DoDescTag(Match match)
	{
		JobDesc jobDesc = CareerDesc.GetJobDesc(match.Groups[1].Value);
		if (jobDesc != null)
		{
			return jobDesc.Generate(0).DoTag(match.Groups[2].Value);
		}
		return match.Value;
	}

	/// <summary>
	/// Cash and kudos tags are handled first. Random IT Support jobs then ask the subclass, while
	/// other jobs match the tag to the first objective whose type name equals it. Anything
	/// unresolved logs an error and becomes empty.
	/// </summary>
	private string DoTag(string tag)
	{
		if (tag == "CASH_REWARD")
		{
			return m_cashReward.ToCash();
		}
		if (tag == "KUDOS_REWARD")
		{
			return m_kudosReward.ToString();
		}
		if (GameController.IsITSupportDLC() && !m_desc.m_isStory)
		{
			global::ElraTor.ITSupportJob iTSupportJob = this as global::ElraTor.ITSupportJob;
			string text = iTSupportJob.DLC2DoTag(tag);
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
		}
		else
		{
			foreach (Objective objective in m_objectives)
			{
				if (objective.GetType().ToString() == tag)
				{
					return objective.GetTagContents(this);
				}
			}
		}
		Debug.LogErrorFormat("Unknown tag {0} in job {1}", tag, m_desc.m_id);
		return string.Empty;
	}

	/// <summary>
	/// Passes the save version to every objective and to the start computer so older data can be
	/// upgraded after loading.
	/// </summary>
	public void FixForVersion(int version)
	{
		foreach (Objective objective in m_objectives)
		{
			objective.FixForVersion(this, version);
		}
		if (m_startComputer != null)
		{
			m_startComputer.FixOldVersions(version);
		}
	}

	/// <summary>
	/// The review day is set when the job is collected or quit.
	/// </summary>
	public int GetDay()
	{
		return m_reviewDay;
	}

	public virtual string GetPersistPCId()
	{
		return m_desc.GetPersistPCId();
	}

	/// <summary>
	/// Formats the message with string.Format and logs it as a Unity warning.
	/// </summary>
	public static void LogPCOrJobWarningFormat(bool _showAsWarning, string _message, params object[] _args)
	{
		string message = string.Format(_message, _args);
		LogPCOrJobWarning(_showAsWarning, message);
	}

	public static void LogPCOrJobWarning(bool _showAsWarning, string _message)
	{
		Debug.LogWarning(_message);
	}

	/// <summary>
	/// Formats the message with string.Format and logs it as a Unity error.
	/// </summary>
	public static void LogPCOrJobErrorFormat(bool _showAsError, string _message, params object[] _args)
	{
		string message = string.Format(_message, _args);
		LogPCOrJobError(_showAsError, message);
	}

	public static void LogPCOrJobError(bool _showAsError, string _message)
	{
		Debug.LogError(_message);
	}
}
