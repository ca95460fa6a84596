using UnityEngine;

namespace ElraTor
{
	/// <summary>
	/// Job objective - make sure that a particular computer is seated relative to another competitor's computer.
	/// dist &lt; 0 : sit within |dist| seats of the other competitor
	/// dist &gt; 0 : sit more than dist seats away from the other competitor
	/// </summary>
	[System.Serializable]
	public class EsportsCompetitorSitNextToObjective : Objective
	{
		/// <summary>
		/// Holds the other competitor's ID; the resolved description is not serialized and is
		/// looked up again on demand.
		/// </summary>
		private Job m_ownerJob;
		private string m_otherCompetitorID;
		[System.NonSerialized]
		private EsportsCompetitorDesc m_otherCompetitor;
		private int m_distance;

		/// <summary>
		/// Reads the signed distance from the target and the other competitor's ID from the first
		/// param.
		/// </summary>
		public EsportsCompetitorSitNextToObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_ownerJob = forJob;
			m_distance = desc.GetTarget();

			// Zero is only warned about here; TestSatisifiedBy always fails for it.
			if(m_distance == 0)
			{
				Debug.LogWarningFormat("EsportsCompetitorSitNextToObjective:Distance (Target) cannot be 0: {0}", desc.m_id);
			}

			m_otherCompetitorID = desc.m_params[0];
		}

		private EsportsCompetitorDesc OtherCompetitor
		{
			get
			{
				if(m_otherCompetitor == null)
				{
					// Resolved from the competitor ID the first time it is needed.
					m_otherCompetitor = SceneOnlySingleton<EsportsStoryDLC>.Instance.Competitors.GetCompetitor(m_otherCompetitorID, true);
				}
				return m_otherCompetitor;
			}
		}

		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{}

		public override string GetTagContents( Job job )
		{
			return string.Empty;
		}

		public override string GetDescription( Job job )
		{
			string otherName = OtherCompetitor.GetLocalisedName();

			// Only -1 and 1 have localised texts; other distances fall back to this placeholder
			// key.
			string key = "SPEAK TO ALEX";
			if(m_distance == -1)
			{
				key = "Objectives/ESPORTS_DLC_SIT_NEXT_TO_BESIDE";
			}
			else if(m_distance == 1)
			{
				key = "Objectives/ESPORTS_DLC_SIT_NEXT_TO_AWAY";
			}

			string msg = string.Format(key.Localized(), otherName);
			return msg;
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			var context = SceneOnlySingleton<EsportsStoryDLC>.Instance;

			ExtendedWorkStation thisCompetitorStation = context.FindStageWorkStationForJob(m_ownerJob);
			ExtendedWorkStation otherCompetitorStation = context.FindStageWorkStationForCompetitorID(m_otherCompetitorID);

			if(thisCompetitorStation == null || otherCompetitorStation == null)
			{
				return false;
			}

			// Seat distance is the difference of the bench enum values, so benches must be
			// numbered in seating order.
			int myStationID = (int)thisCompetitorStation.m_benchID;
			int otherStationID = (int)otherCompetitorStation.m_benchID;

			int distFound = Mathf.Abs(otherStationID - myStationID);

			// distance must be AT MOST X computers away
			if(m_distance < 0)
			{
				// For example, dist -1 accepts benches 0 or 1 apart.
				return (distFound <= Mathf.Abs(m_distance));
			}
			// distance must be MORE than X computers away
			else if(m_distance > 0)
			{
				// For example, dist 1 needs benches 2 or more apart.
				return (distFound > Mathf.Abs(m_distance));
			}
			else
			{
				Debug.LogWarning("EsportsCompetitorSitNextToObjective:Distance of 0, this is not supported");
				return false;
			}
		}
	}
}
