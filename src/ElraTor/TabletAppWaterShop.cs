/*
 * Tablet water shop app that hides the back button and sends its back action to the tablet home
 * screen.
 */
using UnityEngine;

namespace ElraTor
{
	public class TabletAppWaterShop : MobilePhoneAppBase
	{
		public TabletAppWaterShop()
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

		public override void OnClosed()
		{
			base.OnClosed();
		}
	}
}
