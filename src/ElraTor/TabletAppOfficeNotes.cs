/*
 * Tablet notes app whose back action returns to the tablet's home screen while the on-screen back
 * button stays hidden; suspend, resume and close only run the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class TabletAppOfficeNotes : MobilePhoneAppBase
	{
        [SerializeField]
        private NotesAppBoardView m_noteAppBoardView;

        public TabletAppOfficeNotes()
		{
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

		public override void OnSuspend()
		{
			base.OnSuspend();
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		public override void OnClosed()
		{
			base.OnClosed();
		}
	}
}
