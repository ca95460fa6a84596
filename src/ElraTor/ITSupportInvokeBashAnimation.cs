/*
 * Passes an animation event on to the assigned ITSupportBash's SmashPrinter.
 */
using UnityEngine;

namespace ElraTor
{
	public class ITSupportInvokeBashAnimation : MonoBehaviour
	{
		public ITSupportBash m_bashScript;
		
		public void SmashPrinterAnimationEvent()
		{
			m_bashScript.SmashPrinter();
		}
	}
}
