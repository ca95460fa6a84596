/*
 * Shows a board of job cards inside the tablet and keeps it in step with the phone app lifecycle.
 * Showing the app clears its notification counter and opens the board, closing hides it, and Tick
 * and resume are passed on to the board. Incoming emails that are jobs other than plain messages
 * become backlog cards plus a tablet notification carrying the job id as text, the same form
 * ForceOpenItem parses back into an int to open a card.
 */
using UnityEngine;

namespace ElraTor
{
    public class TabletAppTikkIT : MobilePhoneAppBase
    {
        [SerializeField] private TabletTikkITBoard m_tikkITBoard;

        private PhoneController m_phoneController;

        public override void OnStartShowing()
        {
            base.OnStartShowing();

            // Zeroing this shared counter is what makes GetNumNewNotifications report nothing new
            // once the app has been opened.
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetTikkITData().m_notificationIconCounter = 0;

            m_tikkITBoard.HidePopup();
            m_tikkITBoard.Show();
        }

        public override int GetNumNewNotifications()
        {
            return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetTikkITData().m_notificationIconCounter;
        }

        public override void OnClosed()
        {
            base.OnClosed();
            m_tikkITBoard.Hide();
        }

        public void PutAwayDevice()
        {
            m_phoneController.SetMode(PhoneController.PhoneControllerMode.MINIMISED);
        }

        public override void OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // Back first dismisses an open popup, and only with no popup showing does it return to
            // the phone's home screen.
            if (m_tikkITBoard.IsPopUpShowing())
            {
                m_tikkITBoard.HidePopup();
            }
            else
            {
                m_mobilePhone.OnHomeButtonPressed();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            m_tikkITBoard.OnResume();
        }

        private void NewEmailReceived(IEmail _email, bool _newlyGenerated)
        {
            // Emails that are not ITSupportJob give null from the cast and are ignored.
            var job = (_email as ITSupportJob);

            if (job != null && job.GetJobType() != JobDesc.Type.MESSAGE)
            {
                m_tikkITBoard.CreateNewCard(job, TikkITListType.Backlog);

                SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletNotificationWidget.CreateNewNotification(TabletNotificationType.TikkIT_NewJob, null, job.GetId().ToString());
                return;
            }
        }

        private void Start()
        {
            // The email listener is registered only when a CareerStatus exists, so without one
            // this app creates no cards from mail.
            m_phoneController = GetComponentInParent<PhoneController>();

            var careerStatus = CareerStatus.Get();

            if (careerStatus)
            {
                careerStatus.RegisterEmailListener(NewEmailReceived);
            }
        }

        public override void Tick()
        {
            base.Tick();
            m_tikkITBoard.Tick();
        }

        public override void ForceOpenItem(string _itemID)
        {
            base.ForceOpenItem(_itemID);

            // int.Parse throws on text that is not a whole number.
            int id = int.Parse(_itemID);

            m_tikkITBoard.ForceOpenCardFromJobID(id);
        }
    }
}
