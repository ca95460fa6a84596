/*
 * One on-screen tablet notification: the widget sets it up with its save data, it shows the type's
 * icon and a message built from that data, and on open or dismiss it asks the widget to resave the
 * list without itself before destroying its game object. Opening also tells the tablet to show the
 * app for the notification type, passing the saved data string as the item to show.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    /// <summary>
    ///   <para>Individual element for a tablet notification.</para>
    /// </summary>
    public class TabletNotificationWidgetElement : MonoBehaviour
    {
        public TabletNotificationData saveData
        {
            get
            {
                return this.m_saveData;
            }
        }

        /// <summary>
        /// In the editor, fills empty image and text references from the first matching child
        /// components.
        /// </summary>
        private void OnValidate()
        {
            if (!this.m_image)
            {
                this.m_image = base.GetComponentInChildren<Image>();
            }
            if (!this.m_text)
            {
                this.m_text = base.GetComponentInChildren<Text>();
            }
        }

        /// <summary>
        /// Must run before LaunchApp, OnDismissNotification or UpdateLocalisation, since they read
        /// the owner, tablet or save data set here; it also replaces any m_tablet assigned in the
        /// inspector.
        /// </summary>
        public void Initialise(TabletNotificationWidget _owner, MobilePhone _tablet, TabletNotificationData _saveData)
        {
            this.m_saveData = _saveData;
            this.m_notificationWidget = _owner;
            this.m_tablet = _tablet;
            this.m_image.sprite = _owner.GetNotificationSprite(this.m_saveData.NotificationType);
            this.UpdateLocalisation();
        }

        public void LaunchApp()
        {
            this.m_tablet.OpenAppAndShowData(this.m_notificationWidget.GetAppIconIndex(this.m_saveData.NotificationType), this.m_saveData.Data, true);
            // The widget resaves while this element is still a child, so it is excluded explicitly
            // ahead of the deferred Destroy.
            this.m_notificationWidget.SaveNotifications(this);
            UnityEngine.Object.Destroy(base.gameObject);
        }

        public void OnDismissNotification()
        {
            this.m_notificationWidget.SaveNotifications(this);
            UnityEngine.Object.Destroy(base.gameObject);
        }

        /// <summary>
        /// Bargain Basement new items uses a fixed localised string, last chance and Mothership
        /// fill a localised template with AdditionalText, TikkIT fills its template with the
        /// GetFrom value of the job whose id is in Data, and email shows AdditionalText as is; any
        /// other type keeps the placeholder.
        /// </summary>
        public string GetLocalisedNotificationMessage()
        {
            string result = "NOT IMPLEMENTED YET";
            TabletNotificationType type = this.m_saveData.NotificationType;
            if (type != TabletNotificationType.BargainBasement_NewItems)
            {
                if (type != TabletNotificationType.BargainBasement_LastChance)
                {
                    if (type != TabletNotificationType.Mothership_NewItems)
                    {
                        if (type != TabletNotificationType.TikkIT_NewJob)
                        {
                            if (type == TabletNotificationType.Email_Message)
                            {
                                result = this.saveData.AdditionalText;
                            }
                        }
                        else
                        {
                            // For TikkIT notifications Data must hold an integer job id, since
                            // int.Parse throws on anything else; a missing job only logs a warning
                            // and keeps the placeholder.
                            int id = int.Parse(this.m_saveData.Data);
                            ITSupportJob job = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetJob(id);
                            if (job == null)
                            {
                                Debug.LogWarning("TabletNotificationWidgetElement:GetLocalisedNotificationMessage:No job for: " + this.m_saveData.Data);
                            }
                            else
                            {
                                result = string.Format("TikkIT/Notification_NewJob".Localized(true), job.GetFrom());
                            }
                        }
                    }
                    else
                    {
                        result = string.Format("TikkIT/Notification_NewMothership".Localized(true), this.m_saveData.AdditionalText);
                    }
                }
                else
                {
                    result = string.Format("TikkIT/Notification_LastChance".Localized(true), this.m_saveData.AdditionalText);
                }
            }
            else
            {
                result = "TikkIT/Notification_NewBargainBasement".Localized(true);
            }
            return result;
        }

        public void UpdateLocalisation()
        {
            this.m_text.text = this.GetLocalisedNotificationMessage();
        }

        [SerializeField]
        private Image m_image;

        [SerializeField]
        private Text m_text;

        [SerializeField]
        private Button m_openNotificationButton;

        [SerializeField]
        private Button m_discardNotificationButton;

        [SerializeField]
        private MobilePhone m_tablet;

        /// <summary>
        /// Set only by Initialise; used for icon and app lookups and for resaving the list.
        /// </summary>
        private TabletNotificationWidget m_notificationWidget;

        private TabletNotificationData m_saveData;
    }
}
