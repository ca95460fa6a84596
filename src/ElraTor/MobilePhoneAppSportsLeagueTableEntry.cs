/*
 * Fills one league table row with a team's name, logo, optional flag, played, won, lost and points
 * values, and sets whether the row is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class MobilePhoneAppSportsLeagueTableEntry : MonoBehaviour
    {
        [Header("Team")]
        [SerializeField] private RawImage m_teamLogo;
        [SerializeField] private RawImage m_teamFlag;
        [SerializeField] private Text m_teamName;

        [Header("Data")]
        [SerializeField] private Text m_played;
        [SerializeField] private Text m_won;
        [SerializeField] private Text m_lost;
        [SerializeField] private Text m_drawn;
        [SerializeField] private Text m_points;

        [Header("Data")]
        [SerializeField] private GameObject m_highlight;

        public void Setup(EsportsTeamDesc _team, int _played, int _wins, int _losses, int _points, bool _highlighted)
        {
            m_teamName.text = _team.GetLocalisedName();
            m_played.text = _played.ToString();
            m_won.text = _wins.ToString();
            m_lost.text = _losses.ToString();
            m_points.text = _points.ToString();
            m_teamLogo.texture = _team.LogoSmall;
            // The flag is optional, so row layouts without one still work.
            if(m_teamFlag != null)
            {
                m_teamFlag.texture = _team.Flag;
            }
            // Highlighting is set on every call, so reused rows drop a stale highlight.
            m_highlight.SetActive(_highlighted);
        }
    }
}
