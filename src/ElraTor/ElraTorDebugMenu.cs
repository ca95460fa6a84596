/*
 * Only holds a serialized reference to a debug menu root object.
 */
using UnityEngine;

namespace ElraTor
{
    public class ElraTorDebugMenu : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_standardDebugMenuRoot;
    }
}
