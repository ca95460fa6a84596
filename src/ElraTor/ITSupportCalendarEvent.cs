/*
 * Extends CalendarEvent with a flaw type and a flaw percentage that are set only in the
 * constructor and exposed as read-only properties.
 */
using System;
using UnityEngine;
using PCBS;

namespace ElraTor
{
	/// <summary>
	/// Economy-related additions (to support the Flawed-related sale system), over base CalendarEvent.
	/// </summary>
	[System.Serializable]
	public class ITSupportCalendarEvent : CalendarEvent
	{
		private BargainBasementFlawType m_flawType;
		private int m_flawPercentage;

		/// <summary>
		/// Without the optional arguments the event is Flawless at 0; false is always passed as the
		/// base constructor's fifth argument.
		/// </summary>
		public ITSupportCalendarEvent(int day, CalendarEvent.Type type, int param, string strParam, BargainBasementFlawType flawType = BargainBasementFlawType.Flawless, int flawPercentage = 0) : base(day, type, param, strParam, false)
		{
			m_flawType = flawType;
			m_flawPercentage = flawPercentage;
		}

		public BargainBasementFlawType FlawType
		{
			get { return m_flawType; }
		}

		public int FlawPercentage
		{
			get { return m_flawPercentage; }
		}
	}
}
