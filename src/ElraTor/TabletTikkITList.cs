/*
 * Holds one column of the TikkIT board and moves card objects into and out of its container.
 * Dragging uses one placeholder card owned by the board. RegisterPlaceholderAt and
 * RegisterPlaceholderAtEnd reserve a slot for it. PutDownAtPlaceholder and PutDownAtIndex then
 * insert the card, park the placeholder in the board's temporary list and have the board update
 * job data. Hover tests pass this column's RectTransform to TabletUIUtilities.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElraTor
{
    public class TabletTikkITList : MonoBehaviour, IDropHandler
    {
        [SerializeField] private Transform m_cardContainer;
        [SerializeField] private TabletTikkITBoard m_board;

        [Tooltip("Cards in this list can be dragged by the player.")]
        [SerializeField] private bool m_isPlayerOrganized;
        /// <summary>
        /// Switched by SetNoEntryVisual. PutDownAtIndex clears it on every list through the board.
        /// </summary>
        [SerializeField] private GameObject m_noEntryColumnOverlay;

        private RectTransform m_rectTransform;

        public Transform cardContainer
        {
            get
            {
                return m_cardContainer;
            }
        }

        public TabletTikkITBoard board
        {
            get
            {
                return m_board;
            }
        }

        public bool isPlayerOrganized
        {
            get
            {
                return m_isPlayerOrganized;
            }
        }

        /// <summary>
        /// Set only by Initialise.
        /// </summary>
        public TikkITListType ListType { get; private set; }

        /// <summary>
        /// Runs in the editor. Initialise repeats the lookup so the rect is also cached at runtime.
        /// </summary>
        private void OnValidate()
        {
            if(!m_rectTransform)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }
        }

        public void Initialise(TabletTikkITBoard _owner, TikkITListType _listType)
        {
            m_board = _owner;
            ListType = _listType;

            if (!m_rectTransform)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }
        }

        #region IDropHandler

        public void OnDrop(PointerEventData _eventData)
        {
        }

        #endregion

        public void PutDownAtPlaceholder(TabletTikkITCard _card)
        {
            // The placeholder's index is read before PutDownAtIndex removes it, so the card takes
            // its slot. For example, with A,B,placeholder,C the index is 2, and after removal the
            // card is inserted at 2, giving A,B,card,C.
            PutDownAtIndex(_card, m_board.placeholderCard.transform.GetSiblingIndex());
        }

        public void PutDownAtIndex(TabletTikkITCard _card, int _index)
        {
            // place at placeholder
            m_board.placeholderCard.transform.SetParent(m_board.temporaryList);
            // Taking the placeholder out of the container first means the given index counts only
            // real cards.
            m_board.placeholderCard.gameObject.SetActive(false);

            _card.transform.SetParent(m_cardContainer);
            _card.transform.SetSiblingIndex(_index);
            // Recorded on the card so the pop-up and discard logic can find its board and list.
            _card.currentList = this;

            // The board rewrites job data after every drop, so job state follows the card's new
            // list and position.
            m_board.UpdateJobTikkITData();

            m_board.HideNoEntryVisualsForAllLists();
        }

        public void RegisterPlaceholderAt(TabletTikkITCard _card, bool _moveCardToTemporaryList = true)
        {
            // get card index
            int m_index = _card.transform.GetSiblingIndex();

            // move card to temp
            if (_moveCardToTemporaryList)
            {
                _card.transform.SetParent(m_board.temporaryList);
            }

            // When the card is not moved, the placeholder is inserted at the card's own index,
            // which pushes the card one place down.
            RegisterPlaceholderAt(m_index);
        }

        /// <summary>
        /// Parents the shared placeholder to this column at the given index and shows it.
        /// </summary>
        public void RegisterPlaceholderAt(int _siblingIndex)
        {
            // move placeholder to index
            m_board.placeholderCard.transform.SetParent(m_cardContainer);
            m_board.placeholderCard.transform.SetSiblingIndex(_siblingIndex);
            m_board.placeholderCard.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reparenting with SetParent puts the placeholder after every existing card, since a newly
        /// parented transform becomes the last sibling.
        /// </summary>
        public void RegisterPlaceholderAtEnd()
        {
            // move placeholder to end
            m_board.placeholderCard.transform.SetParent(m_cardContainer);
            m_board.placeholderCard.gameObject.SetActive(true);
        }

        public TabletTikkITCard AddCard(ITSupportJob _job)
        {
            // The instance is created already parented to the container, so a new card appears at
            // the end of the column.
            GameObject m_cardGO = GameObject.Instantiate(m_board.cardPrefab, m_cardContainer);

            TabletTikkITCard m_card = m_cardGO.GetComponent<TabletTikkITCard>();
            m_card.Initialise(this, _job);

            return m_card;
        }

        public bool IsMouseHoverOver()
        {
            // Uses the rect cached in OnValidate or Initialise.
            return TabletUIUtilities.IsMouseHoveringOver(m_rectTransform);
        }

        public bool IsMouseHoveringOverX()
        {
            return TabletUIUtilities.IsMouseHoveringOverX(m_rectTransform);
        }

        public bool IsMouseHoveringOverY()
        {
            return TabletUIUtilities.IsMouseHoveringOverY(m_rectTransform);
        }

        public void SetNoEntryVisual(bool _isActive)
        {
            m_noEntryColumnOverlay.SetActive(_isActive);
        }

        public bool IsShowingNoEntryVisual()
        {
            // activeSelf reports only the overlay's own flag, not whether its parents are active.
            return m_noEntryColumnOverlay.activeSelf;
        }
    }
}
