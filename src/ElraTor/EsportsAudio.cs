/*
 * Holds Inspector-assigned Transform references grouped under Phone, Arena and Misc headers; the
 * class itself has no behaviour.
 */
using UnityEngine;

namespace ElraTor
{
    public class EsportsAudio : MonoBehaviour
    {
        [Header("Phone")]
        public Transform m_phoneSelect;
        public Transform m_phoneCancel;
        public Transform m_newLike;
        public Transform m_newPhoneMessage;

        [Header("Arena")]
        public Transform m_arenaNextWeek;

        [Header("Misc")]
        public Transform m_doorBell;
        public Transform m_useSponge;
    }
}
