/*
 * Holds inspector references to a score debug panel root and a text field for stored floor scores,
 * and declares no methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class ITSupportScoringDebug : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_scoreDebugRoot;

        [SerializeField]
        private Text m_storedFloorScores;
    }
}
