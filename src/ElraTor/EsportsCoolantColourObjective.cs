/*
 * Requires that some coolant loop in the PC uses coolant of a given colour. Jobs whose starting PC
 * has no water loops are discarded during generation. The satisfaction test passes on the first
 * loop whose coolant part colour equals the required colour exactly.
 */
using UnityEngine;

namespace ElraTor
{
	[System.Serializable]
	public class EsportsCoolantColourObjective : Objective
	{
		private string m_colour;

		public EsportsCoolantColourObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_colour = desc.GetSingleParam(forJob);
		}

		public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
		{
			// reject a start PC that doesn't have any loops
			if (start.m_loops.Count == 0)
			{
				finish.MarkJobInvalid(this);
			}
		}

		private string CoolantColourLocalised()
		{
			string colourId = "Cables/" + m_colour;
			return colourId.Localized();
		}

		public override string GetTagContents( Job job )
		{
			return CoolantColourLocalised();
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			foreach (WaterLoopSave loop in save.m_loops)
			{
				// Loops without coolant are skipped rather than failing the test.
				if (string.IsNullOrEmpty(loop.m_coolant) == false)
				{
					PartDescCoolant coolant = PartsDatabase.GetDesc(loop.m_coolant) as PartDescCoolant;
					if (coolant.m_colour == m_colour)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
