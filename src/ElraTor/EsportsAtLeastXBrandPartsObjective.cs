using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace ElraTor
{
	/// <summary>
	/// A job objective that filters a job based on whether the encoded parts have the correct manufacturer
	/// </summary>
	[System.Serializable]
	public class EsportsAtLeastXBrandPartsObjective : Objective
	{
		/// <summary>
		/// Objective: the build must hold at least m_numParts parts from one manufacturer, or none
		/// of that brand when the target is 0.
		/// </summary>
		private string m_manufacturer;
		private int m_numParts = 0;

		public EsportsAtLeastXBrandPartsObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_manufacturer = desc.GetSingleParam(forJob, ref m_invalid);
			m_numParts = desc.GetTarget();
		}

		/// <summary>
		/// Rewrites the finish PC so it can meet the target by swapping parts of the listed types
		/// for random ones of the brand.
		/// </summary>
		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{
			int numReplaced = 0;

			var allParts			= finish.GetAllParts();

			PartDesc.Type[] checkPartTypes =
			{
				PartDesc.Type.CPU,
				PartDesc.Type.GPU,
				PartDesc.Type.PSU,
				PartDesc.Type.HDD,
				PartDesc.Type.RAM,
				PartDesc.Type.SSD,
				PartDesc.Type.M2,
				PartDesc.Type.AIR_COOLER,
				PartDesc.Type.CASE_FAN,
				PartDesc.Type.RADIATOR,
				PartDesc.Type.CPU_BLOCK,
				PartDesc.Type.WATER_COOLED_GPU
			};

			// Types are tried in array order, so the earlier types are the ones replaced first
			// once the target is reached.
			foreach(PartDesc.Type part in checkPartTypes)
			{
				// find this part in the computer we're buiding
				PartInstance finishPart		= finish.GetPart(part);

				// part doesn't exist, next!
				if(finishPart == null)
				{
					continue;
				}

				// find all of the current part we use and filter on its manufacturer
				IEnumerable<PartDesc> matchParts = PartsDatabase.GetAllParts().Where(x=> x.m_type == part && x.m_manufacturer == m_manufacturer);

				// double parts
				if(part == PartDesc.Type.GPU || part == PartDesc.Type.WATER_COOLED_GPU)
				{
					// match the current gpu, unless the board can't take a double gpu
					bool allowDouble = (finishPart.GetPart() as PartDescGPU).m_doubleGPU;
					// A double GPU is only offered when the start board has at least two PCI
					// slots, and the match must agree with the current GPU's double flag.
					if(start.pciSlots.Count() < 2)
					{
						allowDouble = false;
					}
					matchParts = matchParts.Where(x=> ((x as PartDescGPU).m_doubleGPU == allowDouble));
				}

				// did we find anything?
				if(m_numParts > 0 && matchParts.Count() > 0)
				{
					// yay, pick one randomly
					PartDesc chosen				= matchParts.ChooseRandom();

					finish.ReplacePart(finishPart, new PartInstance(chosen.m_id));

					numReplaced					+= 1;

					// Stops as soon as enough parts have been swapped.
					if(numReplaced >= m_numParts)
					{
						break;
					}
				}
			}

			// couldn't find a single match. Not legit, throw away the job
			if(m_numParts > 0 && numReplaced == 0)
			{
				Debug.Log("EsportsAtLeastXBrandPartsObjective:Unable to replace any of the parts with the required manufacturer. Discarding job: " + job.GetDesc().m_id);
				finish.MarkJobInvalid(this);
			}
			else if(m_numParts > numReplaced)
			{
				Debug.Log("EsportsAtLeastXBrandPartsObjective:Can't replace enough parts in this PC. Dropping the target count.");
				m_numParts = numReplaced;
			}
		}

		public override string GetTagContents( Job job )
		{
			return m_manufacturer;
		}

		public override void UnlockReplaceableParts(ComputerSave save)
		{
			// we unlock all parts instead of unlocking the specific one (as this is an objective that
			// gives the player flexibility as they already have to customise all parts, unlike
			// "replace any part with a part of ..." which only requests one part.)
			foreach(PartInstance part in save.GetAllParts())
			{
				part.UnlockJob();
			}
		}

		public override string GetDescription( Job job )
		{
			// A target of 0 uses the text that asks for no parts of the brand.
			if(m_numParts == 0)
			{
				string key = "Objectives/ESPORTS_DLC_X_BRAND_PARTS_NONE";
				string manufacturer = m_manufacturer;
				string msg = string.Format(key.Localized(), manufacturer);
				return msg;
			}
			else
			{
				string key = "Objectives/ESPORTS_DLC_X_BRAND_PARTS_MIN";
				string manufacturer = m_manufacturer;
				string msg = string.Format(key.Localized(), m_numParts, manufacturer);
				return msg;
			}
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			// Counts every installed part, whatever its type, whose manufacturer matches the brand
			// exactly.
			IEnumerable<PartInstance> allParts = save.GetAllParts().Where(x=> { return m_manufacturer == x.GetPart().m_manufacturer; });
			PartInstance[] result = allParts.ToArray();

			if(m_numParts == 0)
			{
				return (result.Length == 0);
			}
			else
			{
				return (result.Length >= m_numParts);
			}
		}
	}
}
