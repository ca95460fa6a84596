/*
 * Objective that a given program be removed from the PC. While the job's computer is prepared, the
 * program is added to the boot drive's program list unless some storage slot already lists it, so
 * there is something to uninstall. The test passes once no storage slot lists the program ID. A
 * random computer is rejected when the same job also has an esports installed-and-playable
 * objective for the same software.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElraTor
{
	[Serializable]
	public class ITSupportUninstallObjective : Objective
	{
		private string m_softwareID;

		public ITSupportUninstallObjective(ObjectiveDesc desc, Job forJob) : base(desc)
		{
			m_softwareID = desc.GetSingleParam(forJob);
		}

		public string GetRawSoftwareID()
		{
			return m_softwareID;
		}

		public override void ConditionComputer(ComputerSave save)
		{
			base.ConditionComputer(save);
			// Start and finish are the same save here; a boot drive without a program list leaves
			// the save unchanged and the job is not marked invalid.
			AddSoftwareIfRequired(save, save);
		}

		public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
		{
			foreach (Objective objective in job.GetObjectives())
			{
				if (objective.GetObjectiveType() == Objective.Type.ESPORTS_DLC_INSTALLED_AND_PLAYABLE)
				{
					EsportsInstalledAndPlayableObjective esportsObjective = objective as EsportsInstalledAndPlayableObjective;
					if (esportsObjective != null)
					{
						// The IDs are compared ignoring case, while IsSoftwareInstalled matches
						// the program list exactly.
						if (string.Equals(esportsObjective.GetRawSoftwareID(),m_softwareID, StringComparison.OrdinalIgnoreCase))
						{
							UnityEngine.Debug.LogWarning("ITSupportUninstallObjective:Rejecting PC, it has another objective to uninstall this software: " + m_softwareID);
							finish.MarkJobInvalid(this, string.Empty);
							return;
						}
					}
				}
			}
		}

		public override void ConditionRandomComputerAfterOSInstall(Job job, ComputerSave start, ComputerSave finish)
		{
			if (!AddSoftwareIfRequired(start, finish))
			{
				finish.MarkJobInvalid(this, string.Empty);
			}
		}

		private bool AddSoftwareIfRequired(ComputerSave start, ComputerSave finish)
		{
			// Presence is checked on the finish save, but the program is added to the start save's
			// boot drive.
			if (!IsSoftwareInstalled(finish))
			{
				PartInstance bootDrive = start.GetBiosConfig().GetBootDrive();

				if (bootDrive == null || bootDrive.m_software == null || bootDrive.m_software.m_programs == null)
				{
					return false;
				}

				// The array is copied into a list, extended and written back, so m_programs
				// becomes a new array one entry longer.
				List<string> programs = new List<string>(bootDrive.m_software.m_programs);
				programs.Add(m_softwareID);
				bootDrive.m_software.m_programs = programs.ToArray();
			}

			return true;
		}

		public override string GetTagContents(Job job)
		{
			return EsportsInstalledAndPlayableObjective.GetLocalisedSoftwareName(m_softwareID);
		}

		public override string GetDescription(Job job)
		{
			string localisationName = "Objectives/ITSUPPORT_DLC_UNINSTALL_SOFTWARE";
			string format = localisationName.Localized();

			string result = string.Format(format, EsportsInstalledAndPlayableObjective.GetLocalisedSoftwareName(m_softwareID));

			return result;
		}
		
		private bool IsSoftwareInstalled(ComputerSave _save)
		{
			bool softwareIsInstalled = false;
					
			foreach (PartInstance part in _save.allStorageSlots)
			{
				if (part == null)
				{
					continue;
				}

				if (part.m_software == null || part.m_software.m_programs == null)
				{
					continue;
				}

				// The first slot that lists the program ends the search.
				softwareIsInstalled = part.m_software.m_programs.Contains(m_softwareID);
				if (softwareIsInstalled)
				{
					break;
				}
			}

			return softwareIsInstalled;
		}

		public override bool TestSatisifiedBy(Job job, ComputerSave save)
		{
			bool softwareIsInstalled = IsSoftwareInstalled(save);

			return (!softwareIsInstalled);
		}

	}
}
