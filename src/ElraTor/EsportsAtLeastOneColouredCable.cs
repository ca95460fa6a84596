/*
 * Decides whether a built PC has enough player-chosen cables of a required colour for an esports
 * job objective. The colour and the count come from the objective description. A count of zero or
 * less is raised to one, so at least one matching cable is always needed. The job generator leaves
 * the random PC unchanged for this objective. The satisfaction test counts player-chosen cables
 * against the required colour and compares the total with the count.
 */
using UnityEngine;

namespace ElraTor
{
	[System.Serializable]
	public class EsportsAtLeastOneColouredCable : Objective
	{
		private string m_colour;
		private int m_quantity = 1;

		public EsportsAtLeastOneColouredCable( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_colour = desc.GetSingleParam(forJob);
			m_quantity = desc.GetTarget();

			// A target of 0 or a negative target is treated as 1.
			if(m_quantity <= 0)
			{
				m_quantity = 1;
			}
		}

		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{}

		public override string GetTagContents( Job job )
		{
			return string.Empty;
		}

		public override string GetObjParam()
		{
			string key = "Cables/" + m_colour;
			return key.Localized();
		}

		public override string GetDescription( Job job )
		{
			string key = "Objectives/ESPORTS_AT_LEAST_ONE_COLOURED_CABLE";
			string quantity = m_quantity.ToString();
			string localised = ("Cables/" + m_colour).Localized();
			string desc = string.Format(key.Localized(), quantity, localised);
			return desc;
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			// Several acceptable colours can be given in one parameter separated by '/', e.g.
			// "Red/Blue" gives {"Red", "Blue"}.
			string[] colours = m_colour.Split(new [] {'/'});

			int numMatchedAndChosen = 0;
			foreach(var cable in save.cablesInstalled)
			{
				if(cable.m_playerChoice)
				{
					PartDescCable cableDesc = PartsDatabase.GetDesc(cable.m_desc) as PartDescCable;
					// have we chosen any colours? (any = it doesn't matter what colour)
					if(m_colour == "Any")
					{
						numMatchedAndChosen += 1;
					}
					else
					{
						foreach(string colour in colours)
						{
							// This is a substring test. A cable adds one for each listed colour
							// its colour contains, e.g. with "Red/Blue" and quantity 2, one Red
							// cable plus one Blue cable gives 2 and passes.
							if(cableDesc.m_colour.Contains(colour))
							{
								numMatchedAndChosen += 1;
							}
						}
					}
				}
			}

			if(numMatchedAndChosen < m_quantity)
			{
				return false;
			}

			return true;
		}
	}
}
