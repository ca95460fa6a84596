/*
 * On pointer down, reports its configured page index to the indicator. The default of -1 matches
 * the indicator's "nothing pressed" value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElraTor
{
    public class MobilePhoneAppPageSpot : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] MobilePhoneAppPageIndicator m_pageIndicator;
        [SerializeField] int m_pageIndex = -1;

        public void OnPointerDown(PointerEventData eventData)
        {
            m_pageIndicator.SetSpotPressed(m_pageIndex);
        }
    }

}
