/*
 * Shows the job status of the PC tied to a printer workstation. Whenever its m_updateStatus flag
 * is set, a slot refreshes the shared WorkshopUI job status panel in Update, and it clears the
 * flag once there is a computer to read. Invoking the static m_timeToUpdate action flags every
 * live slot, since each slot subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElraTor
{
	public class ITSupportPrinterSlot : MonoBehaviour
	{
		public ITSupportPrinterWorkstation m_workstation;
		public bool m_updateStatus;

		public static UnityAction m_timeToUpdate;

		private void Awake()
		{
			m_updateStatus = true;

			m_timeToUpdate += NeedUpdate;
		}

		private void OnDestroy()
		{
			m_timeToUpdate -= NeedUpdate;
		}

		public void NeedUpdate()
		{
			m_updateStatus = true;
		}

		public void SetSelected(bool selected)
		{
			JobStatus jobStatus = WorkshopUI.m_jobStatus;
			if (selected)
			{
				BenchSlot benchSlot = m_workstation.GetBenchSlotOfAssociatedPC();
				if (!jobStatus.VisibleFor(benchSlot))
				{
					jobStatus.SetVisible(benchSlot);
					m_updateStatus = true;
				}
			}
			else
			{
				jobStatus.SetVisible(null);
			}
		}

		public void UpdateStatus()
		{
			BenchSlot benchSlot = m_workstation.GetBenchSlotOfAssociatedPC();
			if (benchSlot != null)
			{
				ComputerSave computerButDontDoAnythingElseWithIt = benchSlot.GetComputerButDontDoAnythingElseWithIt();
				// With no bench slot or no computer the flag stays set, so the check repeats each
				// frame until a computer appears.
				if (computerButDontDoAnythingElseWithIt != null && m_updateStatus)
				{
					JobStatus jobStatus = WorkshopUI.m_jobStatus;
					m_updateStatus = false;
					Job job = CareerStatus.Get().GetJob(computerButDontDoAnythingElseWithIt.m_status.jobID);

					if (computerButDontDoAnythingElseWithIt.m_status.jobID != 0)
					{
						jobStatus.UpdateJob(computerButDontDoAnythingElseWithIt.m_status.jobID, computerButDontDoAnythingElseWithIt);
						jobStatus.UpdatePC(benchSlot, computerButDontDoAnythingElseWithIt);
					}
				}
			}
		}

		private void Update()
		{
			if (m_updateStatus)
			{
				UpdateStatus();
			}
		}
	}	
}
