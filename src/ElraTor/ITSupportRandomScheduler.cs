/*
 * Serializable data that pairs a desk ID with its scene object and groups those desks by floor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
	[Serializable]
	public class Desk
	{
		public string m_deskId;

		public GameObject m_desk;
	}

	[Serializable]
	public class DesksOnFloor
	{
		public List<Desk> m_desks;
	}
}
