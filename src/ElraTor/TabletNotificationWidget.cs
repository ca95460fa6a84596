/*
 * Keeps the tablet's notification elements as children of a container and mirrors them into the
 * story progression save data. New elements are instantiated from a prefab at the top of the
 * container, and the whole container is rewritten into progression whenever one is added or
 * removed, so saved order follows child order, newest first. LoadNotifications rebuilds elements
 * from progression without saving back, and per-type lookups give each element its icon sprite and
 * the app it opens.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	/// <summary>
	///   <para>Widget for the tablet that shows notifications for specific actions that happened in the game.</para>
	/// </summary>
	public class TabletNotificationWidget : MonoBehaviour
	{
		[SerializeField]
		private MobilePhone m_tablet;

		[SerializeField]
		private GameObject m_widgetElementContainer;

		[SerializeField]
		private GameObject m_widgetElementPrefab;

		/// <summary>
		/// Each app icon index field is the index the tablet uses to open that app; GetAppIconIndex
		/// maps a notification type to one of them.
		/// </summary>
		[SerializeField]
		private int m_tikkItAppIconIndex;

		[SerializeField]
		private Sprite m_tikkItNotificationIcon;

		[SerializeField]
		private int m_mothershipAppIconIndex;

		[SerializeField]
		private Sprite m_mothershipNotificationIcon;

		[SerializeField]
		private int m_bargainBasementAppIconIndex;

		[SerializeField]
		private Sprite m_bargainBasementNotificationIcon;

		[SerializeField]
		private int m_emailAppIconIndex;

		[SerializeField]
		private Sprite m_emailAppNotificationIcon;

		/// <summary>
		/// Subscribed only while enabled, so a disabled widget does not re-localise its elements.
		/// </summary>
		public void OnEnable()
		{
			LocalizationManager.OnLocalizeEvent += this.OnLocalize;
		}

		public void OnDisable()
		{
			LocalizationManager.OnLocalizeEvent -= this.OnLocalize;
		}

		/// <summary>
		///   <para>Creates a new tablet notification and saves it to progression.</para>
		/// </summary>
		public void CreateNewNotification(TabletNotificationType _type, string _additionalText = null, string _data = null, bool _saveInProgression = true)
		{
			// The element is made the first child so the newest notification shows at the top and
			// is saved first.
			TabletNotificationData saveData = new TabletNotificationData(_type, _additionalText, _data);
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(m_widgetElementPrefab, m_widgetElementContainer.transform);
			TabletNotificationWidgetElement component = gameObject.GetComponent<TabletNotificationWidgetElement>();
			component.transform.SetAsFirstSibling();
			component.Initialise(this, m_tablet, saveData);
			// LoadNotifications passes false because it is looping over the progression list, and
			// saving would clear and refill that list mid-loop, which a List enumerator rejects.
			if (_saveInProgression)
			{
				SaveNotifications(null);
			}
		}

		/// <summary>
		///   <para>Save current notifications to progression, using an optional exclusion element so it can be saved out prior to being destroyed by the tablet.</para>
		/// </summary>
		public void SaveNotifications(TabletNotificationWidgetElement _excludedElement = null)
		{
			// The saved list is cleared and rebuilt from the container's current children; an
			// element about to be destroyed is passed as _excludedElement because Destroy only
			// takes effect at the end of the frame, so the child would otherwise still be counted.
			List<TabletNotificationData> notifications = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetNotificationWidgetData().m_notifications;
			notifications.Clear();
			foreach (Transform child in m_widgetElementContainer.transform)
			{
				TabletNotificationWidgetElement component = child.GetComponent<TabletNotificationWidgetElement>();
				if (component && component != _excludedElement)
				{
					notifications.Add(new TabletNotificationData(component.saveData.NotificationType, component.saveData.AdditionalText, component.saveData.Data));
				}
			}
		}

		/// <summary>
		///   <para>Load all notifications from progression and instantiate all widgets needed for them to appear in the game tablet.</para>
		/// </summary>
		public void LoadNotifications()
		{
			foreach (TabletNotificationData tabletNotificationData in SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetNotificationWidgetData().m_notifications)
			{
				CreateNewNotification(tabletNotificationData.NotificationType, tabletNotificationData.AdditionalText, tabletNotificationData.Data, false);
			}
		}

		/// <summary>
		///   <para>Clears all notifications and resets the notification icon counters.</para>
		/// </summary>
		public void ClearAllNotifications()
		{
			List<GameObject> elements = new List<GameObject>();
			foreach (Transform child in m_widgetElementContainer.transform)
			{
				TabletNotificationWidgetElement component = child.GetComponent<TabletNotificationWidgetElement>();
				if (component != null)
				{
					elements.Add(component.gameObject);
				}
			}
			foreach (GameObject element in elements)
			{
				UnityEngine.Object.Destroy(element);
			}
			// Besides removing the elements, the TikkIT notification icon counter is reset and the
			// saved list emptied, so a reload brings nothing back.
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetTikkITData().m_notificationIconCounter = 0;
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetNotificationWidgetData().m_notifications.Clear();
		}

		/// <summary>
		///   <para>Callback for when the I2 language is switched, to update each notification.</para>
		/// </summary>
		private void OnLocalize()
		{
			// Each element rebuilds its text from its saved data, so messages built with
			// string.Format pick up the new language's templates.
			foreach (Transform child in m_widgetElementContainer.transform)
			{
				TabletNotificationWidgetElement component = child.GetComponent<TabletNotificationWidgetElement>();
				component.UpdateLocalisation();
			}
		}

		/// <summary>
		/// Both Bargain Basement types share one app; a type without a case throws
		/// NotImplementedException, so a new notification type needs a case here and in
		/// GetNotificationSprite.
		/// </summary>
		public int GetAppIconIndex(TabletNotificationType _type)
		{
			int result = -1;
			switch (_type)
			{
			case TabletNotificationType.TikkIT_NewJob:
				result = m_tikkItAppIconIndex;
				break;
			case TabletNotificationType.Mothership_NewItems:
				result = m_mothershipAppIconIndex;
				break;
			case TabletNotificationType.BargainBasement_NewItems:
			case TabletNotificationType.BargainBasement_LastChance:
				result = m_bargainBasementAppIconIndex;
				break;
			case TabletNotificationType.Email_Message:
				result = m_emailAppIconIndex;
				break;
			default:
				throw new NotImplementedException();
			}
			return result;
		}

		/// <summary>
		/// Same mapping as GetAppIconIndex, but to the icon sprite shown on the element.
		/// </summary>
		public Sprite GetNotificationSprite(TabletNotificationType _type)
		{
			Sprite result = null;
			switch (_type)
			{
			case TabletNotificationType.TikkIT_NewJob:
				result = m_tikkItNotificationIcon;
				break;
			case TabletNotificationType.Mothership_NewItems:
				result = m_mothershipNotificationIcon;
				break;
			case TabletNotificationType.BargainBasement_NewItems:
			case TabletNotificationType.BargainBasement_LastChance:
				result = m_bargainBasementNotificationIcon;
				break;
			case TabletNotificationType.Email_Message:
				result = m_emailAppNotificationIcon;
				break;
			default:
				throw new NotImplementedException();
			}
			return result;
		}
	}
}
