/*
 * Shows one job as a card and turns pointer input into taps and drags between the board's lists.
 * Initialise links the card to its list, the board and the job, and sets the job's TikkITCard
 * back-reference that the board's job-based methods use. A press saves the starting list and
 * sibling index. Drag events add up distance until the board's threshold, then start the drag: the
 * card moves with the pointer, the list under it becomes the target or shows a no-entry visual,
 * and a placeholder marks the insertion point. The drop places the card at the placeholder, and a
 * release without a drag opens the popup. UpdateJobTikkITData saves the card's list and index into
 * the job.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElraTor
{
    public class TabletTikkITCard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler,
        IDragHandler
    {
        [SerializeField] private RawImage m_priorityIcon;
        /// <summary>
        /// Indexed directly by priority, so the priority must be between 0 and the array length
        /// minus one.
        /// </summary>
        [SerializeField] private Texture2D[] m_priorityImages;
        [SerializeField] private Text m_nameText;
        [SerializeField] private Text m_subjectText;
        [SerializeField] private Text m_requestText;
        [SerializeField] private Image m_noteIcon;
        [SerializeField] private GameObject m_cannotDragRoot;
        [SerializeField] private Image m_readyToCollectIcon;
        [SerializeField] private GameObject m_offSiteIcon;

        private TabletTikkITBoard m_board;
        private TabletTikkITList m_currentList;
        private RectTransform m_rectTransform;
        private CanvasGroup m_canvasGroup;

        /// <summary>
        /// Saved at pointer down, so hovering over a blocked list can put the placeholder back
        /// where the card started.
        /// </summary>
        private TabletTikkITList m_listBeforeDrag;
        private int m_siblingIndexBeforeDrag;

        /// <summary>
        /// Sum of pointer movement sizes since the press. It is compared with the board's threshold
        /// until the drag begins.
        /// </summary>
        private float m_draggedDistance;
        /// <summary>
        /// Becomes true only once the threshold is reached. While it is true, releasing the pointer
        /// does not open the popup.
        /// </summary>
        private bool m_isDragged;

        private ITSupportJob m_job;
        public ITSupportJob job { get { return m_job; } }

        public TabletTikkITList currentList
        {
            get { return m_currentList; }
            set
            {
                // Null assignments are ignored, so the property can never make the current list
                // null.
                if (value != null)
                {
                    m_currentList = value;
                }
            }
        }

        /// <summary>
        /// Runs in the editor. Initialise repeats these lookups for cards created at runtime.
        /// </summary>
        private void OnValidate()
        {
            if (!m_rectTransform)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }

            if (!m_canvasGroup)
            {
                m_canvasGroup = GetComponent<CanvasGroup>();
            }
        }

        public void SetPriority(int _newPriority)
        {
            // Writes the job's priority first, then picks the icon from the same value.
            m_job.Priority = _newPriority;
            m_priorityIcon.texture = m_priorityImages[_newPriority];
        }

        public void Initialise(TabletTikkITList _owner, ITSupportJob _job)
        {
            m_currentList = _owner;
            m_board = _owner.board;
            m_job = _job;

            // Give card a reference to Job
            _job.TikkITCard = this;

            SetPriority(_job.Priority);

            string txt = m_job.GetPrimaryInfoLocalised();
            // Example: with a limit of 119 and a 150-character text, the first 119 characters plus
            // "..." are shown, 122 characters in all.
            if (txt.Length > m_board.maxMessageCharactersOnCard)
            {
                m_requestText.text = txt.Substring(0, Mathf.Min(m_board.maxMessageCharactersOnCard, txt.Length));
                m_requestText.text += "...";
            }
            else
            {
                m_requestText.text = txt;
            }

            m_nameText.text = m_job.GetStaffNameLocalised();
            m_subjectText.text = m_job.GetSubject();
            m_noteIcon.enabled = false;
            m_isDragged = false;
            m_cannotDragRoot.SetActive(false);
            m_offSiteIcon.SetActive(m_job.GetDesc().IsDLC2OffsiteJob());

            if (!m_rectTransform)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }

            if (!m_canvasGroup)
            {
                m_canvasGroup = GetComponent<CanvasGroup>();
            }

            RefreshDisplay();
        }

        public void OnPointerDown(PointerEventData _eventData)
        {
            m_isDragged = false;
            m_draggedDistance = 0.0f;

            m_listBeforeDrag = m_currentList;
            m_siblingIndexBeforeDrag = transform.GetSiblingIndex();
        }

        public void OnPointerUp(PointerEventData _eventData)
        {
            // Opens the popup only if no drag began and the pointer is still over the card when
            // released. Releasing elsewhere does nothing.
            if (!m_isDragged)
            {
                if (IsMouseHoverOver())
                {
                    m_board.OnCardOpened(this);
                }
            }
        }

        public void OnBeginDrag(PointerEventData _eventData)
        {
            // Cards in a list whose isPlayerOrganized is false ignore all drag events, including
            // the drop.
            if (!m_currentList.isPlayerOrganized)
            {
                return;
            }

            m_isDragged = false;
        }

        public void OnDrag(PointerEventData _eventData)
        {
            if (!m_currentList.isPlayerOrganized)
            {
                return;
            }

            // Finished jobs cannot be moved. Every drag event shows the cannot-drag visual and
            // returns early.
            if (!AllowToBeDragged())
            {
                m_cannotDragRoot.SetActive(true);
                return;
            }
            else
            {
                m_cannotDragRoot.SetActive(false);
            }


            // The first phase below adds up distance until the threshold. After that, the card
            // follows the pointer and picks a target list.
            if (m_isDragged)
            {
                transform.position += new Vector3(_eventData.delta.x, _eventData.delta.y, 0.0f);

                Transform placeholder = m_board.placeholderCard;
                bool isBlocked = false;

                // Only a list under the pointer horizontally that differs from the current list
                // can change the target.
                foreach (TabletTikkITList list in m_board.lists)
                {
                    if (list.IsMouseHoveringOverX())
                    {
                        if (list != m_currentList)
                        {
                            TabletTikkITList prevList = null;

                            // Hide all no entry visuals
                            foreach (TabletTikkITList l in m_board.lists)
                            {
                                if (l.IsShowingNoEntryVisual())
                                {
                                    prevList = l;
                                }

                                l.SetNoEntryVisual(false);
                            }

                            // The target is blocked if it is not player organised (Completed) or
                            // if it is Nightshift and the job is not skippable.
                            isBlocked = !m_board.playerOrganizedLists.Contains(list);

                            if (!job.GetDesc().m_isSkippable && (list == m_board.nightshiftList))
                                isBlocked = true;

                            if (!isBlocked)
                            {
                                m_currentList = list;

                                // We need to pick where the card will go, from the top or end
                                if (list.transform.childCount > 0 && list.IsMouseHoveringOverY())
                                {
                                    bool placedAtCard = false;
                                    foreach (Transform cardTransform in list.cardContainer)
                                    {
                                        TabletTikkITCard card = cardTransform.GetComponent<TabletTikkITCard>();
                                        if (card.IsMouseHoveringOverY())
                                        {
                                            list.RegisterPlaceholderAt(card, false);
                                            placedAtCard = true;
                                            break;
                                        }
                                    }
                                    if (!placedAtCard)
                                    {
                                        list.RegisterPlaceholderAtEnd();
                                    }
                                }
                                else
                                {
                                    list.RegisterPlaceholderAtEnd();
                                }

                                SoundPlayer.Get().Play2DSound(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_tikkitMovingCard);
                            }
                            else
                            {
                                // A blocked target puts the card's list and placeholder back to
                                // where the drag started.
                                m_currentList = m_listBeforeDrag;
                                m_currentList.RegisterPlaceholderAt(m_siblingIndexBeforeDrag);
                                list.SetNoEntryVisual(true);

                                //play disallowed drag move sound if past does not exist or the placement is in a different list to previous
                                if (list != prevList)
                                {
                                    SoundPlayer.Get().Play2DSound(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_tikkitCardBlocked);
                                }
                            }
                        }
                    }
                }

                if (!isBlocked)
                {
                    // Within the current list, the placeholder takes the hovered card's sibling
                    // index and vertical position, and the card takes the placeholder's depth.
                    foreach (Transform cardTransform in m_currentList.cardContainer)
                    {
                        TabletTikkITCard card = cardTransform.GetComponent<TabletTikkITCard>();
                        if (card)
                        {
                            if (card.IsMouseHoverOver())
                            {
                                if (card != placeholder)
                                {
                                    Vector3 my_pos = card.transform.position;
                                    card.transform.position = new Vector3(card.transform.position.x, card.transform.position.y, placeholder.position.z);
                                    placeholder.transform.position = new Vector3(placeholder.position.x, my_pos.y, placeholder.position.z);
                                    placeholder.SetSiblingIndex(card.transform.GetSiblingIndex());
                                }

                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Example: with a threshold of 10 and moves of 4 each, the distance becomes 4, 8
                // and then 12. The fourth event sees 12 and starts the drag, so the card does not
                // move during the event that crosses the threshold.
                if (m_draggedDistance >= m_board.minDistanceRequiredToDrag)
                {
                    m_isDragged = true;
                    // Stops the card from blocking raycasts while dragged, so pointer input
                    // reaches the UI beneath it.
                    m_canvasGroup.blocksRaycasts = false;
                    // The placeholder takes the card's slot, so the list keeps its layout while
                    // the card is lifted.
                    m_currentList.RegisterPlaceholderAt(this, true);
                    transform.Rotate(0.0f, 0.0f, m_board.draggedCardYRotation);
                }
                else
                {
                    m_draggedDistance += _eventData.delta.magnitude;
                }
            }
        }

        public void OnEndDrag(PointerEventData _eventData)
        {
            if (!m_currentList.isPlayerOrganized)
            {
                return;
            }

            m_isDragged = false;

            // Removes the drag rotation, lets the card receive pointer input again, and drops it
            // at the placeholder of whichever list is current.
            transform.rotation = Quaternion.identity;
            m_canvasGroup.blocksRaycasts = true;
            m_currentList.PutDownAtPlaceholder(this);

            m_cannotDragRoot.SetActive(false);
        }

        public bool IsMouseHoverOver()
        {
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

        public TikkITListType GetListType()
        {
            return m_currentList.ListType;
        }

        public void UpdateJobTikkITData()
        {
            // The board's FixExistingCardListPositions reads these two values back to restore each
            // card's list and order.
            m_job.TikkITList = m_currentList.ListType;
            m_job.TikkITListSiblingIndex = transform.GetSiblingIndex();
        }

        private bool AllowToBeDragged()
        {
            if (m_job.GetStatus() == Job.Status.FINISHED)
            {
                return false;
            }

            return true;
        }

        public void OnStartShowing()
        {
            RefreshDisplay();

        }

        public void RefreshDisplay()
        {
            // Updates the job's completion first, so the ready-to-collect icon shows the current
            // status, visible only when the job is FINISHED.
            job.UpdateCompletion();
            m_readyToCollectIcon.gameObject.SetActive(job.GetStatus() == Job.Status.FINISHED);
        }

    }
}
