/*
 * A popup shown or hidden by toggling its GameObject, which hides itself as soon as any pointer
 * press lands on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ElraTor
{
    public class TabletShopBlockingPopUp : MonoBehaviour, IPointerDownHandler
    {
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            ShowPopUp(false);
        }

        public void ShowPopUp(bool _show)
        {
            gameObject.SetActive(_show);
        }
    }
}
