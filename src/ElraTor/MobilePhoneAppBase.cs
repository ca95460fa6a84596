/*
 * Base component for phone apps. It holds the app's UI root and an optional icon badge, and
 * defines virtual hooks that the phone calls for showing, closing, back, suspend, resume and
 * per-frame ticks. The defaults do nothing, hide the back button and report zero notifications.
 * Subclasses reach the phone through the reference that Initialise stores.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class MobilePhoneAppBase : MonoBehaviour
    {
        // config
        [SerializeField] GameObject m_uiRoot;

        [SerializeField] GameObject m_iconNotificationRoot;
        [SerializeField] bool m_iconNotificationShowNumber = true;
        [SerializeField] Text m_iconNotificationText;

        /// <summary>
        /// Caches the number on the badge. Starting at -1 ensures the first positive count is
        /// always written, since displayed counts are at least 1.
        /// </summary>
        int m_numNotificationsCurrentlyShowing = -1;

        protected MobilePhone m_mobilePhone;

        public MobilePhone Phone
        {
            get { return m_mobilePhone; }
        }

        public void Initialise(MobilePhone _mobilePhone)
        {
            m_mobilePhone = _mobilePhone;
        }

        /// <summary>
        /// Only showing triggers OnStartShowing. Every call with true runs it again, even if the
        /// app is already showing.
        /// </summary>
        public void SetShowing(bool _showing)
        {
            m_uiRoot.SetActive(_showing);

            if (_showing)
            {
                OnStartShowing();
            }
        }
        
        public virtual void OnStartShowing()
        {
        }

        public virtual bool ShouldShowBackButton()
        {
            return false;
        }

        public virtual int GetNumNewNotifications()
        {
            return 0;
        }

        public virtual void ForceOpenItem(string _itemID)
        {
            
        }

        /// <summary>
        /// Does nothing if there is no badge root. A count of zero or less hides the badge. For
        /// example, counts of 3 and then 3 write the text once; 3, then 0, then 3 also leaves the
        /// text unchanged, because the cache is not reset while hidden.
        /// </summary>
        public void UpdateIconNotification()
        {
            if (m_iconNotificationRoot == null)
                return;

            var numNotifications = GetNumNewNotifications();

            if (numNotifications <= 0)
            {
                m_iconNotificationRoot.SetActive(false);
            }
            else
            {
                m_iconNotificationRoot.SetActive(true);

                if (m_iconNotificationShowNumber && m_numNotificationsCurrentlyShowing != numNotifications)
                {
                    m_iconNotificationText.text = numNotifications.ToString();
                    m_numNotificationsCurrentlyShowing = numNotifications;
                }
            }
        }

        public virtual void OnBackButtonPressed()
        {
        }

        public virtual void OnClosed()
        {
        }

        public virtual void OnSuspend()
        {
        }

        public virtual void OnResume()
        {
        }

        /// <summary>
        /// The phone calls this for every app on each home-screen frame.
        /// </summary>
        public void TickForHomescreen()
        {
            UpdateIconNotification();
        }

        public virtual void Tick()
        {
        }
    }
}
