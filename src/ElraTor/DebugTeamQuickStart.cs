/*
 * Holds a list of day and team pairs set in the Inspector and hands out one through Chosen;
 * SelfDestruct removes the whole GameObject.
 */
using System;
using UnityEngine;

namespace ElraTor
{
    // A debug scene object picking the story's start day and team; read once by ESportsSceneConfig.
    public class DebugTeamQuickStart : MonoBehaviour
    {
        [Serializable]
        public class QuickStartOption
        {
            public int m_day;
            public string m_team;

            public override string ToString()
            {
                return m_team + " day " + m_day;
            }
        }

        [SerializeField] QuickStartOption[] m_options = new QuickStartOption[0];
        [SerializeField] int m_chosenIndex;

        public QuickStartOption Chosen
        {
            // An out-of-range index is clamped, e.g. index 5 with three options gives the third;
            // an empty list yields a fresh default with day -1.
            get { return m_options.Length == 0 ? new QuickStartOption { m_day = -1, m_team = "TEAM_A_1" } : m_options[Mathf.Clamp(m_chosenIndex, 0, m_options.Length - 1)]; }
        }

        public void SelfDestruct()
        {
            Destroy(gameObject);
        }
    }
}
