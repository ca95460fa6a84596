/*
 * Holds one cheat-buy row, filled column by column through ImportProp. Each "Part" column appends
 * to m_parts, while the other known columns overwrite their field. Unknown column names return
 * false.
 */
using System.Collections.Generic;

namespace ElraTor{
	public class ESportsCheatBuyDesc : HTMLTableReadable {
		public string m_id;
		public string m_teamId;
		public int m_weekNum;
		/// <summary>
		/// No column sets this flag; ESportsCheatBuy sets it at runtime once the entry's parts are
		/// given.
		/// </summary>
		public bool m_alreadyGiven;
		//list of parts that will be added to the team manager pc
		public List<string> m_parts = new List<string> ();

		public bool ImportProp(string name, string value, GetString errorStack) {
			switch (name) {
				case "Id":
					m_id = value;
					return true;
				case "Team":
					m_teamId = value;
					return true;
				case "Week":
					m_weekNum = HTMLTableReader.GetIntFromString (errorStack, value);
					return true;
				case "Part":
					m_parts.Add (value);
					return true;
			}

			return false;
		}
	}
}
