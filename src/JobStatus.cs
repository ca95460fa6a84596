/*
 * Fills a bench status panel for a PC. UpdateJob fills the job view (header, objectives, parts and
 * budget tab texts, varied per game mode); for a PC with no job it fills a parts list priced at
 * resale, retail or invoice value. UpdatePC shows whether the PC works, its last benchmark and a
 * pick-up hint for finished jobs. The objectives and parts panes act as tabs through
 * ShowContainer, and ScrollFromWalkState scrolls them or switches tabs from a single scroll
 * direction.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using UnityEngine.EventSystems;

using ElraTor;
using I2.Loc;

public class JobStatus : AlphaTransition {
	public JobStatusHeader m_jobHeader;
	public JobStatusObjectivePane m_objectiveContainer;
	public JobStatusPartsPane m_partsContainer;
	public JobStatusPartsPane m_nonJobPartsContainer;
	public JobStatusObjective m_pcStatus;
	public Text m_lastBenchmark;
	public Image m_lastBenchmarkBacking;
	public GameObject m_jobContainer;
	public GameObject m_nonJobContainer;
	public GameObject m_pcContainer;
	public Text m_objectiveTabText;
	public Text m_partsTabText;
	public Text m_partSummary;
	public Text m_nonJobpartSummary;

	/// <summary>
	/// Each enable opens on the objectives tab.
	/// </summary>
	void OnEnable() {
		ShowObjectives();
	}

	public void UpdateJob( int jobId, ComputerSave save ) {
		Job job = CareerStatus.Get().GetJob(jobId);
		m_jobContainer.SetActive(job != null);
		m_nonJobContainer.SetActive(job==null);

		if( job != null ) {
			job.UpdateCompletion();
			m_jobHeader.Init(job);
			m_objectiveContainer.Init(job, false, true);

			m_partsContainer.Init(job);

			var objectives = job.GetObjectives();
			int count = 0;
			int complete = 0;
			// Counts visible objectives and how many are satisfied. For example, five objectives
			// with one hidden and one hidden by a diagnose objective give a count of three; hidden
			// ones count only when DebugVars.s_showHiddenObjectives is set.
			for( int i = 0;i < objectives.Count;++i ) {
				if( objectives[i].IsHidden() && !DebugVars.s_showHiddenObjectives ) {
					continue;
				}
				if ( job.HasDiagnoseObjective() && objectives[i].IsHiddenByDiagnose() ) {
					continue;
				}
				++count;
				if( objectives[i].IsSatisified() ) {
					++complete;
				}
			}

			var newParts = job.GetNewParts().ToArray();
			// Every new part counts toward the spend here, whether it is new or not.
			int newValue = newParts.Sum(x => x.GetBudgetValue());

			if (GameController.IsElraTorDLC()) {
				m_objectiveTabText.text = string.Format(StringExt.Localized("EasyMode/RequiredObjectiveTab"), complete, count);
			}
			else {
				m_objectiveTabText.text = string.Format(ScriptLocalization.JobStatus.ObjectiveTab, complete, count);
			}

			m_partsTabText.text = string.Format( ScriptLocalization.JobStatus.PartTab, StringExt.ToCash(newValue) );
			// Within budget shows the remainder, otherwise the overspend, both as an absolute
			// difference; budget 1000 and spend 1200 picks BudgetOver with 200.
			m_partSummary.text = string.Format( ( newValue <= job.m_budget ) ? ScriptLocalization.JobStatus.BudgetRemaining : ScriptLocalization.JobStatus.BudgetOver, StringExt.ToCash(job.m_budget), StringExt.ToCash(Mathf.Abs(job.m_budget- newValue)) );

			if (GameController.IsEsportsDLC()) {
				var esJob = job as EsportsJob;
				// For esports jobs that are not side jobs, the parts tab drops its value
				// placeholder and the summary is blanked.
				if (!esJob.IsASideJob()) {
					m_partsTabText.text = ScriptLocalization.JobStatus.PartTab;
					m_partsTabText.text = m_partsTabText.text.Replace("{0}", string.Empty);
					m_partSummary.text = string.Empty;
				}
			}
			else if( GameController.IsITSupportDLC() ) {
				// IT support replaces the budget summary with the job's pay amount.
				var jobITSupport = job as ITSupportJob;
				var localisedString = StringExt.Localized("UI/UI_INVOICE_PAY_WITH_VALUE");
				m_partSummary.text = string.Format( localisedString, jobITSupport.GetAmountPayForJob().ToCash() );
			}
		}
		else {
			// Without a job, parts are priced at resale, at retail in free build, and at invoice
			// price in IT support, which takes precedence over free build.
			bool freeBuild = GameController.Get().m_gameMode == GameMode.FREEBUILD;
			var priceMode = JobStatusPart.PriceMode.Resale;
			if( freeBuild ) {
				priceMode = JobStatusPart.PriceMode.Retail;
			}

			bool isITSupport = false;
			if( GameController.IsITSupportDLC() ) {
				isITSupport = true;
			}

			if( isITSupport ) {
				priceMode = JobStatusPart.PriceMode.Invoice;
				var localisedString = StringExt.Localized("UI/UI_INVOICE_PART_COST_WITH_VALUE");
				m_nonJobpartSummary.text = string.Format( localisedString, save.DLC2GetValuePaidForParts().ToCash() );
			}
			else if (freeBuild) {
				m_nonJobpartSummary.text = string.Format( ScriptLocalization.JobStatus.RetailValue, save.GetRetailValue().ToCash() );
			}
			else {
				m_nonJobpartSummary.text = string.Format( ScriptLocalization.JobStatus.ResaleValue, save.GetResaleValue().ToCash() );
			}

			m_nonJobPartsContainer.Init(save, priceMode);
		}
	}

	public void UpdatePC( BenchSlot slot, ComputerSave pc ) {
		// hard mode doesnt need this
		if (CareerStatus.IsHardMode()) {
			m_pcContainer.SetActive(false);
			return;
		}


		// Hide PC status on the front counter
		if( pc != null ) {
			// front counter will always show an empty case for giving case to
			bool hidePC = false;
			// Only a delivery slot holding an empty case hides the container; the status text is
			// still computed.
			if (slot.m_type == BenchSlot.Type.DELIVERY) {
				hidePC = hidePC || pc.IsEmptyCase();
			}
			m_pcContainer.SetActive(!hidePC);



			
			string statusString;
			bool working = false;
			// When CheckStatus fails, statusString keeps that call's output and working stays
			// false.
			if( pc.CheckStatus(out statusString) ) {
				working = true;
				var ws = slot.GetComponentInParent<WorkStation>();
				// The peripheral check runs only for a workstation with a keyboard; if the
				// keyboard, monitor, mouse or mains is unplugged, the PC is marked as not working.
				if (ws && ws.m_keyboard) {
					if (!ws.m_keyboard.IsConnected() || !ws.m_monitor.IsConnected() || !ws.m_mouse.IsConnected() || !ws.m_mains.IsConnected()) {
						statusString = I2.Loc.ScriptLocalization.PCStatus.NOT_PLUGGED_IN;
						working = false;
					}
				}

				// Change the status of the PC is it just has to be collected
				if (pc.m_status.jobID != 0 && CareerStatus.Get().GetJob(pc.m_status.jobID).IsFinished()) {
					// On the delivery slot, a finished job's PC gets a collection hint chosen by
					// game mode, and working is left unchanged.
					if (slot.m_type == BenchSlot.Type.DELIVERY) {
                        if (GameController.IsEsportsDLC()) {
                            statusString = StringExt.Localized("Job/READY_FOR_PICK_UP");
                        }
                        else if (GameController.IsITSupportDLC() && ITSupportStoryDLC.Instance.Progression.GetUnlockData().TabletUnlocked ) {
                            statusString = StringExt.Localized("Job/COLLECT_FROM_EMAIL_OR_TIKKIT");
                        }
                        else {
                            statusString = I2.Loc.ScriptLocalization.PCStatus.COLLECT_FROM_EMAIL;
                        }
                    }
				}
			}

			// A benchmark of zero or below shows blank with its backing hidden; a benchmark that
			// is not current gets a grey backing instead of white.
			m_lastBenchmark.text = ( pc.m_status.lastBenchMark <= 0 ) ? string.Empty : pc.m_status.lastBenchMark.ToString();
			m_lastBenchmarkBacking.gameObject.SetActive( pc.m_status.lastBenchMark > 0 );
			m_lastBenchmarkBacking.color = ( !pc.m_status.benchMarkIsCurrent ) ? new Color( 0.9f, 0.9f, 0.9f ) : Color.white;

			m_pcStatus.SetStatus(statusString, working);
		}
		else {
			// Without a PC, the status asks for a case to be added.
			m_pcStatus.SetStatus(I2.Loc.ScriptLocalization.PCStatus.ADD_CASE, false);
		}

	}

	public void ShowObjectives() {
		ShowContainer( m_objectiveContainer );
	}

	public void ShowParts() {
		ShowContainer( m_partsContainer );
	}

	void ShowContainer( MonoBehaviour go ) {
		m_objectiveContainer.gameObject.SetActive( m_objectiveContainer == go );
		m_partsContainer.gameObject.SetActive( m_partsContainer == go);
		// Each tab's button is the parent of its label; the button for the open tab is disabled.
		m_objectiveTabText.transform.parent.GetComponent<Button>().interactable = ( m_objectiveContainer != go );
		m_partsTabText.transform.parent.GetComponent<Button>().interactable = ( m_partsContainer != go );
	}

	public void ScrollFromWalkState( float dir ) {
		ScrollRect sr = null;
		// The non-job list scrolls whenever it is visible. On the parts tab, scrolling up (dir >
		// 0) while already at the top (normalized position 1) switches to objectives instead of
		// scrolling. Otherwise, scrolling down (dir < 0) switches to parts without scrolling.
		if( m_nonJobPartsContainer.gameObject.activeInHierarchy ) {
			sr = m_nonJobPartsContainer.m_container.GetComponentInParent<ScrollRect>();
		}
		else if( m_partsContainer.gameObject.activeInHierarchy ) {
			sr = m_partsContainer.m_container.GetComponentInParent<ScrollRect>();

			if( dir > 0 ) {
				if( sr.verticalNormalizedPosition >= 1.0f ) {
					ShowObjectives();
					sr = null;
				}
			}
		}
		else if( dir < 0 ) {
			ShowParts();
		}

		if( sr ) {
			var scrollEvent = new PointerEventData(EventSystem.current);
			// A synthetic scroll event moves the rect by dir times its scroll sensitivity.
			scrollEvent.scrollDelta = new Vector2(0,dir * sr.scrollSensitivity);

			sr.OnScroll(scrollEvent);
		}
	}
}
