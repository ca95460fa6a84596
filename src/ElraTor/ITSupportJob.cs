/*
 * Holds the player-side state of a single support ticket and turns its descriptor and objectives
 * into gameplay effects and display text. Generate builds the job, optionally attaching a
 * working-day deadline objective. Lifecycle overrides (read, collect, discard, negative action,
 * nightshift abort) update the shared story singleton's ticket board, shop and offsite
 * progression. Text getters read localisation keys built from the descriptor id for story jobs, or
 * m_text terms for random jobs. For random jobs, the primary/secondary objective text and the
 * DLC2DoTag lookup must number objectives of each type the same way, so generated tags resolve
 * back to the right objective.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using System;
using System.Text.RegularExpressions;
using Rewired;
using System.Linq;

namespace ElraTor
{
	[Serializable]
	public class ITSupportJob : Job
	{
		public int Priority { get { return m_jobPriority; } set { m_jobPriority = value; } }

		public string PlayerNote { get { return m_playerNote; } set { m_playerNote = value; } }

		/// <summary>
		/// Setting a non-null card while another is already attached logs an error but still
		/// replaces it. Assigning null clears the card without a log, so a card can be detached and
		/// a new one attached afterwards.
		/// </summary>
		public TabletTikkITCard TikkITCard
		{
			get{ return m_tikkitCard; }
			set
			{
				if( value != null && m_tikkitCard != null )
				{
					Debug.LogError( "ITSupportJob:Attempting to change the Tikkit card for a job. Not supported:" + m_desc.m_id );
				}

				m_tikkitCard = value;
			}
		}

		public bool TikkitHidden { get{ return m_tikkitHidden; } set{ m_tikkitHidden = value; } }

		public TikkITListType TikkITList { get{ return m_tikkITList; } set{ m_tikkITList = value; } }

		public int TikkITListSiblingIndex { get{ return m_tikkITSiblingIndex; } set{ m_tikkITSiblingIndex = value; } }

		public bool IsImportant { get{ return m_isImportant; } set{ m_isImportant = value; } }

		/// <summary>
		/// Clears the job's own unread flag before running the base handling, then notifies the
		/// tutorial. Message-type jobs pay out their reward here, on being read, because they are
		/// never accepted or collected like normal jobs.
		/// </summary>
		public override void OnRead()
		{
			m_messageUnread = false;

			base.OnRead();

			Tutorial.OnViewJob( this );

			if (GetJobType() == JobDesc.Type.MESSAGE)
			{
				GiveReward( m_desc );
			}
		}

		/// <summary>
		/// A job counts as unread while its own flag is still set, even if the base job would
		/// report it as read; only OnRead clears that flag.
		/// </summary>
		public override bool IsUnread()
		{
			if ( m_messageUnread )
			{
				return true;
			}

			return base.IsUnread();
		}

		// static

		public static ITSupportJob Generate( int _id, JobDesc _desc )
		{
			ITSupportJob j = GenerateInternal( _id, _desc );

			return j;
		}

		/// <summary>
		/// Generate delegates here. Init stamps the job with today's calendar day, then the
		/// descriptor's deadline value decides whether a deadline objective is appended.
		/// </summary>
		private static ITSupportJob GenerateInternal( int _id, JobDesc _desc )
		{
			// The ITSupportJob acts as the main container for the player data for a tikkIT job.

			ITSupportJob j = new ITSupportJob();
			j.Init( _desc, _id, CareerStatus.Get().GetCalendar().GetToday() );

			int dlc2deadline = _desc.GetDLC2Deadline();
			// Only a deadline of 0 to 5 working days maps to an objective. -1 means no deadline
			// and is silent; any other value, such as 7, only logs a warning and creates nothing.
			if( dlc2deadline >= 0 && dlc2deadline <= 5 )
			{
				if( _desc.m_type== JobDesc.Type.MESSAGE )
				{
					Debug.LogWarning( "ITSupportJob:GenerateInternal:MESSAGE job has a deadline. This will be ignored: " + _desc.m_id );
				}
				else if( AlreadyHasDeadline( j) == false )
				{
					// The objective id is built from the day count, so a deadline of 3 looks up
					// "3WorkingDays" in the career descriptors.
					string dlc2DeadlineObName = dlc2deadline.ToString() + "WorkingDays";

					ObjectiveDesc dlc2DeadlineDesc = CareerDesc.GetObjective( dlc2DeadlineObName );
					Objective dlc2deadlineOb = dlc2DeadlineDesc != null ? dlc2DeadlineDesc.Generate( j ) : null;

					if( dlc2deadlineOb == null )
					{
						Debug.LogError( "ITSupportJob:GenerateInternal:Unable to find objective:" + dlc2DeadlineObName );
					}
					else
					{
						// The deadline is forced to PRIMARY so it is grouped with the primary
						// objectives in the text and review logic.
						dlc2deadlineOb.GetITSupportObjective().m_objectiveType = ITSupportObjective.ITSupportObjectiveType.PRIMARY;

						dlc2deadlineOb.FinaliseObjective();

						if( j.m_desc.m_autoAccept )
						{
							Debug.Log( "ITSupportJob:AutoAccept column is not used in DLC2. Will disregard this setting on: " + _desc.m_id );
						}

						// Only a generated objective is added to m_objectives.
						j.m_objectives.Add( dlc2deadlineOb );
					}
				}
				else
				{
					Debug.LogWarningFormat( "ITSupportJob:GenerateInternal:This job [{0}] already has a deadline objective which will be used instead.", _desc.m_id );
				}
			}
			else if( dlc2deadline != -1 )
			{
				// Reached for values outside 0 to 5 other than -1, for example a negative value
				// such as -2 or a value above 5.
				Debug.LogWarningFormat( "ITSupport:GenerateInternal:Unable to create objective for deadline in [{0}] days in Job [{1}]: ", dlc2deadline, _desc.m_id );
			}

			// The case-insensitive id match flags this one tutorial job as important, whatever the
			// casing of the descriptor id.
			if( string.Equals(_desc.m_id,"TUTORIAL_5",StringComparison.OrdinalIgnoreCase))
			{
				j.IsImportant = true;
			}

			return j;
		}

		/// <summary>
		/// Looks for any TIME_LIMIT objective already on the job, so a descriptor-defined deadline
		/// is kept instead of adding a second one.
		/// </summary>
		private static bool AlreadyHasDeadline( ITSupportJob _job )
		{
			foreach (Objective o in _job.GetObjectives())
			{
				if(o.GetObjectiveType() == Objective.Type.TIME_LIMIT)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Base collection runs first. The card is then moved to the completed list, and the job is
		/// either recorded as an offsite completion or paid its reward. Achievements are checked
		/// last, after all of that state has changed.
		/// </summary>
		public override void OnCollected()
		{
			base.OnCollected();

			ITSupportStoryDLC.Instance.TikkitBoard.MoveJobToCompleted( this );

			// Offsite jobs do not get their reward here. Their id is only recorded in the
			// additional job data through AddJobCompletedYesterday.
			if( m_desc.IsDLC2OffsiteJob() )
			{
				ITSupportStoryDLC.Instance.Progression.GetAdditionalJobData().AddJobCompletedYesterday( GetDesc().m_id );
			}
			else
			{
				GiveReward( m_desc );
			}

			ITSupportAchievements.CheckJobCompleteAchievements( this );
		}

		/// <summary>
		/// Removes the job's card from the ticket board after the base discard, so the board no
		/// longer shows a discarded job.
		/// </summary>
		public override void OnDiscard()
		{
			base.OnDiscard();

			ITSupportStoryDLC.Instance.TikkitBoard.RemoveCardForJob( this );
		}

		/// <summary>
		/// Matches "SIDE_JOB" anywhere in the id, ignoring case, so both "EXTRA_side_job_2" and
		/// "SIDE_JOB" return true.
		/// </summary>
		public static bool CheckNameForSideJob( JobDesc _desc )
		{
			if (_desc.m_id.IndexOf("SIDE_JOB", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
			{
				return true;
			}

			return false;
		}


		public bool IsRandomJob { get{ return m_isRandomJob; } }

		/// <summary>
		/// Resolves the descriptor's reward id and passes the descriptor id along only so that a
		/// failed lookup can name the job in the error log.
		/// </summary>
		public static void GiveReward( JobDesc _desc )
		{
			string rewardID = _desc.GetDLC2Reward();

			GiveReward( rewardID, _desc.m_id );

		}

		/// <summary>
		/// An empty or null id means no reward. Otherwise the id is first looked up as a mothership
		/// item, which is stocked once and delivered instantly, and then as a bargain basement
		/// item, whose parts are delivered instantly. An id found in neither catalogue only logs an
		/// error.
		/// </summary>
		public static void GiveReward( string _rewardID, string _descName="NOT FOUND" )
		{
			if( string.IsNullOrEmpty( _rewardID ) == true )
			{
				return;
			}

			// is it a mothership part or a uncle tim part?

			ITSupportShopItemDescBase foundItem = null;

			foundItem = ITSupportStoryDLC.Instance.Mothership.GetItemFromID( _rewardID, false );

			if( foundItem != null )
			{
				List<string> itemsToDeliver = new List<string>();
				itemsToDeliver.Add( _rewardID );

				// The item is put into the shop stock before the instant delivery is requested;
				// the four arguments are the item id, in-store availability, 1 and -1.
				ITSupportStoryDLC.Instance.Mothership.GetShop().AddToStock( _rewardID, TabletShopStockAvailability.InStore, 1, -1 );
				TabletShopShoppingCart.InstantDeliverMothershipItems( itemsToDeliver );

				return;
			}

			// get it from Uncle Tim then.
			foundItem = ITSupportStoryDLC.Instance.BargainBasement.GetItemDescriptions().Find( x => x.id == _rewardID );

			// Reached only when the mothership lookup returned null, so the foundItem here always
			// comes from the bargain basement list.
			if( foundItem != null )
			{
				ITSupportBargainBasementItemDesc uncletimItem = foundItem as ITSupportBargainBasementItemDesc;

				// required to be instant
				TabletShopShoppingCart.InstantDeliverUncleTimParts( uncletimItem.parts, 0 );

				return;
			}

			if( foundItem == null )
			{
				Debug.LogErrorFormat( "ITSupportJob:GiveReward:Unable to find a reward to match the ID [{0}] in job: {1}", _rewardID, _descName );
			}

		}

		public override string GetFrom()
		{
			return base.GetFrom();
		}

		/// <summary>
		/// Random jobs carry their generated staff name in m_text. Story jobs read the localisation
		/// key "Job/&lt;id&gt;_NAME", for example "Job/TUTORIAL_5_NAME".
		/// </summary>
		public string GetStaffNameLocalised()
		{
			if (m_isRandomJob)
			{
				return m_text.GetTerm( "JobDisplayFullName" );
			}
			else
			{
				return( ("Job/" + m_desc.m_id + "_NAME" ).Localized() );
			}
		}

		public string GetStaffRoleLocalised()
		{
			if (m_isRandomJob)
			{
				return m_text.GetTerm( "JobDisplayRole" );
			}
			else
			{
				return( ("Job/" + m_desc.m_id + "_ROLE" ).Localized() );
			}
		}

		/// <summary>
		/// The "PRIMARY NOT SET" placeholder is always overwritten by one of the two branches. Both
		/// random and story text then go through DoBodySubstitutions, so tags in the text are
		/// replaced before display.
		/// </summary>
		public string GetPrimaryInfoLocalised()
		{
			string primaryInfoTextRaw = "PRIMARY NOT SET";

			if(IsRandomJob)
			{
				primaryInfoTextRaw = m_text.GetTerm( "Primary" );
			}
			else
			{
				string primaryInfoKey = "Job/" + m_desc.m_id + "_PRIMARY";

				primaryInfoTextRaw = primaryInfoKey.Localized();
			}

			// Substitution runs after the source is chosen, so random and story jobs go through
			// the same tag replacement.
			primaryInfoTextRaw = DoBodySubstitutions(primaryInfoTextRaw);

			return primaryInfoTextRaw;
		}

		public string GetSecondaryInfoLocalised()
		{
			string secondaryInfoTextRaw = "SECONDARY NOT SET";

			if(IsRandomJob)
			{
				secondaryInfoTextRaw = m_text.GetTerm( "Secondary" );
			}
			else
			{
				string secondaryInfoKey = "Job/" + m_desc.m_id + "_SECONDARY";

				secondaryInfoTextRaw = secondaryInfoKey.Localized();

			}

			secondaryInfoTextRaw = DoBodySubstitutions(secondaryInfoTextRaw);

			return secondaryInfoTextRaw;
		}

		/// <summary>
		/// Unlike the primary and secondary info getters, the note text is returned without
		/// DoBodySubstitutions, so any tags in a note are shown as written.
		/// </summary>
		public string GetNotesLocalised()
		{
			string jobNoteRaw = "NOTE NOT SET";

			if(IsRandomJob)
			{
				jobNoteRaw = m_text.GetTerm( "Notes" );
			}
			else
			{
				string noteKey = "Job/" + m_desc.m_id + "_NOTE";

				jobNoteRaw = noteKey.Localized();
			}

			return jobNoteRaw;
		}

		/// <summary>
		/// Uses only the first TimeLimitObjective found in m_objectives and returns null when the
		/// job has none, so callers can hide the deadline line entirely.
		/// </summary>
		public string GetDeadlineInfoLocalised()
		{

			TimeLimitObjective timeLimitObjective = null;

			foreach(Objective o in m_objectives)
			{
				timeLimitObjective = o as TimeLimitObjective;

				if(timeLimitObjective != null)
				{
					break;
				}
			}

			if(timeLimitObjective == null)
			{
				return null;
			}

			string itEmailDeadlineTerm = "Email/DEADLINE_TEXT".Localized();

			// The objective's time limit is turned into a date string by the calendar, using the
			// format argument "m", and then placed into the localised deadline template.
			string deadlineDate = CareerStatus.Get().GetCalendar().GetDateString(timeLimitObjective.GetTimeLimit(), "m");

			string s = string.Format(itEmailDeadlineTerm, deadlineDate);

			return s;
		}

		public string GetPrimaryObjectiveText()
		{
			return GetITObjectiveTextInternal( true );
		}

		public string GetSecondaryObjectiveText()
		{
			return GetITObjectiveTextInternal( false );
		}

		/// <summary>
		/// Returns one more than the last value that Enum.GetValues reports for Objective.Type, so
		/// the result can size arrays indexed by (int)type. If the last value were 12, for example,
		/// arrays get 13 slots.
		/// </summary>
		static int GetMaxObjectiveTypeIndex()
		{
			int[] values = (int[])Enum.GetValues(typeof(Objective.Type));

			if(values.Count()>0)
			{
				return values[values.Count()-1]+1;
			}

			return 0;
		}

		/// <summary>
		/// Builds one sentence listing the primary or secondary objectives: an intro term, the
		/// objective texts joined by connectors, then an outro term. Objectives of the excluded
		/// types never appear, and objectives in the other group are skipped.
		/// </summary>
		string GetITObjectiveTextInternal( bool _primary )
		{
			// exclude generic objectives
			List<Objective.Type> excludedList = new List<Objective.Type>(); // some objectives should be excluded (e.g. return to office)
			excludedList.Add(Objective.Type.BOOT_TO_OS);
			excludedList.Add(Objective.Type.RETURN_PC);
			excludedList.Add(Objective.Type.TIME_LIMIT);

			// for each objective type count the number of times it is used in the job so we can cache the right localised string
			int[] countByObjectiveType = new int[GetMaxObjectiveTypeIndex()];

			// tag indices count every objective of a type, matching DLC2DoTag
			int[] tagIndexByObjectiveType = new int[GetMaxObjectiveTypeIndex()];

			List<string> texts = new List<string>();

			// Two counters are kept per objective type. The tag index counts every objective of
			// the type, including skipped ones, while countByObjectiveType counts only the
			// objectives written into this text.
			for(int i=0;i<GetObjectives().Count();i++)
			{
				Objective objective = GetObjectives()[i];
				// The increment happens before the primary/secondary and exclusion filters. With
				// two objectives of type T, the first SECONDARY and the second PRIMARY, the
				// primary text for the second one gets tag index 1 but term variant 0. DLC2DoTag
				// counts objectives the same way, so "[T1]" resolves to that second objective.
				int tagIndex = tagIndexByObjectiveType[(int)objective.GetType()]++;
				ITSupportObjective.ITSupportObjectiveType objectiveType = objective.GetITSupportObjective().m_objectiveType;
				if(_primary && objectiveType != ITSupportObjective.ITSupportObjectiveType.PRIMARY)
				{
					continue;
				}
				if(!_primary && objectiveType != ITSupportObjective.ITSupportObjectiveType.SECONDARY)
				{
					continue;
				}

				if(excludedList.Contains(objective.GetType()))
				{
					continue;
				}

				Objective.Type type = objective.GetType();
				string typeName = type.ToString();
				string objectiveKey = typeName;
				if(objectiveType == ITSupportObjective.ITSupportObjectiveType.PRIMARY)
				{
					objectiveKey = typeName+"_Primary";
				}
				else if(objectiveType == ITSupportObjective.ITSupportObjectiveType.SECONDARY)
				{
					objectiveKey = typeName+"_Secondary";
				}

				// The variant argument picks a different phrasing for the second and later
				// objective of the same type within this text.
				string text = m_text.GetTerm(objectiveKey, countByObjectiveType[(int)objective.GetType()]);

				text = text.Replace("[OBJPARAM]", objective.GetObjParam());

				// First substitute out occurances of [OBJECTIVETYPE]
				string queryForTypeTag = "[" + typeName + "]";
				// A bare "[T]" placeholder in the text is rewritten to "[T<tagIndex>]", so a later
				// tag substitution can find the specific objective through DLC2DoTag.
				if(text.Contains(queryForTypeTag))
				{
					string replaceByTypeTag = string.Format("[{0}{1}]", typeName, tagIndex);

					text = text.Replace(queryForTypeTag, replaceByTypeTag);
				}



				// !!NOTE!! This needs to be last step... In general, there are some [] as some params could contain them and we don't want them to be replaced realtime, so complete all the other replacements first
				countByObjectiveType[(int)objective.GetType()]++;

				texts.Add( text );
			}

			// Joining example with texts A, B and C: intro, " ", A, GENERIC_Connector(0), " ", B,
			// FINAL_Connector, " ", C, outro. With one text, no connector is added; with none,
			// only the intro, a space and the outro remain.
			string bodyText = string.Empty;

			if(_primary)
			{
				bodyText = m_text.GetTerm(GetJobType()+"_PrimaryIntro");
			}
			else
			{
				bodyText = m_text.GetTerm(GetJobType()+"_SecondaryIntro");
			}

			bodyText += " ";

			for(int i=0;i<texts.Count;i++)
			{
				bodyText += texts[i];

				if(i<texts.Count-1)
				{
					if(i == texts.Count-2)
					{
						bodyText += m_text.GetTerm("FINAL_Connector");
					}
					else
					{
						bodyText += m_text.GetTerm("GENERIC_Connector", i);
					}

					bodyText += " ";
				}
			}

			if(_primary)
			{
				bodyText += m_text.GetTerm("GENERIC_PrimaryOutro");
			}
			else
			{
				bodyText += m_text.GetTerm("GENERIC_SecondaryOutro");
			}

			return bodyText;
		}

		/// <summary>
		/// Resolves a tag such as "T2" whose trailing digits are an index: "T" is the objective
		/// type name and 2 means the third objective of that type in m_objectives, counting all of
		/// them. Returns null and logs when the tag has no trailing digits, the digits don't parse,
		/// or no objective of that type has that index.
		/// </summary>
		public string DLC2DoTag( string tag )
		{
			int index;

			string objectiveTypeStr = string.Empty;

			// The \d+$ pattern, searched right to left, captures only the trailing digit run, so
			// "T12" gives index 12 and the type name "T".
			Match objectTypeMatch = Regex.Match(tag, @"\d+$", RegexOptions.RightToLeft);
			if (objectTypeMatch.Success)
			{
				if(!int.TryParse(objectTypeMatch.Value, out index))
				{
					Debug.LogWarning("Job:DLC2DoTag:Unable to parse the index in: " + tag);

					return null;
				}

				// Remove cuts the string at the index where the digits start, leaving just the
				// type name to compare against each objective's type string.
				objectiveTypeStr = tag.Remove(objectTypeMatch.Index);

				int count = 0;
				foreach(Objective o in m_objectives)
				{
					if(o.GetType().ToString() == objectiveTypeStr)
					{
						if(count == index)
						{
							return o.GetTagContents( this );
						}

						count++;
					}
				}

				Debug.LogError("Job:DLC2DoTag:Unable to find an objective with the correct index... Please tell Code");

				return null;
			}
			else
			{
				Debug.LogError("Job:DLC2DoTag:Unable to find an index in the tag... Please tell Code: " + tag);

				return null;
			}
		}

		/// <summary>
		/// Closes the job as if it were done: it sets the replacement PC, marks the descriptor as
		/// completed, removes its calendar events, adds it to the done list, and reports it as
		/// abandoned. The status is set to COLLECTED after those calls, and offsite jobs are
		/// recorded as handed to the nightshift.
		/// </summary>
		public void AbortJobForNightshift()
		{
			Debug.Log( "ITSupportJob:LeaveToNightshift::Aborting job by giving it to nightshift: " + GetDesc().m_id );

			// Has no effect when the descriptor defines no replacement PC id, because
			// SetReplacementPC ignores empty ids.
			SetReplacementPC( m_desc.GetDLC2ReplacementPCId() );
			CareerStatus.GetState().m_completedJobs.Add( GetDesc().m_id );
			CareerStatus.GetState().m_calendar.RemoveJobEvents( GetId() );
			CareerStatus.GetState().m_doneJobs.Add( this );
			CareerStatus.Get().OnAbandonJob( this );

			m_status = Status.COLLECTED;

			// The below assumes that only off-site jobs can be given to Nightshift
			if(m_desc.IsDLC2OffsiteJob())
			{
				ITSupportStoryDLC.Instance.Progression.GetAdditionalJobData().AddJobToNightshiftYesterday( GetDesc().m_id );
			}
		}

		/// <summary>
		/// Only moves the card into the nightshift list on the board. The actual abort happens
		/// separately through AbortJobForNightshift.
		/// </summary>
		public void AssignJobToNightshift()
		{
			ITSupportStoryDLC.Instance.TikkitBoard.MoveJobToNightshift( this );
		}

		/// <summary>
		/// Swaps the job's persistent PC for a freshly generated computer from the named prebuild.
		/// A missing prebuild only logs a warning and leaves the current PC in place.
		/// </summary>
		public void SetReplacementPC( string replacementID )
		{
			if( string.IsNullOrEmpty( replacementID ) == false )
			{
				ComputerSpec newPC = CareerDesc.GetPreBuild( replacementID );

				if( newPC == null )
				{
					Debug.LogWarningFormat( "ITSupportJob:SetReplacementPC:Unable to find a replacement PC [{0}] in job: {1}", replacementID, m_desc.m_id );
				}
				else
				{
					CareerStatus.Get().UpdatePersistentPC( GetPersistPCId(), newPC.GenerateComputer() );
				}
			}
		}

		public string GetPrecedingReplacementIDForThisJob()
		{
			return GetPrecedingReplacementIDForThisJobDesc( m_desc );
		}

		public static string GetPrecedingReplacementIDForThisJobDesc( JobDesc _desc )
		{
			return null;
		}

		/// <summary>
		/// The base action text is adjusted in order of precedence: carrying this job's PC when the
		/// next step would be the whiteboard or collect, then the offsite travel actions, then a
		/// finished job while still offsite. The first matching case wins.
		/// </summary>
		public override string GetPositiveAction()
		{
			string posAction = base.GetPositiveAction();

			// Compares the carried computer's job id with this job, so carrying another job's PC
			// does not trigger the "drop current PC" message.
			ComputerSave carriedPC = WorkshopController.Get().GetCarriedComputerAndDoNothingElse();

			if( carriedPC != null && carriedPC.m_status.jobID == GetId() )
			{
				if( posAction == I2.Loc.ScriptLocalization.Email.GO_TO_WHITEBOARD || posAction == I2.Loc.ScriptLocalization.Email.COLLECT )
				{
					return StringExt.Localized( "UI/JOB_MUST_DROP_CURRENT_PC" );
				}
			}

			// Travel text replaces only these three movement actions. Any other base action, such
			// as collect, still falls through to the checks below.
			if( posAction == I2.Loc.ScriptLocalization.Email.PICK_UP_PC || posAction == I2.Loc.ScriptLocalization.Email.GO_TO_WHITEBOARD || posAction == I2.Loc.ScriptLocalization.Email.GO_TO_WORKBENCH )
			{
				// early out with travel actions

				string travelAction = GetOffsiteTravelAction();

				if( string.IsNullOrEmpty( travelAction ) == false )
				{
					return travelAction;
				}
			}

			// special case for returning from site but the PC is not in the work box (unlikely but perhaps it was trashed instead?!)
			if( m_status == Status.FINISHED && ITSupportStoryDLC.Instance.Offsite.CurrentlyOffsite() )
			{
				return StringExt.Localized( "UI/JOB_RETURN_TO_OFFICE_TO_COLLECT" );
			}

			return posAction;
		}

		/// <summary>
		/// Returns the travel prompt when the player must go offsite or back to the office, and
		/// null when no travel is needed. If travel is currently not allowed, it returns the
		/// "cannot travel while carrying" text instead.
		/// </summary>
		string GetOffsiteTravelAction()
		{
			if(NeedToGoOffsite())
			{
				if( ITSupportStoryDLC.Instance.Offsite.AllowedToTravel() == false )
				{
					return StringExt.Localized( "UI/JOB_CANNOT_TRAVEL_CARRYING" );
				}

				return StringExt.Localized( "UI/JOB_TRAVEL_OFFSITE" );
			}

			if(NeedToReturnHome())
			{
				if( ITSupportStoryDLC.Instance.Offsite.AllowedToTravel() == false )
				{
					return StringExt.Localized( "UI/JOB_CANNOT_TRAVEL_CARRYING" );
				}

				return StringExt.Localized( "UI/JOB_RETURN_TO_OFFICE" );
			}

			return null;
		}

		protected override void HandlePositiveAction(Status _status)
		{
			base.HandlePositiveAction(_status);
		}

		/// <summary>
		/// MESSAGE jobs and collected jobs can always be discarded. Jobs that can't be skipped get
		/// an empty action, and the offsite travel check runs before the status switch so that a
		/// finished offsite job offers travel.
		/// </summary>
		public override string GetNegativeAction()
		{
			if(m_desc.m_type == JobDesc.Type.MESSAGE || m_status == Status.COLLECTED)
			{
				return I2.Loc.ScriptLocalization.Email.DISCARD;
			}

			if(m_desc.m_isSkippable == false)
			{
				return string.Empty;
			}

			// check this before finished job or will give the wrong message
			if(m_desc.IsDLC2OffsiteJob())
			{
				if(m_status == Status.FINISHED && ITSupportStoryDLC.Instance.Offsite.CurrentlyOffsite() == false)
				{
					string travelAction = GetOffsiteTravelAction();

					if( string.IsNullOrEmpty( travelAction ) == false )
					{
						return travelAction;
					}
				}
			}

			// READ returns a fixed literal. ACCEPTED offers the nightshift option unless the job
			// is already in the nightshift list; every other status falls back to the base action.
			switch (m_status)
			{
				case Status.READ: return "TELL HARPER!";
				case Status.ACCEPTED:
					if( ITSupportStoryDLC.Instance.TikkitBoard.IsJobInNightshiftList( this ) == true )
					{
						// early out if it's already in the nightshift list, don't give an option to move it
						return string.Empty;
					}

					return StringExt.Localized( "UI/EMAIL_NIGHTSHIFT" );
			}

			return base.GetNegativeAction();
		}

		/// <summary>
		/// Mirrors GetNegativeAction case by case. Messages are rejected, finished offsite jobs
		/// trigger travel while the player is at the office, and accepted jobs go to the nightshift
		/// list. Everything else is left to the base handler.
		/// </summary>
		public override void OnNegativeAction()
		{
			if(m_desc.m_type == JobDesc.Type.MESSAGE)
			{
				OnRejected();

				return;
			}

			// check this before finished job or will give the wrong message
			if(m_desc.IsDLC2OffsiteJob())
			{
				if(m_status == Status.FINISHED && ITSupportStoryDLC.Instance.Offsite.CurrentlyOffsite() == false)
				{
					HandleTravelOffsite();

					return;
				}
			}

			bool taskComplete = false;
			// Only the ACCEPTED case is handled locally. taskComplete keeps the base negative
			// action from also running for it.
			switch (m_status)
			{
				case Status.ACCEPTED:
				{
					taskComplete = true;

					AssignJobToNightshift();
				}
				break;
			}

			if(taskComplete==false)
			{
				base.OnNegativeAction();
			}
		}

		/// <summary>
		/// Starts travel offsite with this job, or travel home with a null job. When travel isn't
		/// allowed, it goes back to the previous state and minimises the tablet. Returns true when
		/// it handled the action or the player is carrying this job's PC; it returns false only
		/// when neither applies.
		/// </summary>
		public bool HandleTravelOffsite()
		{
			bool positiveActionFail = false;
			if(NeedToGoOffsite())
			{
				if(ITSupportStoryDLC.Instance.Offsite.AllowedToTravel()==false)
				{
					positiveActionFail = true;
				}
				else
				{
					GameController.Get().SetCurrentStateAndClearPrevious( new ITSupportGoOffsiteState( this ) );

					return true;
				}
			}
			else if(NeedToReturnHome())
			{
				if(ITSupportStoryDLC.Instance.Offsite.AllowedToTravel()==false)
				{
					positiveActionFail = true;
				}
				else
				{
					GameController.Get().SetCurrentStateAndClearPrevious( new ITSupportGoOffsiteState( null ) );

					return true;
				}
			}

			if(positiveActionFail)
			{
				GameController.Get().GoToPreviousState();

				ITSupportStoryDLC.Instance.MinimiseTablet();

				return true;
			}

			// carry a PC must take priority
			ComputerSave carriedPC = WorkshopController.Get().GetCarriedComputerAndDoNothingElse();

			// This check is reached only when no travel was needed.
			if( carriedPC != null && carriedPC.m_status.jobID == GetId() )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false while the player is offsite. In that case it stores this job's id as the
		/// one being returned for and starts the trip home, so collection happens after arriving at
		/// the office.
		/// </summary>
		public bool CheckOffsiteJobCollect()
		{
			bool completeJobCollection = true;

			if( ITSupportStoryDLC.Instance.Offsite.CurrentlyOffsite() == true )
			{
				ITSupportStoryDLC.Instance.Progression.GetOffsiteData().m_returningFromOffsiteTikktJobID = GetId();

				// before collecting the job the player must get home to collect the PC :)
				GameController.Get().SetCurrentStateAndClearPrevious( new ITSupportGoOffsiteState( null ) );

				// don't collect the job until after we are back home
				completeJobCollection = false;
			}

			return completeJobCollection;
		}

		/// <summary>
		/// Adds at most one random deadline objective, and none if the job already has a time
		/// limit. Candidates come from the comma-separated id list, minus any for which
		/// RemoveHiddenObjective matches an existing objective.
		/// </summary>
		public override void AddAdditionalRandomObjectives (ComputerSave start, ComputerSave finish)
		{
			foreach (Objective o in m_objectives)
			{
				if( o is TimeLimitObjective )
				{
					// don't add more time limits :)
					return;
				}
			}


			string objectiveIDS = ITSupportJobConstants.s_randomDeadlines;
			List<ObjectiveDesc> candidates = objectiveIDS.Split(',').Select(x => CareerDesc.GetObjective(x)).Where(x => !m_objectives.Any(y => RemoveHiddenObjective(x, y))).ToList();

			int numAdded = 0;
			// Each attempt removes its candidate from the list, so invalid objectives are dropped
			// without retrying. The loop ends after one valid addition or when the candidates run
			// out.
			while (numAdded < 1 && candidates.Count > 0)
			{
				Objective additive = Objective.Create(candidates.RemoveRandom(), this);
				additive.ConditionRandomComputer(this, start, finish);
				additive.DeriveRandomTarget(finish);

				if (!additive.IsInvalid())
				{
					// An accepted random deadline is marked PRIMARY, like a deadline created in
					// GenerateInternal.
					additive.GetITSupportObjective().m_objectiveType = ITSupportObjective.ITSupportObjectiveType.PRIMARY;

					m_objectives.Add(additive);

					// only one random primary per job for now otherwise it gets silly :)
					numAdded++;
				}
			}
		}

		public bool NeedToGoOffsite()
		{
			// when we get a job the player is at home with no area selected so needs to travel if it's an offsite job
			if( m_desc.IsDLC2OffsiteJob() && ITSupportStoryDLC.Instance.Offsite.InOffsiteAreaForJob( this ) == false )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True in two cases. First, a non-offsite job while an offsite area name is set. Second, a
		/// finished offsite job while the player is still offsite.
		/// </summary>
		public bool NeedToReturnHome()
		{
			if( m_desc.IsDLC2OffsiteJob()==false && string.IsNullOrEmpty( ITSupportStoryDLC.Instance.Progression.GetOffsiteData().m_currOffsiteAreaName ) == false )
			{
				// current job isn't offsite but we are offsite so need to return to office
				return true;
			}

			// this job is an offsite job, but we have completed it, we need to return to office so we can PC shift OR USE THE WORKBOX :D
			if( m_desc.IsDLC2OffsiteJob() == true && m_status == Status.FINISHED && ITSupportStoryDLC.Instance.Offsite.CurrentlyOffsite() == true )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only non-offsite jobs need a return-PC objective.
		/// </summary>
		public bool NeedsReturnPCObjective()
		{
			return( m_desc.IsDLC2OffsiteJob() == false );
		}

		/// <summary>
		/// Marks the job as random so the text getters read m_text, and promotes every UNSET
		/// objective to PRIMARY. It also collects the distinct software ids targeted by uninstall
		/// objectives.
		/// </summary>
		public void SetupForRandom()
		{
			m_isRandomJob = true;
 
			// give every objective without a type the primary type
			List<string> uninstalls = new List<string>();
			foreach (Objective o in m_objectives)
			{
				if(o.GetITSupportObjective().m_objectiveType == ITSupportObjective.ITSupportObjectiveType.UNSET)
				{
					o.GetITSupportObjective().m_objectiveType = ITSupportObjective.ITSupportObjectiveType.PRIMARY;
				}

				ITSupportUninstallObjective uninstallOb = o as ITSupportUninstallObjective;
				if(uninstallOb!=null && !uninstalls.Contains(uninstallOb.GetRawSoftwareID()))
				{
					uninstalls.Add(uninstallOb.GetRawSoftwareID());
				}
			}

			// does the start model have any of the hidden uninstall objectives? If so we need to make sure it also has
			// atleast 1 or 2 of the required tools to clear them
			if(uninstalls.Count>0)
			{
				// any of the uninstall objectives means we need to to be sure the user PC has the right tools for the job
				ComputerSave startPC = GetStartComputer();

				// When the job has any uninstall objective and the start PC has software, one or
				// two tool programs are appended to the start PC's program list.
				if(startPC!=null && startPC.m_software!=null)
				{
					// Random.Range with int arguments excludes the upper bound, so this yields 1
					// or 2.
					int randomAmount = UnityEngine.Random.Range(1, 3); // +1 for inclusive upper limit
					List<string> resourcePrograms = new List<string>()
					{
						"VIRUS_SCAN",
						"MUSICPLAYER",
						"SELECTWALLPAPER",
						"HWINFO"
					};

					// The program array is copied into a list, extended, and written back as a new
					// array.
					List<string> softwareInstase = (List<string>)startPC.m_software.m_programs.ToList();

					for( int i=0;i<randomAmount;i++ )
					{
						softwareInstase.Add(resourcePrograms.RemoveRandom());
					}

					startPC.m_software.m_programs = softwareInstase.ToArray();
				}
			}
		}

		/// <summary>
		/// Adds budget and cash reward, applies the optional easy-mode percentage with integer
		/// maths, then rounds up to the next multiple of 10. For example, 100 + 23 = 123 becomes
		/// 130. With a 20 percent boost, 123 * 120 / 100 = 147, which rounds up to 150; an exact
		/// 120 stays 120.
		/// </summary>
		public int GetAmountPayForJob()
		{
			int jobPay = m_budget + m_cashReward;

			// Apply easy mode boost from the DLC2 path
			if( ITSupportStoryDLC.Instance.Progression.EasyModeData.JobRewardBoost == true )
			{
				jobPay = ( jobPay*( 100 + ITSupportCareerConstants.s_easyModeJobRewardBoostPercent ) ) / 100;
			}

			float s_roundingValue = 10.0f;

			float fPay = (float)jobPay/s_roundingValue;
			fPay = Mathf.Ceil(fPay);
			fPay *= s_roundingValue;

			int truncatedJobPayment = (int)fPay;

			return truncatedJobPayment;
		}

		// useful for customers to charge for parts added to their PCs to meet their needs
		public static int GetPurchaseValueOfParts( IEnumerable<PartInstance> _parts )
		{
			// New and recovered parts are summed separately and then added, so the result equals
			// the budget value of every part in the sequence.
			int sumNewParts = _parts.Where(x=>x.IsNew()).Sum(x=>x.GetBudgetValue());
			int sumRecoveredParts = _parts.Where(x=>!x.IsNew()).Sum(x=>x.GetBudgetValue());

			return sumNewParts + sumRecoveredParts;
		}

		// useful for customers to charge for parts added to their PCs to meet their needs
		public int GetAmountSpentOnParts()
		{
			IEnumerable<PartInstance> parts = GetNewParts();

			return GetPurchaseValueOfParts( parts );
		}

		/// <summary>
		/// Random jobs build the review from hidden-objective failure terms plus a list of outright
		/// failures. Story jobs use per-job invoice keys for each failed hidden objective. Either
		/// path falls back to an all-passed text when nothing failed.
		/// </summary>
		public override string GetReview()
		{
			if (IsRandomJob)
			{
				string result = string.Empty;

				int numFails = 0;

				int maxTypeIndex = (int)System.Enum.GetValues( typeof( Objective.Type ) ).Cast<Objective.Type>().Last() + 1;

				int[] countUsedPerObjectType = new int[maxTypeIndex];

				foreach (Objective o in m_objectives)
				{
					// numFails counts every unsatisfied objective, visible or hidden, so the
					// blank-line separator is added after any earlier failure, even one that
					// produced no message.
					if (!o.IsSatisified())
					{
						if (o.IsHidden())
						{
							if (numFails > 0)
							{
								result += "\n\n";
							}

							string msg = m_text.GetTerm(o.GetObjectiveType().ToString() + "_HIDDENOBJECTIVE_FAILED");

							// insert index into the message so we can get different info for this
							int index = msg.IndexOf(']');
							// The per-type count is inserted just before the first ']', turning
							// "[T]" into "[T0]" and then "[T1]" for a second failed objective of
							// that type. Only messages with such a bracket are substituted and
							// counted.
							if (index >= 0)
							{
								msg = msg.Insert(index,countUsedPerObjectType[(int)o.GetObjectiveType()].ToString());
								msg = DoBodySubstitutions(msg);
								countUsedPerObjectType[(int)o.GetObjectiveType()]++;
							}

							result += msg;
						}

						numFails++;
					}
				}

				// Outright failures are appended after the hidden-objective messages. The
				// all-passed text is used only when there are no outright failures and no
				// unsatisfied objectives at all.
				List<Objective> outrightFails = GetOutrightFails();
				if (outrightFails != null && outrightFails.Count > 0)
				{
					if (numFails > 0)
					{
						result += "\n\n";
					}

					result += m_text.GetTerm("GENERIC_OUTRIGHT_FAIL_Intro");
					result += " ";

					for(int i=0;i<outrightFails.Count;i++)
					{
						result += m_text.GetTerm(outrightFails[i].GetObjectiveType()+"_OUTRIGHT_FAIL");

						if(i<outrightFails.Count-1)
						{
							result += m_text.GetTerm("GENERIC_Connector",i);
							result += " ";
						}
					}

					result += m_text.GetTerm("GENERIC_OUTRIGHT_FAIL_Outro");
				}
				else if (numFails <= 0)
				{
					result = m_text.GetTerm("ALLOBJECTIVES_PASSED");
				}

				return result;
			}
			else
			{
				bool anyFailed = false;
				string result = string.Empty;
				// objIndex is 1-based and advances only on hidden objectives, satisfied or not. A
				// failure of the second hidden objective reads
				// "Job/<id>_INVOICE_NOTCOMPLETESECONDARY_2".
				int objIndex = 1;
				foreach (Objective o in m_objectives)
				{

					if (o.IsHidden())
					{
						if (!o.IsSatisified())
						{
							if (anyFailed)
							{
								result += "\n";
							}
							anyFailed = true;
							string key = "Job/" + m_desc.m_id + "_INVOICE_NOTCOMPLETESECONDARY_" + objIndex;

							result += key.Localized();
						}
						objIndex++;
					}
				}

				if (anyFailed)
				{
					return result;
				}
				else
				{
					return ("Job/" + m_desc.m_id + "_INVOICE_ALLCOMPLETE").Localized();
				}
			}
		}

		public override int GetCash()
		{
			return GetAmountPayForJob();
		}

		/// <summary>
		/// Offsite jobs use the dedicated offsite sprite. Other jobs index the career icon array by
		/// their job type value.
		/// </summary>
		public override Sprite GetIcon()
		{
			if(m_desc.IsDLC2OffsiteJob())
			{
				return ITSupportStoryDLC.Instance.UI.GetOffsiteEmailSprite();
			}

			return CareerDesc.Get().m_jobIcons [(int)GetJobType()];
		}

		/// <summary>
		/// True once today's day number reaches or passes any TIME_LIMIT objective's limit. With a
		/// limit of 10, for example, days 10 and 11 both return true.
		/// </summary>
		public bool HasDeadlineToday(int _today)
		{
			foreach (Objective o in GetObjectives())
			{
				if (o.GetObjectiveType() == Objective.Type.TIME_LIMIT)
				{
					TimeLimitObjective tlo = o as TimeLimitObjective;
					if (_today >= tlo.GetTimeLimit())
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns false for the listed scan, defrag, network, install and wallpaper objective
		/// types, which the combination check refuses to pair with a reformat; every other type is
		/// allowed.
		/// </summary>
		static bool CanBePairedWithReformat( Objective _checkObj )
		{
			switch(_checkObj.GetObjectiveType())
			{
				case Objective.Type.ITSUPPORT_RUN_DISC_SCAN:
				case Objective.Type.ITSUPPORT_RUN_DISC_DEFRAG:
				case Objective.Type.ITSUPPORT_RUN_NETWORK_ANALYSE:
				case Objective.Type.RUN_SCAN:
				case Objective.Type.ESPORTS_DLC_INSTALLED_AND_PLAYABLE:
				case Objective.Type.ITSUPPORT_INSTALL_WALLPAPER:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Checks one direction only. A brand pairing is refused when both objectives are brand
		/// types, a reformat is refused next to the types CanBePairedWithReformat rejects, and an
		/// uninstall is refused next to an install or can-play objective for the same software.
		/// </summary>
		static bool CheckObjectiveCombinationAllowed( Objective _a, Objective _b )
		{
			// Only one DLC-X objective allowed, as they can't coexist. Denying any would break the AddAdditionalRandomObjectives() function,
			// so this logic allows any other combination.
			if (_a.GetObjectiveType() == Objective.Type.ESPORTS_DLC_X_BRAND_PARTS || _a.GetObjectiveType() == Objective.Type.USE_BRAND)
			{
				if (_b.GetObjectiveType() == Objective.Type.ESPORTS_DLC_X_BRAND_PARTS || _b.GetObjectiveType() == Objective.Type.USE_BRAND)
				{
					return false;
				}
			}

			if( _a.GetObjectiveType() == Objective.Type.ITSUPPORT_RUN_REFORMAT )
			{
				// cannot pair specific "restore" software with a reformat :) You reformat and you're done; down to the N64!
				if( CanBePairedWithReformat( _b ) == false )
				{
					return false;
				}
			}

			if( _a is ITSupportUninstallObjective )
			{
				EsportsInstalledAndPlayableObjective installObjecitveB = _b as EsportsInstalledAndPlayableObjective;

				if(installObjecitveB!=null && installObjecitveB.GetRawSoftwareID() == ( _a as ITSupportUninstallObjective ).GetRawSoftwareID() )
				{
					// can't have an uninstall then an install for the same program
					return false;
				}

				CanPlayObjective canPlayOb = _b as CanPlayObjective;
				if(canPlayOb!=null && canPlayOb.GetSoftware() == ( _a as ITSupportUninstallObjective ).GetRawSoftwareID() )
				{
					// can't have an uninstall then canplay for the same program
					return false;
				}
			}

			if( _a is ITSupportUninstallObjective )
			{
				EsportsInstalledAndPlayableObjective installObjecitveB = _b as EsportsInstalledAndPlayableObjective;

				if(installObjecitveB!=null && ( _a as ITSupportUninstallObjective ).GetRawSoftwareID() == installObjecitveB.GetRawSoftwareID() )
				{
					// can't have an uninstall then an install for the same program
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Runs the one-directional rules with the arguments in both orders, so rules written only
		/// for _a, such as the reformat and uninstall checks, apply whichever objective comes
		/// first.
		/// </summary>
		static bool CheckObjectiveCombinationAllowedBothWays( Objective _a, Objective _b )
		{
			if( CheckObjectiveCombinationAllowed( _a, _b ) == false )
			{
				return false;
			}

			if( CheckObjectiveCombinationAllowed( _b, _a ) == false )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A candidate hidden objective is rejected if it conflicts, in either order, with any
		/// objective already on the job; an empty objective list always allows it.
		/// </summary>
		public bool AllowThisHiddenObjective( Objective _candidate )
		{
			foreach (Objective o in m_objectives)
			{
				if( CheckObjectiveCombinationAllowedBothWays( _candidate, o ) == false )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Ticks every objective in list order.
		/// </summary>
		public void Tick()
		{
			for( int i=0;i<m_objectives.Count;i++ )
			{
				m_objectives[i].Tick();
			}
		}

		public enum JobDelivery
		{
			Default,
			Instant
		}

		[SerializeField] private string m_storyEventID;

		/// <summary>
		/// Starts true so a newly created job counts as unread until OnRead clears it.
		/// </summary>
		[SerializeField] private bool m_messageUnread = true;

		[SerializeField] public bool m_spawned;

		[SerializeField] private bool m_isRandomJob;

		[SerializeField] private int m_jobPriority;

		[SerializeField] private string m_playerNote;

		/// <summary>
		/// The board list and sibling index are serialised so the card's list and position can be
		/// restored after a save is loaded.
		/// </summary>
		[SerializeField] private TikkITListType m_tikkITList;

		[SerializeField] private int m_tikkITSiblingIndex;

		/// <summary>
		/// Not serialised, so after loading a save it is null until a card is assigned again
		/// through TikkITCard.
		/// </summary>
		[NonSerialized] private TabletTikkITCard m_tikkitCard;

		[SerializeField] private bool m_tikkitHidden;

		[SerializeField] private bool m_isImportant;
	}
}
