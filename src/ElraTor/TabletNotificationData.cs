using System;

namespace ElraTor
{
	/// <summary>
	///   <para>Data class storage for tablet notifications prefabs. Holds 2 possible data strings that are used for job IDs and additional text indicators.</para>
	/// </summary>
	[Serializable]
	public class TabletNotificationData
	{
		/// <summary>
		/// Fields are serialized so the list can persist in progression. Data is the id string
		/// passed on when the app is opened: a job id for TikkIT, or a signed email id for
		/// Email_Message.
		/// </summary>
		public TabletNotificationData(TabletNotificationType _type, string _additionalText = "", string _data = "")
		{
			this.m_type = _type;
			this.m_additionalText = _additionalText;
			this.m_data = _data;
		}

		public TabletNotificationType NotificationType
		{
			get
			{
				return this.m_type;
			}
		}

		public string AdditionalText
		{
			get
			{
				return this.m_additionalText;
			}
		}

		public string Data
		{
			get
			{
				return this.m_data;
			}
		}

		[UnityEngine.SerializeField]
		private TabletNotificationType m_type;

		[UnityEngine.SerializeField]
		private string m_additionalText;

		[UnityEngine.SerializeField]
		private string m_data;
	}
}
