/*
 * Fills the team page widget with a team's poster, country flag and localised description.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class MobilePhoneAppSportsTeamEntry : MonoBehaviour
	{
		[SerializeField]
		private RawImage m_teamLogo;

		[SerializeField]
		private RawImage m_countryFlag;

		[SerializeField]
		private Text m_teamDescription;

		public void Setup(EsportsTeamDesc _team)
		{
			m_teamLogo.texture = _team.Poster;
			m_countryFlag.texture = _team.Flag;
			m_teamDescription.text = _team.GetLocalisedDescription();
		}
	}
}
