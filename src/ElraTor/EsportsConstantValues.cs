/*
 * Inspector-set constants: the arena delivery cost, and a start date kept as separate year, month
 * and day numbers. Each value is exposed read-only through a property.
 */
using UnityEngine;

namespace ElraTor{
	public class EsportsConstantValues : MonoBehaviour {
		[Header("Delivery")]
		[SerializeField] private int m_arenaDeliveryCost = 200;

		[Header("Date")]
		[SerializeField] private int m_startDateYear = 2020;
		[SerializeField] private int m_startDateMonth = 5;
		[SerializeField] private int m_startDateDay = 4;

		public int ArenaDeliveryCost { get { return m_arenaDeliveryCost; } }

		public int StartDateYear { get { return m_startDateYear; } }
		public int StartDateMonth { get { return m_startDateMonth; } }
		public int StartDateDay { get { return m_startDateDay; } }
	}
}
