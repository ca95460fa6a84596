/*
 * Tablet email app that turns incoming job messages and story emails into tablet notifications,
 * and opens a given email or job when a notification is followed. Job messages are tagged with
 * their negated id and other emails with their own unique id, so ForceOpenItem can tell the two
 * apart by sign.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class TabletAppOfficeEmail : MobilePhoneAppBase
	{
		[SerializeField]
		private EmailApp m_emailApp;

		public TabletAppOfficeEmail()
		{
		}

		public void Start()
		{
			CareerStatus careerStatus = CareerStatus.Get();
			if (careerStatus)
			{
				careerStatus.RegisterEmailListener(NewEmailReceived);
			}
		}

		private void NewEmailReceived(IEmail _email, bool _newlyGenerated)
		{
			ITSupportJob itsupportJob = _email as ITSupportJob;
			if (itsupportJob != null)
			{
				if (itsupportJob.GetJobType() == JobDesc.Type.MESSAGE)
				{
					// Only MESSAGE-type jobs notify; the id is negated, e.g. job 7 becomes "-7",
					// which ForceOpenItem routes to the job view.
					SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletNotificationWidget.CreateNewNotification(TabletNotificationType.Email_Message, itsupportJob.GetSubject(), (-itsupportJob.GetId()).ToString(), true);
				}
			}
			else
			{
				ITSupportEmailBase itsupportEmailBase = _email as ITSupportEmailBase;
				if (itsupportEmailBase != null)
				{
					SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletNotificationWidget.CreateNewNotification(TabletNotificationType.Email_Message, itsupportEmailBase.GetSubject(), itsupportEmailBase.GetDLC2UniqueID().ToString(), true);
				}
			}
		}

		public override bool ShouldShowBackButton()
		{
			return false;
		}

		public override void OnBackButtonPressed()
		{
			base.OnBackButtonPressed();
			m_mobilePhone.OnHomeButtonPressed();
		}

		public override void OnStartShowing()
		{
			base.OnStartShowing();
			this.m_emailApp.UpdateStatus();
		}

		public override void OnResume()
		{
			this.m_emailApp.UpdateStatus();
		}

		public override void OnClosed()
		{
			base.OnClosed();
		}

		public override int GetNumNewNotifications()
		{
			return CareerStatus.Get().NumNewEmails();
		}

		public override void ForceOpenItem(string _itemID)
		{
			base.ForceOpenItem(_itemID);
			int parsedId = -1;
			if (!int.TryParse(_itemID, out parsedId))
			{
				Debug.LogError("TabletAppOfficeEmail:ForceOpenItem:Unable to parse ID: " + _itemID);
				return;
			}
			// A negative id, e.g. -7, is a job reference and is negated back to 7; zero or
			// positive ids select a plain email.
			if (parsedId < 0)
			{
				this.m_emailApp.SetJobFocusFromID(-parsedId);
			}
			else
			{
				this.m_emailApp.SetEmailFocusFromID(parsedId);
			}
		}
	}
}
