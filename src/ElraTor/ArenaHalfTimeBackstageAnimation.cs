/*
 * Hides its root object on Awake, and callers later show or hide it through Show.
 */
using UnityEngine;

namespace ElraTor
{
    public class ArenaHalfTimeBackstageAnimation : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_root;

        void Awake()
        {
            Show(false);
        }

        public void Show(bool _show)
        {
            m_root.SetActive(_show);
        }
    }
}
