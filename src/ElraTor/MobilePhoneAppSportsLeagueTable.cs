/*
 * Phone app page that shows esports league tables and pages through the results of past events.
 * Navigation keeps a current index into the story's event results list. SetResultsIndex shows or
 * hides the previous and next buttons at the ends of that list, then fills the table through
 * ShowResults. ShowResults writes rows into a fixed set of entry widgets and hides the rest.
 * ShowArenaResults displays a given result directly without changing the index or the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace ElraTor
{
    public class MobilePhoneAppSportsLeagueTable : MonoBehaviour
    {
        [SerializeField] private Text m_leagueTitle;

        /// <summary>
        /// A fixed pool of row widgets; tables with more teams than rows are cut off at the pool
        /// size.
        /// </summary>
        [SerializeField] private MobilePhoneAppSportsLeagueTableEntry[] m_leagueTableEntries;

        [SerializeField] private GameObject m_prevButtonRoot;
        [SerializeField] private GameObject m_nextButtonRoot;

        private int m_currResultsIndex;

        private void ShowResults(EsportsEventResults _results)
        {
            if (m_leagueTitle != null)
            {
                m_leagueTitle.text = _results.EventDesc.GetLocalisedName();
            }

            List<EsportsEventResults.EsportsEventRoundLeagueTableEntry> entries = _results.GetLeagueTable();

            for(int i = 0; i < m_leagueTableEntries.Length; ++i)
            {
                if(i < entries.Count) 
                {
                    EsportsEventResults.EsportsEventRoundLeagueTableEntry thisEntry = entries[i];
                    m_leagueTableEntries[i].gameObject.SetActive(true);
                    // The row is highlighted when its team is the player's team.
                    m_leagueTableEntries[i].Setup(thisEntry.Team, thisEntry.Played, thisEntry.Wins, thisEntry.Losses, thisEntry.Points, _results.PlayerTeam == thisEntry.Team);
                }
                else
                {
                    // Unused rows are hidden, e.g. 8 widgets and 6 teams hide the last 2.
                    m_leagueTableEntries[i].gameObject.SetActive(false);
                }
            }
        }

        private void SetResultsIndex(int _index)
        {
            m_currResultsIndex = _index;

            if(_index == 0)
            {
                m_prevButtonRoot.gameObject.SetActive(false);
            }
            else
            {
                m_prevButtonRoot.gameObject.SetActive(true);
            }

            // With 3 results, maxIndex is 2, so index 2 hides the next button and index 0 hides
            // the previous button.
            int maxIndex = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EventResults.Count - 1;

            if(_index >= maxIndex)
            {
                m_nextButtonRoot.gameObject.SetActive(false);
            }
            else
            {
                m_nextButtonRoot.gameObject.SetActive(true);
            }

            ShowResults(SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EventResults[_index]);
        }

        [UsedImplicitly]
        public void OnPrevButton()
        {
            // This guard keeps the index from going below zero even if the button is clicked while
            // hidden.
            if(m_currResultsIndex > 0)
            {
                SetResultsIndex(m_currResultsIndex - 1);
                MobilePhone.PlaySelectSound();
            }
        }

        [UsedImplicitly]
        public void OnNextButton()
        {
            if(m_currResultsIndex < SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EventResults.Count - 1)
            {
                SetResultsIndex(m_currResultsIndex + 1);
                MobilePhone.PlaySelectSound();
            }
        }

        public void StartShowing()
        {
            EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            story.Events.GetResults(story.Progression.CurrentEvent);
            // Opens on the newest results. EventResults must hold at least one entry, otherwise
            // the index is -1.
            SetResultsIndex(story.Progression.EventResults.Count - 1);
        }

        public void ShowArenaResults(EsportsEventResults _results)
        {
            ShowResults(_results);
        }
    }
}
