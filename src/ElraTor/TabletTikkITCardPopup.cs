/*
 * Displays one TikkIT card's job in a modal pop-up and turns the player's button presses into job
 * actions. Initialise sizes and wires the priority dropdown once. Show then refreshes the card's
 * job and fills every field from it, and RefreshDisplay reruns Show after an action has changed
 * the job. A three-state switch moves between hidden, the card view and a discard confirmation,
 * and a click outside the card closes the card view. Tick keeps the PC stats button enabled only
 * while the shown job has a computer.
 */
using I2.Loc;
using Rewired;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElraTor
{
    public class TabletTikkITCardPopup : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private GameObject m_overlay;
        [SerializeField] private GameObject m_taskPopup;
        [SerializeField] private GameObject m_discardConfirmationPopup;
        [SerializeField] private Text m_nameText;         // this is the client i.e. user posting to TikkIT
        [SerializeField] private Text m_subjectText;      // this is the title text
        [SerializeField] private Text m_requestText;      // this is the primary request text 
        [SerializeField] private Text m_objectivesText;   // this is the additional request text
        [SerializeField] private Text m_labourText;
        [SerializeField] private Text m_budgetText;
        [SerializeField] private Dropdown m_priorityDropdown;
        [SerializeField] private Image m_readyToCollectIcon;
        [SerializeField] private RectTransform m_popupCardRectTransform;
        [SerializeField] private GameObject m_offsiteIcon;
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField] private RectTransform m_dropdownListTemplate;
        [SerializeField] private RectTransform m_dropdownListElementTemplate;

        [Header("Priority Dropdown Auto Scaling")]
        [SerializeField] private bool m_dropdownListAutoScalingOn = true; 
        /// <summary>
        /// Height added on top of the rows when the dropdown list is sized in Initialise.
        /// </summary>
        [SerializeField] private int m_extraAmount = 50; 

        [Header("Action buttons")]
        [SerializeField] private Button m_negativeActionButton;
        [SerializeField] private Button m_positiveActionButton;
        [SerializeField] private Button m_statsButton;

        /// <summary>
        /// The card last passed to Show. It is still set after Hide, so RefreshDisplay reopens the
        /// pop-up for this card.
        /// </summary>
        private TabletTikkITCard m_currentCard;
        private TikkITCardPopupState m_state;

        /// <summary>
        /// Copied from the card in Show. Tick and OnPCStats read this field, while the button
        /// handlers read m_currentCard.job.
        /// </summary>
        private ITSupportJob m_job;

        /// <summary>
        /// The tablet app that owns the pop-up. Its phone is asked to reopen it after a job is
        /// collected or done.
        /// </summary>
        private TabletAppTikkIT m_owner; 

        public TikkITCardPopupState state
        {
            get
            {
                return m_state;
            }
        }

        public void Initialise(TabletAppTikkIT _owner)
        {
            m_owner = _owner; 

            if(m_dropdownListAutoScalingOn)
            {
                if (m_dropdownListTemplate && m_dropdownListElementTemplate)
                {
                    // Height is options × row height + m_extraAmount, and the width is kept. For
                    // example, 4 options of 30 each plus 50 gives 170.
                    m_dropdownListTemplate.sizeDelta = new Vector2(m_dropdownListTemplate.sizeDelta.x, (m_priorityDropdown.options.Count * m_dropdownListElementTemplate.rect.height) + m_extraAmount);
                }
                else
                {
                    Debug.LogWarningFormat("TikkIT: Priority dropdown list size could not be automatically set. References are missing!");
                }
            }

            // setup callback on dropdown change
            m_priorityDropdown.onValueChanged.AddListener(OnPriorityDropdownChanged);
        }

		public void Show(TabletTikkITCard _card)
		{
            // The card is stored before the dropdown value is set further down. Setting that value
            // can fire OnPriorityDropdownChanged, which must reach this card and not the
            // previously shown one.
            m_currentCard = _card;
            m_job = _card.job; 

            if (m_job == null)
            {
                // With no job there is nothing to display, so the pop-up is hidden and every field
                // keeps its old text.
                Debug.LogErrorFormat("TikkIT: Job associated with card is null!");
                SetState(TikkITCardPopupState.Hidden);
                return;
            }

            // The job is marked read and its completion brought up to date before any text is
            // read, so the pop-up shows current progress.
            m_job.OnRead(); 

            // update job
            m_job.UpdateCompletion(); 

            SetState(TikkITCardPopupState.CardPopup);
        
            // Rendered as "Name (Role)".
            m_nameText.text = string.Format("{0} ({1})", m_job.GetStaffNameLocalised(), m_job.GetStaffRoleLocalised());
            m_subjectText.text = m_job.GetSubject();

            m_requestText.text = m_job.GetPrimaryInfoLocalised();
            m_requestText.text += "\n\n" + m_job.GetSecondaryInfoLocalised();
            // The request text joins the primary info, secondary info and deadline with blank
            // lines, and wraps the deadline in rich-text bold tags.
            m_requestText.text += "\n\n<b>" + m_job.GetDeadlineInfoLocalised() + "</b>";

            m_objectivesText.text = m_job.GetStatusText(Job.JobStatusTextType.DLC2_Tikkit);

            // priority dropdown
            m_priorityDropdown.value = m_job.Priority;

            m_labourText.text = StringExt.Localized("UI/UI_INVOICE_PAY") + " " + StringExt.ToCash(m_job.GetAmountPayForJob());
            // BUDGET is a format string that receives the cash amount as {0}.
            m_budgetText.text = string.Format(ScriptLocalization.Email.BUDGET, StringExt.ToCash(m_job.GetBudget()));


            // The collect icon shows only when the job status is FINISHED.
            m_readyToCollectIcon.gameObject.SetActive(m_job.GetStatus() == Job.Status.FINISHED);

            m_offsiteIcon.SetActive(m_job.GetDesc().IsDLC2OffsiteJob());

            SetupButtonsOnOpen();

            // A card in the Completed list opens read-only: the canvas group blocks all controls
            // on the pop-up.
            if (m_currentCard.currentList == ITSupportStoryDLC.Instance.TikkitBoard.GetList(TikkITListType.Completed))
            {
                m_canvasGroup.interactable = false;
            }
            else
            {
                m_canvasGroup.interactable = true;
            }
        }

        public void RefreshDisplay()
        {
            if (m_currentCard != null)
            {
                Show(m_currentCard);
            }
        }

        /// <summary>
        /// Each state sets all three objects, so no object is left on from the previous state. The
        /// overlay stays on in both visible states.
        /// </summary>
        private void SetState(TikkITCardPopupState _newState)
        {
            m_state = _newState;

            switch (m_state)
            {
                case TikkITCardPopupState.Hidden:
                    m_overlay.SetActive(false);
                    m_taskPopup.SetActive(false);
                    m_discardConfirmationPopup.SetActive(false);
                    break;
                case TikkITCardPopupState.CardPopup:
                    m_overlay.SetActive(true);
                    m_taskPopup.SetActive(true);
                    m_discardConfirmationPopup.SetActive(false);
                    break;
                case TikkITCardPopupState.DiscardConfirmationPopup:
                    m_overlay.SetActive(true);
                    m_taskPopup.SetActive(false);
                    m_discardConfirmationPopup.SetActive(true);
                    break;
                default:
                    Debug.LogErrorFormat("TikkIT: Unhandled TikkITCardPopupState ({0})!", m_state);
                    break;
            }
        }

        public void Hide()
        {
            SetState(TikkITCardPopupState.Hidden);
        }

        #region IPointerDownHandler

        /// <summary>
        /// Only the card view reacts to a click. While the discard confirmation is up, a click
        /// outside does nothing, so the player has to answer the confirmation.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            switch (m_state)
            {
                case TikkITCardPopupState.CardPopup:
                    // hide when clicking outside popup window
                    if (!TabletUIUtilities.IsMouseHoveringOver(m_popupCardRectTransform))
                    {
                        Hide();
                    }
                    break;
                case TikkITCardPopupState.Hidden:
                case TikkITCardPopupState.DiscardConfirmationPopup:
                    return;
                default:
                    Debug.LogErrorFormat("TikkIT: Unhandled TikkITCardPopupState ({0}) on pointer down!", m_state);
                    break;
            }
        }

        #endregion

        // callback from button
        public void OnPositiveButtonClicked()
        {
            // The check uses Unity's object test, so a destroyed card counts as absent.
            if (m_currentCard && m_currentCard.job != null)
            {
                m_currentCard.job.OnPositiveAction();
                RefreshDisplay();

                // The status is read after the action has run. COLLECTED or DONE keeps the player
                // in this app, and any other status puts the tablet away.
                switch (m_currentCard.job.GetStatus())
                {
                    case Job.Status.COLLECTED:
                    case Job.Status.DONE:
                        // reopen this app automatically
                        m_owner.Phone.SetAutoOpenApp(m_owner);
                        break;
                    default:
                        // put device away
                        m_currentCard.currentList.board.app.PutAwayDevice();
                        break;
                }
            }
        }

        // callback from button
        public void OnNegativeButtonClicked()
        {
            if (m_currentCard && m_currentCard.job != null)
            {
                m_currentCard.job.OnNegativeAction();
                RefreshDisplay();
                // The display is refreshed first so the job's new state is applied, and then the
                // pop-up is hidden.
                Hide(); 
            }
        }

        public void OnDiscardButtonClicked()
        {
            // Switches to the confirmation view. The discard itself happens only in
            // OnDiscardConfirmed.
            SetState(TikkITCardPopupState.DiscardConfirmationPopup);
            MobilePhone.PlaySelectSound();
        }

        // callback from button
        public void OnDiscardConfirmed()
        {
            // put card behind last night shift item 
            if(m_currentCard)
            {
                // PutDownAtIndex reparents the card to sibling index 0 of the night-shift list,
                // sets currentList and updates the board data. The call on the next line updates
                // the board again.
                m_currentCard.currentList.board.nightshiftList.PutDownAtIndex(m_currentCard, 0);

                m_currentCard.currentList.board.UpdateJobTikkITData();
            }

            Hide();
            MobilePhone.PlayCancelSound();
        }

        // callback from button
        public void OnDiscardDeclined()
        {
            SetState(TikkITCardPopupState.CardPopup);
        }

        /// <summary>
        /// Forwards the new dropdown index to the current card as its priority.
        /// </summary>
        private void OnPriorityDropdownChanged(int _newValue)
        {
            m_currentCard.SetPriority(_newValue);
        }

        public void OnPCStats()
        {
            PCStats.ShowPCState(m_job);
        }

        /// <summary>
        /// Works by exact match against the localised text, so it only recognises text that
        /// GetPositiveAction returned in the current language.
        /// </summary>
        public static bool IsDropPCButton(string _text)
        {
            if (_text == StringExt.Localized("UI/JOB_MUST_DROP_CURRENT_PC"))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// An empty or null action text hides its button. The drop-PC text shows the positive
        /// button disabled, and the same flag also disables the negative button.
        /// </summary>
        private void SetupButtonsOnOpen()
        {
            bool m_disablePositiveBtn = false;
            string m_positiveActionText = m_currentCard.job.GetPositiveAction();
            if(IsDropPCButton(m_positiveActionText))
            {
                m_disablePositiveBtn = true;
            }
            m_positiveActionButton.GetComponentInChildren<Text>(true).text = m_positiveActionText;
            m_positiveActionButton.gameObject.SetActive(!string.IsNullOrEmpty(m_positiveActionText));
            m_positiveActionButton.interactable = !m_disablePositiveBtn;


            // negative action
            string m_negativeActionText = m_currentCard.job.GetNegativeAction();
            m_negativeActionButton.GetComponentInChildren<Text>(true).text = m_negativeActionText;
            m_negativeActionButton.gameObject.SetActive(!string.IsNullOrEmpty(m_negativeActionText));
            m_negativeActionButton.interactable = !m_disablePositiveBtn;
        }


        public void OnCloseButtonPressed()
        {
            Hide(); 
        }

        /// <summary>
        /// The stats button is disabled only when a job is shown and that job has no computer. With
        /// no job it stays interactable.
        /// </summary>
        public void Tick()
        {
            bool m_cpuStatsButtonInteractable = true;

            if (m_job != null)
            {
                if(m_job.GetComputer() == null)
                {
                    m_cpuStatsButtonInteractable = false;
                }
            }

            m_statsButton.interactable = m_cpuStatsButtonInteractable;
        }
    }
}
