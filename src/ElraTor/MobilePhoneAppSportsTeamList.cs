/*
 * Phone app page that pages through esports teams, one per franchise. Initialise builds the list
 * from the story's team collection and shows the first team. The next and previous buttons wrap
 * around at the ends. LateUpdate also jumps to any page the page indicator reports as pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ElraTor
{
	public class MobilePhoneAppSportsTeamList : MonoBehaviour
	{
		[SerializeField]
		private Text m_teamName;

		[SerializeField]
		private MobilePhoneAppSportsTeamEntry m_teamEntry;

		[SerializeField]
		private GameObject m_prevButton;
		[SerializeField]
		private GameObject m_nextButton;
		[SerializeField]
		private MobilePhoneAppPageIndicator m_pageIndicator;

		private int m_currTeamIndex;

		private List<EsportsTeamDesc> m_teamDescriptions = new List<EsportsTeamDesc>();

		public void Initialise()
		{
			Dictionary<string, EsportsTeamDesc>.ValueCollection teams = SceneOnlySingleton<EsportsStoryDLC>.Instance.Teams.GetTeamsIterator();

			// To prevent showing mutliple of the same one, we keep track of the last one we showed and compare it to the current
			string lastShown = string.Empty;
			// Only consecutive teams with the same franchise are skipped, so this relies on the
			// collection's iteration order grouping franchises.
			foreach (EsportsTeamDesc team in teams)
			{
				if (team.Franchise != lastShown)
				{
					m_teamDescriptions.Add( team );
					lastShown = team.Franchise;
				}
			}

			// There must be at least one team, or indexing in ShowTeam fails.
			ShowTeam(0);
		}

		private void ShowTeam(int _index)
		{
			m_currTeamIndex = _index;
			m_teamEntry.Setup(m_teamDescriptions[m_currTeamIndex]);
			m_teamName.text = m_teamDescriptions[m_currTeamIndex].GetLocalisedName();
			m_pageIndicator.ShowPage(m_currTeamIndex);
		}

		public void OnNextButtonPress()
		{
			int indexToShow = m_currTeamIndex;

			if (indexToShow < m_teamDescriptions.Count - 1)
			{
				indexToShow++;
			}
			else
			{
				// Wraps from the last team to the first; OnPrevButtonPress wraps from the first to
				// the last.
				indexToShow = 0;
			}

			ShowTeam(indexToShow);

			MobilePhone.PlaySelectSound();
		}

		public void OnPrevButtonPress()
		{
			int indexToShow = m_currTeamIndex;

			if (indexToShow > 0)
			{
				indexToShow--;
			}
			else
			{
				indexToShow = m_teamDescriptions.Count - 1;
			}

			ShowTeam(indexToShow);

			MobilePhone.PlaySelectSound();
		}

		private void LateUpdate()
		{
			int spotPressed = m_pageIndicator.GetLastSpotPressed();

			// -1 means no spot has been pressed; pressing the spot already shown does nothing.
			if(spotPressed != -1 && spotPressed != m_currTeamIndex)
			{
				ShowTeam(spotPressed);
			}
		}
	}
}
