/*
 * Runs a job board of five card lists (Backlog, InProgress, Blocked, Completed, Nightshift) inside
 * a tablet app, with one shared popup for an opened card. Initialise must run first: it builds the
 * list arrays, binds each list to this board and its type, moves existing cards into their saved
 * lists and order, then writes list and order back into the jobs. m_allCards is the board's
 * registry of live cards; CreateNewCard and CreateExistingCards add to it and RemoveCard takes
 * cards out of it. Cards handle their own dragging and call back into the board to open the popup
 * and read settings. At end of day, cards in the Nightshift and Completed lists are removed, and
 * Nightshift jobs are aborted and counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElraTor
{
    public class TabletTikkITBoard : MonoBehaviour
    {
        [Header("General")]
        [SerializeField] private Canvas m_rootCanvas;

        [SerializeField] private GameObject m_uiRoot;
        [SerializeField] private RectTransform m_contentPage;
        [SerializeField] private TabletTikkITCardPopup m_popup;
        [SerializeField] private GameObject m_cardPrefab;
        [SerializeField] private Transform m_placeholderCard;
        /// <summary>
        /// Cards add up the size of each pointer movement while the pointer is held, and only start
        /// a drag once that total reaches this value.
        /// </summary>
        [SerializeField] private float m_minDistanceRequiredToDrag = 10.0f;
        /// <summary>
        /// Cards apply this as a rotation about the z axis while they are being dragged, and reset
        /// it when dropped.
        /// </summary>
        [SerializeField] private float m_draggedCardYRotation = 8.0f;
        /// <summary>
        /// Longer card text is cut to this many characters and "..." is added, so shown text can be
        /// up to three characters longer than this.
        /// </summary>
        [SerializeField] private int m_maxMessageCharactersOnCard = 119;

        [Header("List References")]
        [SerializeField] private TabletTikkITList m_backlogList;

        [SerializeField] private TabletTikkITList m_inProgressList;
        [SerializeField] private TabletTikkITList m_blockedList;
        [SerializeField] private TabletTikkITList m_completedList;
        [SerializeField] private TabletTikkITList m_forNightshiftList;
        [SerializeField] private Transform m_temporaryList;

        [SerializeField] private TabletAppTikkIT m_owner;

        /// <summary>
        /// All five lists, in board order, filled by Initialise. Cards test each one for hover
        /// during a drag, and HideNoEntryVisualsForAllLists clears each one.
        /// </summary>
        private TabletTikkITList[] m_lists;
        /// <summary>
        /// The same lists without Completed. A dragged card treats any list missing from this array
        /// as a blocked drop target.
        /// </summary>
        private TabletTikkITList[] m_playerOrganizedLists;

        /// <summary>
        /// Every live card on the board. Show, OnResume and UpdateJobTikkITData loop over it, and
        /// RemoveCard must drop a card from it before the card is destroyed.
        /// </summary>
        private List<TabletTikkITCard> m_allCards = new List<TabletTikkITCard>();

        public TabletAppTikkIT app { get { return m_owner; } }
        public GameObject cardPrefab { get { return m_cardPrefab; } }
        public float minDistanceRequiredToDrag { get { return m_minDistanceRequiredToDrag; } }
        public Canvas rootCanvas { get { return m_rootCanvas; } }
        public TabletTikkITList[] lists { get { return m_lists; } }
        public TabletTikkITList[] playerOrganizedLists { get { return m_playerOrganizedLists; } }
        public TabletTikkITList backlogList { get { return m_backlogList; } }
        public TabletTikkITList completedList { get { return m_completedList; } }
        public TabletTikkITList nightshiftList { get { return m_forNightshiftList; } }

        public Transform temporaryList { get { return m_temporaryList; } }
        public Transform placeholderCard { get { return m_placeholderCard; } }
        public float draggedCardYRotation { get { return m_draggedCardYRotation; } }
        public int maxMessageCharactersOnCard { get { return m_maxMessageCharactersOnCard; } }

        // Called from the parent
        public void Initialise()
        {
            // When no canvas is assigned, the board takes the root of the nearest parent Canvas,
            // so it must then sit under a Canvas.
            if (!m_rootCanvas)
            {
                m_rootCanvas = this.GetComponentInParent<Canvas>().rootCanvas;
            }

            m_lists = new TabletTikkITList[]
            {
                m_backlogList,
                m_inProgressList,
                m_blockedList,
                m_completedList,
                m_forNightshiftList
            };

            m_playerOrganizedLists = new TabletTikkITList[]
            {
                m_backlogList,
                m_inProgressList,
                m_blockedList,
                m_forNightshiftList
            };

            // Each list gets the board and its own type, which cards later read back as ListType
            // when saving their position to the job.
            m_backlogList.Initialise(this, TikkITListType.Backlog);
            m_inProgressList.Initialise(this, TikkITListType.InProgress);
            m_blockedList.Initialise(this, TikkITListType.Blocked);
            m_completedList.Initialise(this, TikkITListType.Completed);
            m_forNightshiftList.Initialise(this, TikkITListType.Nightshift);

            // Move the existing card gameObjects to their initial lists - which were
            // set at load time
            FixExistingCardListPositions();

            // After fixing the UI positions, update the lists and positions in the actual
            // data
            UpdateJobTikkITData();

            // Initialise the popup display
            m_popup.Initialise(m_owner);
            // The popup starts hidden, so IsPopUpShowing is false until a card is opened.
            m_popup.Hide();
        }

        private void AutoMoveCardsToLists()
        {
        }

        public void Show()
        {
            AutoMoveCardsToLists();

            // Each card refreshes its completion and ready-to-collect icon before the board UI
            // becomes visible.
            foreach (TabletTikkITCard card in m_allCards)
            {
                card.OnStartShowing();
            }


            m_uiRoot.SetActive(true);
        }

        public void Hide()
        {
            HidePopup();

            m_uiRoot.SetActive(false);
        }

        // Called from the owner when we resume from another app
        public void OnResume()
        {
            // The popup is refreshed only while it is visible. The cards are always refreshed.
            if (m_popup.state != TikkITCardPopupState.Hidden)
            {
                m_popup.RefreshDisplay();
            }

            foreach (TabletTikkITCard _card in m_allCards)
            {
                _card.RefreshDisplay();
            }
        }

        public void HidePopup()
        {
            m_popup.Hide();
        }

        public bool IsPopUpShowing()
        {
            return m_popup.state != TikkITCardPopupState.Hidden;
        }

        public void OnCardOpened(TabletTikkITCard _card)
        {
            // A null card only logs an error, so no popup opens and no sound plays.
            if (_card)
            {
                m_popup.Show(_card);

                MobilePhone.PlaySelectSound();
            }
            else
            {
                Debug.LogErrorFormat("TikkIT: board.OnCardOpened() CARD REFERENCE IS NULL!!!");
            }
        }

        public void OnCardClosed()
        {
            m_popup.Hide();

            MobilePhone.PlayCancelSound();
        }

        /// <summary>
        /// The card goes into the list given by _list, Backlog by default. For an unknown type an
        /// error is logged and no card is made, but the notification counter is still raised and
        /// the data sync still runs.
        /// </summary>
        public void CreateNewCard(ITSupportJob _job, TikkITListType _list = TikkITListType.Backlog)
        {
            switch (_list)
            {
                case TikkITListType.Backlog:
                    m_allCards.Add(m_backlogList.AddCard(_job));
                    break;
                case TikkITListType.InProgress:
                    m_allCards.Add(m_inProgressList.AddCard(_job));
                    break;
                case TikkITListType.Blocked:
                    m_allCards.Add(m_blockedList.AddCard(_job));
                    break;
                case TikkITListType.Completed:
                    m_allCards.Add(m_completedList.AddCard(_job));
                    break;
                case TikkITListType.Nightshift:
                    m_allCards.Add(m_forNightshiftList.AddCard(_job));
                    break;
                default:
                    Debug.LogErrorFormat("TikkIT: Unhandled list type: {0}", _list);
                    break;
            }

            // Raised by one on each call, whichever list was chosen.
            ++SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetTikkITData().m_notificationIconCounter;  // Bump to say we now have new content

            // Saves every card's current list and sibling index into its job, not only the new
            // card's.
            UpdateJobTikkITData();
        }

        // The initial create. Might actually not be required on creation
        public void CreateExistingCards()
        {
            // Builds cards from both active and done jobs. Hidden jobs and MESSAGE jobs are
            // skipped, and each card goes into the list saved on its job before the saved order is
            // applied.
            var allStoryJobs = CareerStatus.Get().GetJobs().ToList();
            allStoryJobs.AddRange(CareerStatus.Get().GetDoneJobs().ToList());
            foreach (Job job in allStoryJobs)
            {
                ITSupportJob itJob = job as ITSupportJob;

                if (!itJob.TikkitHidden && itJob.GetJobType() != JobDesc.Type.MESSAGE)
                {
                    TabletTikkITCard newCard = GetList(itJob.TikkITList).AddCard(itJob);

                    m_allCards.Add(newCard);
                }
            }

            FixExistingCardListPositions();
        }

        public void UpdateJobTikkITData()
        {
            foreach (TabletTikkITCard card in m_allCards)
            {
                card.UpdateJobTikkITData();
            }
        }

        public void FixExistingCardListPositions()
        {
            // We need to sort it by the reverse order so that the content is in the right order
            // in the child hierarchy at the end
            IEnumerable<TabletTikkITCard> orderedList = m_allCards.OrderByDescending(card => card.job.TikkITListSiblingIndex).ToList();

            foreach (TabletTikkITCard card in orderedList)
            {
                GetList(card.job.TikkITList).PutDownAtIndex(card, 0);
            }
        }

        public TabletTikkITList GetList(TikkITListType _listType)
        {
            switch (_listType)
            {
                case TikkITListType.Backlog:
                    return m_backlogList;
                case TikkITListType.InProgress:
                    return m_inProgressList;
                case TikkITListType.Blocked:
                    return m_blockedList;
                case TikkITListType.Completed:
                    return m_completedList;
                case TikkITListType.Nightshift:
                    return m_forNightshiftList;
                default:
                    // A list type not covered here throws instead of returning null.
                    throw new NotImplementedException();
            }
        }

        public void HideNoEntryVisualsForAllLists()
        {
            foreach (TabletTikkITList list in m_lists)
            {
                list.SetNoEntryVisual(false);
            }
        }

        /// <summary>
        /// Cards are collected first and removed afterwards, because RemoveCard changes m_allCards
        /// and the loop is still iterating over it.
        /// </summary>
        private void UpdateCardsForEndOfDay()
        {
            List<TabletTikkITCard> cardsToRemove = new List<TabletTikkITCard>();

            int jobsToNightshift = 0;
            foreach (TabletTikkITCard card in m_allCards)
            {
                if (card.currentList == GetList(TikkITListType.Nightshift))
                {
                    // This also triggers player initiated aborted support for Nightshift
                    card.job.AbortJobForNightshift();
                    cardsToRemove.Add(card);

                    ++jobsToNightshift;
                }
                else if (card.currentList == GetList(TikkITListType.Completed))
                {
                    cardsToRemove.Add(card);
                }
            }

            {
                var tikkitStatics = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetTikkITData();
                // The day's count replaces the stored value rather than adding to it, so it is
                // zero when no card was in Nightshift.
                tikkitStatics.m_numJobsGivenToNightshift = jobsToNightshift;
            }

            foreach (TabletTikkITCard _cardToRemove in cardsToRemove)
            {
                RemoveCard(_cardToRemove);
            }
        }

        /// <summary>
        /// Removing a card sets its job to hidden, so CreateExistingCards skips that job later. It
        /// also clears the job's link to the card, so job-based calls see no card. Unity destroys
        /// the GameObject at the end of the frame.
        /// </summary>
        private void RemoveCard(TabletTikkITCard _cardToRemove)
        {
            m_allCards.Remove(_cardToRemove);

            if (_cardToRemove.job != null)
            {
                _cardToRemove.job.TikkitHidden = true;
                _cardToRemove.job.TikkITCard = null;

            }
            else
            {
                Debug.LogWarning("RemoveCard:Removing a card with no job, how did this happen?");
            }


            GameObject.Destroy(_cardToRemove.gameObject);
        }


        public void RemoveCardForJob(ITSupportJob _job)
        {
            // A job without a card logs an error only when its status is not DONE.
            if (_job.TikkITCard != null)
            {
                RemoveCard(_job.TikkITCard);
            }
            else if (_job.GetStatus() != Job.Status.DONE)
            {
                // Game can call RemoveCardForJob for jobs that are not in tikkit (saves a lot of explicit logic)
                // therefore we do not want to produce an error here where the status is Job.Status.DONE
                Debug.LogError("RemoveCardForJob:Unable to find a card for this job. Should never happen: " + _job.GetDesc().m_id);
            }
        }

        public void EndDay()
        {
            UpdateCardsForEndOfDay();
        }
        public void MoveJobToCompleted(ITSupportJob _job)
        {
            if (_job.TikkITCard != null)
            {
                // The card is put at the top (index 0) of Completed. Nightshift does the same
                // below.
                completedList.PutDownAtIndex(_job.TikkITCard, 0);
            }
            else
            {
                Debug.LogWarning("MoveJobToCompleted:No card for this job. Should never happen");
            }
        }

        public void MoveJobToNightshift(ITSupportJob _job)
        {
            if (_job.TikkITCard != null)
            {
                nightshiftList.PutDownAtIndex(_job.TikkITCard, 0);
            }
            else
            {
                Debug.LogWarning("MoveJobToNightshift:No card for this job. Should never happen");
            }
        }

        /// <summary>
        /// The card moves only if it is currently in _moveFromList (Backlog by default). A card in
        /// Blocked stays there unless Blocked is passed. The card is put at the top of InProgress.
        /// </summary>
        public void TryMoveJobCardToInProgress(ITSupportJob _job, TikkITListType _moveFromList = TikkITListType.Backlog)
        {
            if(_job == null)
            {
                return;
            }

            if (_job.TikkITCard != null)
            {
                // We might have moved from the Backlog to the Blocked list. Once the
                // player picks it up we need to move it to the InProgress.
                if (_job.TikkITCard.currentList == GetList(_moveFromList))
                {
                    m_inProgressList.PutDownAtIndex(_job.TikkITCard, 0);
                }
            }
            else
            {
                // If this occurs it may be that we are moving a tutorial message (which doesn't
                // work with the TikkIT currently
                Debug.LogWarning("TryMoveJobCardToInProgress:No card for this job. Should never happen");
            }
        }

        /// <summary>
        /// Returns false both when the card is in another list and when the job has no card. Only
        /// the second case logs a warning.
        /// </summary>
        public bool IsJobInNightshiftList(ITSupportJob _job)
        {
            if (_job.TikkITCard != null)
            {
                if(_job.TikkITCard.currentList == nightshiftList)
                {
                    return true;
                }
            }
            else
            {
                Debug.LogWarning("IsJobInNightshiftList:No card for this job. Should never happen");
            }

            return false;
        }

        public void ForceOpenCardForJobFromEmail(ITSupportJob _job)
        {
            // The game state is first replaced by a walking state with earlier states cleared,
            // then a phone state for the tablet is set. Only then is the app opened, with the
            // job's id passed as text.
            GameController.instance.SetCurrentStateAndClearPrevious(new WalkingState());
            GameController.instance.SetCurrentState(new PhoneState(SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController));

            SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.Phone.OpenAppAndShowData(2, _job.GetId().ToString(), true);

        }

        /// <summary>
        /// Looks the job up by index in the progression data. A job without a card opens nothing
        /// and logs nothing.
        /// </summary>
        public void ForceOpenCardFromJobID(int _jobIndex)
        {
            // Note this app is dependent upon the jobs from the Jobboard
            ITSupportJob req = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetJob(_jobIndex);

            if (req.TikkITCard != null)
            {
                OnCardOpened(req.TikkITCard);
            }
        }

        public void Tick()
        {
            // Only the popup receives the tick. Cards are driven by pointer events instead.
            m_popup.Tick();
        }
    }
}
