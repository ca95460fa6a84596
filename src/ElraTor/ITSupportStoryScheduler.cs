/*
 * Loads story events from an HTML schedule table into a dictionary keyed by row ID, then runs each
 * new day through StartNewDay. A day resets weekly scores on Mondays, adds jobs (today's scheduled
 * IT tickets first, then generated jobs within level limits), fires day- or kudos-gated story
 * emails, updates both shops, and builds status emails. Every non-job email is queued in
 * m_nonJobEmailsForToday and delivered in one batch by SendDelayedEmails, so anything queued after
 * that call waits for the next delivery. Triggered event IDs are stored in the progression's story
 * schedule data, and the paths here skip events already recorded there. An important email or job
 * noted during the day is auto-shown at the end, with emails taking precedence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElraTor
{
	/// <summary>
	/// Base for scheduled story events; subclasses supply Trigger, and sorting uses only the desc's
	/// day.
	/// </summary>
	public abstract class ITSupportStoryScheduleEventBase : IComparable<ITSupportStoryScheduleEventBase>
	{
		public string m_id;

		public ITSupportStoryScheduleEventDesc m_storyEventDesc;

		/// <summary>
		/// A null or empty id returns before either field is set, leaving both the id and the desc
		/// null.
		/// </summary>
		public ITSupportStoryScheduleEventBase(string id, ITSupportStoryScheduleEventDesc storyEventDesc)
		{
			if (string.IsNullOrEmpty(id))
			{
				return;
			}
			this.m_id = id;
			this.m_storyEventDesc = storyEventDesc;
		}

		/// <summary>
		/// TriggerStoryEventsByProgression queues a non-null result and records the event even when
		/// this returns null; AddJobsForNewDay discards the result.
		/// </summary>
		public abstract Email Trigger();

		/// <summary>
		/// Orders by scheduled day alone: events on the same day compare equal, and unscheduled
		/// events (day -1) sort before all scheduled ones.
		/// </summary>
		public int CompareTo(ITSupportStoryScheduleEventBase other)
		{
			return this.m_storyEventDesc.m_day.CompareTo(other.m_storyEventDesc.m_day);
		}
	}

	/// <summary>
	/// Events that carry a job; TriggerStoryEventsByProgression skips every event of this type.
	/// </summary>
	public abstract class ITSupportStoryEventWithJob : ITSupportStoryScheduleEventBase
	{
		public JobDesc m_jobDesc;

		/// <summary>
		/// Starts at -1 until a deadline day is assigned.
		/// </summary>
		public int m_jobDeadlineDay = -1;

		protected ITSupportStoryEventWithJob(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
		{
		}
	}

	/// <summary>
	/// One schedule table row, filled through ImportProp one column at a time; Initialise later
	/// gives it its row key through Init.
	/// </summary>
	[Serializable]
	public class ITSupportStoryScheduleEventDesc : HTMLTableReadable
	{
		/// <summary>
		/// ImportProp matches these names exactly and case-sensitively; UNKNOWN is the default and
		/// the table cannot select it.
		/// </summary>
		public enum ITEventType
		{
			UNKNOWN = -1,
			IT_TICKET,
			MOTHERSHIP,
			BOSS_NEWWEEK,
			BOSS_BUDGET,
			BOSS_APPRAISAL,
			BOSS_GENERAL,
			UNCLE_TIM,
			UNCLE_TIM_NEWSTOCK,
			UNCLE_TIM_LASTCHANCE,
			CONVENTION,
			STAFF_EMAIL,
			IT_TICKET_RANDOM,
			NEWSLETTER,
			UNLOCK
		}

		public string m_id;

		/// <summary>
		/// -1 means the event is not tied to a day, so TriggerStoryEventsByProgression gates it on
		/// m_minPreReqKudos instead.
		/// </summary>
		public int m_day = -1;

		public ITSupportStoryScheduleEventDesc.ITEventType m_eventType = ITSupportStoryScheduleEventDesc.ITEventType.UNKNOWN;

		/// <summary>
		/// Used when "Min % through" is converted to kudos, so "Min level" must be imported before
		/// that column or level 0 is used.
		/// </summary>
		private int m_minLevel;

		public int m_minPreReqKudos;

		public ITSupportEntityBase m_eventFrom;

		public string m_parameters;

		public bool m_important;

		/// <summary>
		/// Returns true only when a recognised column was parsed; an empty name or value, an
		/// unknown column, a rejected event type or an unmatched staff ID returns false.
		/// "Important" also returns false even when it sets the flag, because it breaks out of the
		/// switch instead of returning. Any exception thrown while parsing is logged together with
		/// the column and value, and the method then returns false.
		/// </summary>
		public bool ImportProp(string name, string value, GetString errorStack)
		{
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
			{
				return false;
			}
			try
			{
				switch (name)
				{
				case "Min level":
					this.m_minLevel = HTMLTableReader.GetIntFromString(errorStack, value);
					return true;
				case "Min % through":
					this.m_minPreReqKudos = LevelProgression.GetPercentThroughLevel(errorStack, this.m_id, this.m_minLevel, value);
					return true;
				case "Day":
					this.m_day = HTMLTableReader.GetIntFromString(errorStack, value);
					return true;
				case "Event Type":
				{
					// UNKNOWN is rejected here because the loop below would otherwise match it
					// like any other name.
					if (value == ITSupportStoryScheduleEventDesc.ITEventType.UNKNOWN.ToString())
					{
						return false;
					}
					Array values = Enum.GetValues(typeof(ITSupportStoryScheduleEventDesc.ITEventType));
					// Each enum name is compared in turn: "BOSS_BUDGET" sets BOSS_BUDGET, while
					// "boss_budget" matches nothing and falls through to false.
					foreach (ITSupportStoryScheduleEventDesc.ITEventType item in values)
					{
						if (value == item.ToString())
						{
							this.m_eventType = item;
							return true;
						}
					}
					return false;
				}
				case "From":
				{
					if (string.IsNullOrEmpty(value))
					{
						return false;
					}
					// Staff IDs are resolved through the DLC's staff list while the row is
					// imported, so that list must be available before the schedule table is read.
					ITSupportStaffDesc staff = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Staff.GetStaff(value, true);
					if (staff != null)
					{
						this.m_eventFrom = staff;
					}
					else
					{
						Debug.LogError("Unable to match ID to a staff member: " + value);
						return false;
					}
					return true;
				}
				case "Important":
					// Only "yes", in any letter case, sets the flag; any other value leaves it as
					// it was.
					if (string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase))
					{
						this.m_important = true;
					}
					break;
				case "Parameters":
					this.m_parameters = value;
					return true;
				}
			}
			catch (ArgumentNullException ex)
			{
				Debug.LogError("ITSupportStoryScheduleEventDesc: Null Argument: " + ex.Message);
				Debug.LogErrorFormat("ITSupportStoryScheduleEventDesc: Error was in [{0}] [{1}]", new object[2]
				{
					name,
					value
				});
			}
			catch (ArgumentException ex2)
			{
				Debug.LogError("ITSupportStoryScheduleEventDesc: Argument Exception: " + ex2.Message);
				Debug.LogErrorFormat("ITSupportStoryScheduleEventDesc: Error was in [{0}] [{1}]", new object[2]
				{
					name,
					value
				});
			}
			catch (Exception ex3)
			{
				Debug.LogError("ITSupportStoryScheduleEventDesc: Unknown Error Occured: " + ex3.Message);
				Debug.LogErrorFormat("ITSupportStoryScheduleEventDesc: Error was in [{0}] [{1}]", new object[2]
				{
					name,
					value
				});
			}
			return false;
		}

		/// <summary>
		/// Integer division: days 0 to 6 are week 0, and day 7 starts week 1.
		/// </summary>
		public int GetWeekForToday(int day)
		{
			return day / 7;
		}

		/// <summary>
		/// A null or empty id is ignored, and any id already set is kept.
		/// </summary>
		public void Init(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return;
			}
			this.m_id = id;
		}
	}

	public class ITSupportStoryScheduler : MonoBehaviour
	{
		/// <summary>
		/// Computed once per GenerateJob call and reused on every retry, so story candidates
		/// exclude a second offsite or printer job.
		/// </summary>
		private class AdditionalJobGenerationParams
		{
			public bool m_alreadyHaveOffsiteJob;

			public bool m_alreadyHavePrinterJob;
		}

		[SerializeField]
		private TextAsset m_storyScheduleTextAsset;

		/// <summary>
		/// Set by RequestMovedCasesMessage; GenerateEmailsForNewDay consumes and clears it on the
		/// next new day.
		/// </summary>
		private bool m_requestShowMovedCasesMessage;

		/// <summary>
		/// Keyed by schedule row ID and filled only by Initialise.
		/// </summary>
		private Dictionary<string, ITSupportStoryScheduleEventBase> m_storyScheduleEvents = new Dictionary<string, ITSupportStoryScheduleEventBase>();

		/// <summary>
		/// Emails built during a day wait here until SendDelayedEmails delivers and clears them.
		/// </summary>
		private List<Email> m_nonJobEmailsForToday = new List<Email>(32);

		/// <summary>
		/// -1 means no autoshow; StartNewDay resets both autoshow IDs after using them.
		/// </summary>
		private int m_emailIDToAutoshow = -1;

		private int m_jobIDToAutoshow = -1;

		/// <summary>
		/// With day 0 a Monday, day 5 gives (5 + 2) % 7 = 0, so days 5, 12, 19 and so on count as
		/// Saturdays.
		/// </summary>
		public static bool IsSaturday(int day)
		{
			int dayOfWeek = (day + 2) % 7;
			return dayOfWeek == 0;
		}

		/// <summary>
		/// Days 0, 7, 14 and so on count as Mondays.
		/// </summary>
		public static bool IsMonday(int day)
		{
			int dayOfWeek = day % 7;
			return dayOfWeek == 0;
		}

		/// <summary>
		/// Builds events from the schedule table. A row whose type has no event class logs an
		/// error and is skipped. A duplicate key makes Add throw, which the outer catch logs, and
		/// that ends loading.
		/// </summary>
		public void Initialise()
		{
			try
			{
				// Parses the serialized text asset into descs keyed by row ID.
				Dictionary<string, ITSupportStoryScheduleEventDesc> contents = HTMLTableReader.GetContents<ITSupportStoryScheduleEventDesc>(this.m_storyScheduleTextAsset);
				foreach (KeyValuePair<string, ITSupportStoryScheduleEventDesc> item in contents)
				{
					if (string.IsNullOrEmpty(item.Key))
					{
						continue;
					}
					string key = item.Key;
					ITSupportStoryScheduleEventDesc value = item.Value;
					value.Init(key);
					ITSupportStoryScheduleEventBase storyEvent = null;
					// Types without a case here (UNKNOWN, MOTHERSHIP, BOSS_GENERAL, UNCLE_TIM,
					// CONVENTION) leave storyEvent null and are logged and skipped below.
					switch (value.m_eventType)
					{
					case ITSupportStoryScheduleEventDesc.ITEventType.IT_TICKET:
						storyEvent = new ITSupportITTicketEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.BOSS_NEWWEEK:
						storyEvent = new ITSupportNewWeekEmailEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.BOSS_BUDGET:
						storyEvent = new ITSupportBudgetSummaryEmailEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.BOSS_APPRAISAL:
						storyEvent = new ITSupportAppraisalEmailEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.IT_TICKET_RANDOM:
						storyEvent = new ITSupportRandomEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.UNCLE_TIM_NEWSTOCK:
						storyEvent = new ITSupportTabletShopNewStockEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.UNCLE_TIM_LASTCHANCE:
						storyEvent = new ITSupportBargainBasementLastChanceEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.STAFF_EMAIL:
						storyEvent = new ITSupportGeneralEmailEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.NEWSLETTER:
						storyEvent = new ITSupportNewsletterEmailEvent(key, value);
						break;
					case ITSupportStoryScheduleEventDesc.ITEventType.UNLOCK:
						storyEvent = new ITSupportUnlockEvent(key, value);
						break;
					}
					if (storyEvent == null)
					{
						Debug.LogError("Failed to initialise Story Scheduler event: " + item.Key);
						continue;
					}
					this.m_storyScheduleEvents.Add(item.Key, storyEvent);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("ITSupportStoryScheduler: " + ex.Message);
			}
		}

		/// <summary>
		/// Coroutine that adds up to the level's daily job count, stopping early once live jobs
		/// that are neither messages nor expired reach the level's cap, or when generation fails.
		/// It waits one frame before the first slot and one after each added job. Each slot takes
		/// an untriggered IT ticket scheduled for today if one exists; otherwise it generates a
		/// job.
		/// </summary>
		public IEnumerator AddJobsForNewDay()
		{
			yield return new WaitForEndOfFrame();
			int currLevel = LevelProgression.GetLevel(CareerStatus.Get().GetKudos());
			int newJobs = ITSupportLevelNewJobsPerDay.GetMaxNewJobsPerDayForLevel(currLevel);
			int maxJobsLiveAtOnce = ITSupportLevelMaxJobsAtOnce.GetMaxLiveJobsPerLevel(currLevel);
			for (int i = 0; i < newJobs; i++)
			{
				// Recounted on every slot because the previous slot may have added a job.
				int numActiveJobs = CareerStatus.GetState().m_jobs.Count((Job x) => x.GetJobType() != JobDesc.Type.MESSAGE && x.GetStatus() != Job.Status.EXPIRED);
				if (numActiveJobs >= maxJobsLiveAtOnce)
				{
					break;
				}
				List<string> triggered = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetStoryScheduleData().m_triggeredStoryScheduleEvents;
				// Only the first match in dictionary order is taken per slot; a second ticket on
				// the same day is picked in a later slot if the caps leave room.
				ITSupportITTicketEvent ticket = this.m_storyScheduleEvents.Values.OfType<ITSupportITTicketEvent>().FirstOrDefault((ITSupportITTicketEvent x) => x.m_storyEventDesc.m_day == CareerStatus.Get().GetToday() && !triggered.Contains(x.m_id));
				bool generated = ticket != null;
				if (generated)
				{
					// The returned email is discarded here; recording the ID stops this ticket
					// from being picked again on later slots or days.
					ticket.Trigger();
					triggered.Add(ticket.m_id);
				}
				else
				{
					if (!this.GenerateJob())
					{
						break;
					}
					// The last job in the list is checked as the one GenerateJob just added.
					List<Job> list = CareerStatus.Get().GetJobs() as List<Job>;
					if (list[list.Count - 1].GetJobType() == JobDesc.Type.MESSAGE)
					{
						// Decrementing i re-runs this slot, so a MESSAGE job does not use up a
						// slot: with 3 new jobs a day, two messages and three other jobs can be
						// added. The live-job cap and a failed generation still end the loop.
						i--;
					}
				}
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Generates one job using the current kudos as both bounds and the current star rating as
		/// both bounds, with story jobs allowed and a widened rating search. It adds the job to the
		/// career and marks it for autoshow if it is important, so the latest important job that
		/// day wins. Returns false when nothing could be generated.
		/// </summary>
		private bool GenerateJob()
		{
			bool includeStory = true;
			bool expandRatingSearch = true;
			CareerStatus.State state = CareerStatus.GetState();
			float starRating = CareerStatus.Get().GetStarRating();
			ITSupportJob job = this.GenerateJob(state.m_kudos, state.m_kudos, starRating, starRating, includeStory, state.m_completedJobs, CareerStatus.Get().GetCurrentJobDesc(), state.m_generatedJobs, expandRatingSearch);
			if (job != null)
			{
				CareerStatus.Get().AddJobForDLC2(job);
				if (job.IsImportant)
				{
					this.m_jobIDToAutoshow = job.GetId();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Retries up to 10 times while the generated job fails IsValid; a null from
		/// GenerateJobInternal means no candidate exists and returns at once without retrying. A
		/// story job's ID is added to generatedJobs, the list the caller passed in, so later calls
		/// do not offer it again.
		/// </summary>
		private ITSupportJob GenerateJob(int minKudos, int maxKudos, float minStarRating, float maxStarRating, bool includeStory, List<string> completedJobs, IEnumerable<JobDesc> currentJobs, List<string> generatedJobs, bool expandRatingSearch)
		{
			AdditionalJobGenerationParams _additionalParams = new AdditionalJobGenerationParams();
			this.CheckExistingJobs(out _additionalParams.m_alreadyHaveOffsiteJob, out _additionalParams.m_alreadyHavePrinterJob);
			int retries = 0;
			// Post-increment lets the body run for retries 0 to 9; after the tenth failure retries
			// ends at 11, so the warning reports retries - 1 = 10.
			while (retries++ < 10)
			{
				ITSupportJob job = this.GenerateJobInternal(minKudos, maxKudos, minStarRating, maxStarRating, includeStory, completedJobs, currentJobs, generatedJobs, expandRatingSearch, _additionalParams);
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
			Debug.LogWarningFormat("ITSupportStoryScheduler:Gave up trying to generate a new job after {0} unsuccessful attempts. PROBABLY random job generation failing, check the log", new object[1]
			{
				retries - 1
			});
			return null;
		}

		/// <summary>
		/// Collects eligible story jobs, then asks CareerDesc for a random job, telling it whether
		/// any story candidates exist. A returned random job is used first; otherwise one eligible
		/// story job is chosen uniformly, and null means neither source produced anything.
		/// </summary>
		private ITSupportJob GenerateJobInternal(int minkudos, int maxkudos, float minRating, float maxRating, bool includeStory, List<string> completedJobs, IEnumerable<JobDesc> currentJobs, List<string> generatedJobs, bool expandRatingSearch, AdditionalJobGenerationParams _additionalParams)
		{
			List<JobDesc> list = new List<JobDesc>();
			if (includeStory)
			{
				foreach (JobDesc storyJob in CareerDesc.GetStoryJobs())
				{
					// A story job qualifies when its kudos range overlaps the request (the upper
					// kudos bound is exclusive) and its rating range overlaps inclusively. It must
					// not be generated or completed already, its prerequisite must be empty or
					// completed, and it must not add a second offsite or printer job.
					if (maxkudos >= storyJob.m_minPreReqKudos && minkudos < storyJob.m_maxPreReqKudos && maxRating >= storyJob.m_minPreReqRating && minRating <= storyJob.m_maxPreReqRating && !generatedJobs.Contains(storyJob.m_id) && !completedJobs.Contains(storyJob.m_id) && (storyJob.m_preRequisite == string.Empty || completedJobs.Contains(storyJob.m_preRequisite)) && (!_additionalParams.m_alreadyHaveOffsiteJob || !storyJob.IsDLC2OffsiteJob()) && (!_additionalParams.m_alreadyHavePrinterJob || !storyJob.IsDLC2PrinterJob()))
					{
						list.Add(storyJob);
					}
				}
			}
			bool costFreeOnly = false;
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.ShouldOnlyGetCostFreeJobs())
			{
				costFreeOnly = true;
				// Cost-free mode drops every story candidate and passes costFreeOnly on to the
				// random pick.
				list.Clear();
			}
			bool storyJobsAllowed = list.Count > 0;
			JobDesc randomJobDesc = CareerDesc.Get().GetRandomJobDesc(minkudos, maxkudos, minRating, maxRating, storyJobsAllowed, completedJobs, currentJobs, generatedJobs, expandRatingSearch, int.MaxValue, costFreeOnly);
			if (randomJobDesc != null)
			{
				// Only random jobs get SetupForRandom; a story job picked below is generated
				// without it.
				ITSupportJob job = ITSupportJob.Generate(CareerStatus.Get().GetNextJobId(), randomJobDesc);
				job.SetupForRandom();
				return job;
			}
			if (list.Count > 0)
			{
				// With int arguments Range excludes its maximum, so each index from 0 to Count - 1
				// is equally likely.
				JobDesc desc = list[UnityEngine.Random.Range(0, list.Count)];
				return ITSupportJob.Generate(CareerStatus.Get().GetNextJobId(), desc);
			}
			return null;
		}

		/// <summary>
		/// Returns the ID of the first story job, in GetStoryJobs order, whose ID starts with the
		/// storyline text ignoring case, that has not been generated and whose prerequisite is
		/// empty or completed; returns null if none matches.
		/// </summary>
		private string GetFirstIncompleteJobInStoryline(string _storyline, List<string> _generatedJobs, List<string> _completedJobs)
		{
			foreach (JobDesc storyJob in CareerDesc.GetStoryJobs())
			{
				if (storyJob.m_id.StartsWith(_storyline, StringComparison.OrdinalIgnoreCase) && !_generatedJobs.Contains(storyJob.m_id) && (storyJob.m_preRequisite == string.Empty || _completedJobs.Contains(storyJob.m_preRequisite)))
				{
					return storyJob.m_id;
				}
			}
			return null;
		}

		/// <summary>
		/// Counts story jobs, leaving out any whose m_minPreReqKudos is int.MaxValue. Returns true
		/// when the generated-job count has reached that number and no current non-message job is a
		/// story job: for example, 12 counted story jobs, 12 generated and none open gives true.
		/// Only counts are compared, not which IDs were generated.
		/// </summary>
		private bool HaveSeenAllStoryJobs()
		{
			int numStoryJobs = 0;
			foreach (JobDesc storyJob in CareerDesc.GetStoryJobs())
			{
				if (storyJob.m_minPreReqKudos != int.MaxValue)
				{
					numStoryJobs++;
				}
			}
			int numGeneratedJobs = CareerStatus.Get().GetGeneratedJobs().Count();
			if (numGeneratedJobs >= numStoryJobs)
			{
				foreach (Job job in CareerStatus.Get().GetJobs())
				{
					if (job.GetDesc().m_isStory && job.GetJobType() != JobDesc.Type.MESSAGE)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Queues one sell email for each DLC sell bench slot holding a case and triggers the sell
		/// reminder tutorial each time. If no slot holds a case, it queues a no-PC message once,
		/// guarded by SellPCShownNoPC. Everything queued here is delivered at the next
		/// SendDelayedEmails.
		/// </summary>
		public void SendSellEmail()
		{
			bool sentSellEmail = false;
			SaveLoadSystem sLSys = WorkshopController.Get().slsys;
			foreach (BenchSlot benchSlot in sLSys.benchSlots)
			{
				if (benchSlot.m_type == BenchSlot.Type.DLC_IT_SELL && benchSlot.GetCaseInSlot() != null)
				{
					List<ComputerSave> list = new List<ComputerSave>();
					// Each email receives a one-item list holding that slot's computer.
					list.Add(benchSlot.GetComputerButDontDoAnythingElseWithIt());
					Email item = new ITSupportSellEmailMessage(list, string.Empty, CareerStatus.Get().GetToday(), null);
					this.m_nonJobEmailsForToday.Add(item);
					sentSellEmail = true;
					SceneOnlySingleton<ITSupportStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_SELL_PC_REMINDER, false);
				}
			}
			if (!sentSellEmail && !SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().SellPCShownNoPC)
			{
				ITSupportSellNoPCsMessage noPCsMessage = new ITSupportSellNoPCsMessage(CareerStatus.Get().GetToday());
				this.m_nonJobEmailsForToday.Add(noPCsMessage);
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().SellPCShownNoPC = true;
			}
		}

		/// <summary>
		/// Fires story events that neither carry a job nor are random: day-scheduled ones only on
		/// their exact day, and unscheduled ones (day -1) once kudos reaches their minimum. An
		/// event already recorded as triggered is skipped, and its ID is recorded even when Trigger
		/// returns null. The email of an important event becomes the autoshow email, and the last
		/// one processed wins.
		/// </summary>
		private void TriggerStoryEventsByProgression(int _day)
		{
			List<string> triggeredStoryScheduleEvents = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetStoryScheduleData().m_triggeredStoryScheduleEvents;
			int kudos = CareerStatus.Get().GetKudos();
			foreach (ITSupportStoryScheduleEventBase storyEvent in this.m_storyScheduleEvents.Values)
			{
				if (storyEvent is ITSupportStoryEventWithJob || storyEvent is ITSupportRandomEvent)
				{
					continue;
				}
				if (storyEvent.m_storyEventDesc.m_day != -1)
				{
					if (storyEvent.m_storyEventDesc.m_day != _day)
					{
						continue;
					}
				}
				else if (storyEvent.m_storyEventDesc.m_minPreReqKudos > kudos)
				{
					continue;
				}
				if (!triggeredStoryScheduleEvents.Contains(storyEvent.m_id))
				{
					(storyEvent as ITSupportBargainBasementLastChanceEvent)?.TrySetItemsLastChance(_day);
					Email email = storyEvent.Trigger();
					if (email != null)
					{
						this.m_nonJobEmailsForToday.Add(email);
						if (storyEvent.m_storyEventDesc.m_important)
						{
							this.m_emailIDToAutoshow = email.GetDLC2UniqueID();
						}
					}
					triggeredStoryScheduleEvents.Add(storyEvent.m_id);
				}
			}
		}

		/// <summary>
		/// For an unlocked shop, stocks up to the daily limit of newly qualifying items (not
		/// available at start, kudos met, not yet stocked) and queues a NEW_ITEMS email with
		/// notifications. It then expires items and queues a LAST_CHANCE email if any expired. A
		/// locked shop returns before anything changes.
		/// </summary>
		private void TriggerShopEventsByProgression(int _today, ITSupportShopEmailMessage.ShopType _shop, int _currKudos)
		{
			TabletShopBase shop = null;
			ITSupportShopItemDescBase[] itemDescs = null;
			int maxUnlockPerDay = int.MaxValue;
			switch (_shop)
			{
			case ITSupportShopEmailMessage.ShopType.UNCLE_TIM:
			{
				if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().BargainBasementUnlocked)
				{
					return;
				}
				shop = SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetShop();
				List<ITSupportBargainBasementItemDesc> itemDescriptions = SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetItemDescriptions();
				itemDescs = itemDescriptions.ToArray();
				maxUnlockPerDay = ITSupportShopConstants.s_maxUncleTimUnlockPerDay;
				break;
			}
			case ITSupportShopEmailMessage.ShopType.MOTHERSHIP:
			{
				if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().MothershipUnlocked)
				{
					return;
				}
				shop = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetShop();
				List<ITSupportMothershipItemDesc> itemDescriptions = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetItemDescriptions();
				itemDescs = itemDescriptions.ToArray();
				maxUnlockPerDay = ITSupportShopConstants.s_maxMothershipUnlockPerDay;
				break;
			}
			}
			TabletNotificationWidget widget = SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletNotificationWidget;
			int numUnlocked = 0;
			List<ITSupportShopItemDescBase> newItems = new List<ITSupportShopItemDescBase>();
			// Items are taken in description-list order: with a limit of 2 and four qualifying
			// items, the first two are stocked today and the others can qualify on later days.
			foreach (ITSupportShopItemDescBase itemDesc in itemDescs)
			{
				if (numUnlocked >= maxUnlockPerDay)
				{
					break;
				}
				if (!itemDesc.AvailableAtStart && itemDesc.MinRequiredKudos <= _currKudos && !shop.IsItemAlreadyAddedToStock(itemDesc.id))
				{
					newItems.Add(itemDesc);
					numUnlocked++;
				}
			}
			foreach (ITSupportShopItemDescBase newItem in newItems)
			{
				// Each item is stocked with New availability for its own on-sale duration.
				shop.AddToStock(newItem, TabletShopStockAvailability.New, 1, newItem.NumDaysRemainsOnSale);
			}
			if (newItems.Count > 0)
			{
				List<string> newItemIds = new List<string>();
				foreach (ITSupportShopItemDescBase newItem in newItems)
				{
					newItemIds.Add(newItem.id);
				}
				this.m_nonJobEmailsForToday.Add(new ITSupportShopEmailMessage(_shop, ITSupportShopEmailMessage.MessageType.NEW_ITEMS, _today, newItemIds));
				// The Mothership gets one notification per new item, named with the item's
				// localised name. The bargain basement gets a single notification, and its name is
				// null because the cast to the Mothership item type fails.
				foreach (ITSupportShopItemDescBase newItem in _shop == ITSupportShopEmailMessage.ShopType.MOTHERSHIP ? newItems : newItems.Take(1))
				{
					widget.CreateNewNotification(_shop == ITSupportShopEmailMessage.ShopType.MOTHERSHIP ? TabletNotificationType.Mothership_NewItems : TabletNotificationType.BargainBasement_NewItems, (newItem as ITSupportMothershipItemDesc)?.GetNameLocalised());
				}
			}
			// Expiry runs every day the shop is unlocked, even when nothing new was stocked.
			List<string> expiringItems = shop.UpdateAndExpireItems();
			if (expiringItems.Count > 0)
			{
				this.m_nonJobEmailsForToday.Add(new ITSupportShopEmailMessage(_shop, ITSupportShopEmailMessage.MessageType.LAST_CHANCE, _today, null));
				// Per-item last-chance notifications apply only to the bargain basement; for the
				// Mothership this filter matches nothing.
				foreach (ITSupportShopItemDescBase item in itemDescs.Where((ITSupportShopItemDescBase x) => _shop == ITSupportShopEmailMessage.ShopType.UNCLE_TIM && expiringItems.Contains(x.id)))
				{
					widget.CreateNewNotification(TabletNotificationType.BargainBasement_LastChance, ((ITSupportBargainBasementItemDesc)item).GetNameLocalised());
				}
			}
		}

		/// <summary>
		/// Both shops are checked with the same kudos value. Owning any Mothership item while the
		/// Mothership is still locked unlocks it, but only after today's Mothership check has
		/// already returned early.
		/// </summary>
		private void TriggerShopEventsByProgression(int _today)
		{
			int kudos = CareerStatus.Get().GetKudos();
			this.TriggerShopEventsByProgression(_today, ITSupportShopEmailMessage.ShopType.UNCLE_TIM, kudos);
			this.TriggerShopEventsByProgression(_today, ITSupportShopEmailMessage.ShopType.MOTHERSHIP, kudos);
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_ownedItems.Dictionary.Count > 0 && !SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().MothershipUnlocked)
			{
				ITSupportMothershipCustomisationState.UnlockMothership(true);
			}
		}

		/// <summary>
		/// Coroutine that runs the day's steps in order. Every step that queues email comes before
		/// SendDelayedEmails delivers the batch, and autoshow runs after delivery. An email to
		/// autoshow takes precedence over a job, and both IDs are cleared at the end so neither
		/// carries into the next day.
		/// </summary>
		public IEnumerator StartNewDay(int day)
		{
			ITSupportStoryDLC.ITSupportProgression progression = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression;
			if (ITSupportStoryScheduler.IsMonday(day))
			{
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Scoring.ResetWeekObjectiveScores();
			}
			// Nested coroutine: the rest of the day runs only after every job slot has finished.
			yield return this.AddJobsForNewDay();
			this.TriggerStoryEventsByProgression(day);
			this.TriggerShopEventsByProgression(day);
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetShop().UpdateAndFilterItems();
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetShop().UpdateAndFilterItems();
			this.GenerateEmailsForNewDay(day);
			this.SendDelayedEmails();
			if (this.m_emailIDToAutoshow != -1)
			{
				ITSupportStoryScheduler.AutoShowEmail(this.m_emailIDToAutoshow);
			}
			else if (this.m_jobIDToAutoshow != -1)
			{
				// Job IDs are passed negated through the same email-showing path.
				ITSupportStoryScheduler.AutoShowEmail(-this.m_jobIDToAutoshow);
			}
			else
			{
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.Phone.OnHomeButtonPressed_NoSound();
			}
			this.m_emailIDToAutoshow = -1;
			this.m_jobIDToAutoshow = -1;
		}

		/// <summary>
		/// Does nothing until the tablet is unlocked; otherwise it opens the phone app with the ID
		/// as text and shows the tablet.
		/// </summary>
		public static void AutoShowEmail(int _emailIDToShow)
		{
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().TabletUnlocked)
			{
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.Phone.OpenAppAndShowData(7, _emailIDToShow.ToString(), false);
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.ShowTablet();
			}
		}

		/// <summary>
		/// Each email's creation time is refreshed at delivery, then the queue is emptied so no
		/// email is delivered twice.
		/// </summary>
		private void SendDelayedEmails()
		{
			for (int i = 0; i < this.m_nonJobEmailsForToday.Count; i++)
			{
				this.m_nonJobEmailsForToday[i].UpdateCreationTime();
				CareerStatus.Get().AddEmailMessage(this.m_nonJobEmailsForToday[i]);
			}
			this.m_nonJobEmailsForToday.Clear();
		}

		private void SendBudgetUpdateEmail()
		{
		}

		/// <summary>
		/// Zero jobs sends nothing; the count only chooses between the single-job and several-jobs
		/// text and is not passed to the email.
		/// </summary>
		private void SendNightshiftEmails(int _today, int _numNightshiftJobs)
		{
			if (_numNightshiftJobs == 0)
			{
				return;
			}
			string text = "NIGHTSHIFT_EMAIL_COMPLETE_1JOB";
			if (_numNightshiftJobs > 1)
			{
				text = "NIGHTSHIFT_EMAIL_COMPLETE_SEVERALJOBS";
			}
			ITSupportEmailMessage item = new ITSupportEmailMessage(text, "NIGHTSHIFT_BOB", null, _today, null);
			this.m_nonJobEmailsForToday.Add(item);
		}

		/// <summary>
		/// Queues yesterday's completed and not-completed job emails built from per-job text keys,
		/// then clears yesterday's lists so they are not reported again. When PC selling is
		/// unlocked, it adds a one-time reminder the day before a sell day and a rejection for
		/// unsold cases the day after one. It also queues the one-time all-story-jobs email and any
		/// pending moved-cases email.
		/// </summary>
		private void GenerateEmailsForNewDay(int _today)
		{
			this.SendNightshiftEmails(_today, SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetTikkITData().m_numJobsGivenToNightshift);
			foreach (string completedJob in SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().GetJobsCompletedYesterday())
			{
				// Keys are built from the job ID: for job ABC the body key is
				// Job/ABC_EMAIL_COMPLETE_BODY.
				string explicitBody = "Job/" + completedJob + "_EMAIL_COMPLETE_BODY";
				string explicitSubject = "Job/" + completedJob + "_EMAIL_COMPLETE_SUBJECT";
				string explicitFrom = "Job/" + completedJob + "_FROM";
				ITSupportEmailMessageExplicitIDs completeEmail = new ITSupportEmailMessageExplicitIDs(explicitBody, explicitSubject, explicitFrom, null, _today, completedJob, null);
				this.m_nonJobEmailsForToday.Add(completeEmail);
				// Completing TUTORIAL_5 makes its email the autoshow email and replaces any
				// important story email chosen earlier that day.
				if (string.Equals(completedJob, "TUTORIAL_5"))
				{
					this.m_emailIDToAutoshow = completeEmail.GetDLC2UniqueID();
				}
			}
			foreach (string nightshiftJob in SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().GetNighshiftJobsYesterday())
			{
				string explicitBody2 = "Job/" + nightshiftJob + "_EMAIL_NOTCOMPLETE_BODY";
				string explicitSubject2 = "Job/" + nightshiftJob + "_EMAIL_NOTCOMPLETE_SUBJECT";
				string explicitFrom2 = "Job/" + nightshiftJob + "_FROM";
				// Unlike completed-job emails, not-completed emails pass no job ID.
				ITSupportEmailMessageExplicitIDs notCompleteEmail = new ITSupportEmailMessageExplicitIDs(explicitBody2, explicitSubject2, explicitFrom2, null, _today, null, null);
				this.m_nonJobEmailsForToday.Add(notCompleteEmail);
			}
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().ClearYesterdayJobs();
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().PCSellingUnlocked)
			{
				// Tomorrow is checked, so the reminder goes out the day before a sell day, and
				// only once because SellPCShownReminder stays set.
				if (ITSupportStoryDLC.IsSellDay(_today + 1) && !SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().SellPCShownReminder)
				{
					ITSupportSellReminderEmailMessage reminderEmail = new ITSupportSellReminderEmailMessage(_today);
					this.m_nonJobEmailsForToday.Add(reminderEmail);
					SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().SellPCShownReminder = true;
				}
				int yesterday = _today - 1;
				int dayPCSellingWasUnlocked = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().DayPCSellingWasUnlocked;
				// The day after a sell day, cases still in sell slots count as rejected. This is
				// skipped when selling was unlocked today: if it is unlocked on day 10 and day 9
				// was a sell day, no rejection is sent on day 10.
				if (ITSupportStoryDLC.IsSellDay(yesterday) && dayPCSellingWasUnlocked != _today)
				{
					int numUnsoldCases = 0;
					SaveLoadSystem sLSys = WorkshopController.Get().slsys;
					foreach (BenchSlot benchSlot in sLSys.benchSlots)
					{
						if (benchSlot.m_type == BenchSlot.Type.DLC_IT_SELL && benchSlot.GetCaseInSlot() != null)
						{
							numUnsoldCases++;
						}
					}
					if (numUnsoldCases != 0)
					{
						ITSupportSellRejectedMessage rejectedMessage = new ITSupportSellRejectedMessage(numUnsoldCases, _today);
						this.m_nonJobEmailsForToday.Add(rejectedMessage);
					}
				}
			}
			// The story-complete email and the achievement check happen once, guarded by
			// m_haveSentFinalJobEmail.
			if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMiscData().m_haveSentFinalJobEmail && this.HaveSeenAllStoryJobs())
			{
				Email finalEmail = new ITSupportEmailMessageExplicitIDs("Email/ALL_JOBS_COMPLETE_BODY", "Email/ALL_JOBS_COMPLETE_SUBJECT", "Email/ALL_JOBS_COMPLETE_FROM", null, _today, null, null);
				this.m_nonJobEmailsForToday.Add(finalEmail);
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMiscData().m_haveSentFinalJobEmail = true;
				ITSupportAchievements.CheckStoryCompleteAchievement();
			}
			if (this.m_requestShowMovedCasesMessage)
			{
				this.m_requestShowMovedCasesMessage = false;
				ITSupportEmailMessageExplicitIDs movedCasesEmail = new ITSupportEmailMessageExplicitIDs("Email/EMAIL_MOVED_CASES_BODY", "Email/EMAIL_MOVED_CASES_SUBJECT", "Email/EMAIL_MOVED_CASES_FROM", null, CareerStatus.Get().GetToday(), null, null);
				this.m_nonJobEmailsForToday.Add(movedCasesEmail);
			}
		}

		/// <summary>
		/// Only sets a flag; the email is queued on the next new day.
		/// </summary>
		public void RequestMovedCasesMessage()
		{
			this.m_requestShowMovedCasesMessage = true;
		}

		/// <summary>
		/// Returns 0 on days 4, 11, 18 and so on. Day 0 gives -4 from the C# remainder and returns
		/// 4, while day 5 gives remainder 1 and returns 6, counting on to the next such day.
		/// </summary>
		public static int DaysUntilTheWeekend(int day)
		{
			int offset = (day - 4) % 7;
			if (offset <= 0)
			{
				return -offset;
			}
			return 7 - offset;
		}

		public void EndDay(int _today)
		{
		}

		/// <summary>
		/// True if any job has a deadline today and is not on the nightshift list. Each job is cast
		/// to ITSupportJob, so every job in the state must be one.
		/// </summary>
		public bool AnyNonNightshiftJobsWithDeadlineToday(int _today)
		{
			foreach (Job job in CareerStatus.GetState().m_jobs)
			{
				ITSupportJob itSupportJob = job as ITSupportJob;
				if (itSupportJob.HasDeadlineToday(_today) && !SceneOnlySingleton<ITSupportStoryDLC>.Instance.TikkitBoard.IsJobInNightshiftList(itSupportJob))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Scans current jobs once and stops as soon as both an offsite job and a printer job have
		/// been found.
		/// </summary>
		private void CheckExistingJobs(out bool _alreadyAnOffsiteJob, out bool _alreadyAPrinterJob)
		{
			_alreadyAnOffsiteJob = false;
			_alreadyAPrinterJob = false;
			foreach (Job job in CareerStatus.Get().GetJobs())
			{
				ITSupportJob itSupportJob = job as ITSupportJob;
				if (!_alreadyAnOffsiteJob && job.GetDesc().IsDLC2OffsiteJob())
				{
					_alreadyAnOffsiteJob = true;
				}
				if (!_alreadyAPrinterJob && itSupportJob.GetDesc().IsDLC2PrinterJob())
				{
					_alreadyAPrinterJob = true;
				}
				if (_alreadyAnOffsiteJob && _alreadyAPrinterJob)
				{
					break;
				}
			}
		}
	}
}
