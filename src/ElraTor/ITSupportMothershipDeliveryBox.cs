/*
 * A collectible delivery box that hands over pending deliveries from the mothership or the bargain
 * basement, chosen by a serialized type. Its interaction opens a manifest view of the contents and
 * then collects them at once. Mothership items go through the mothership's CollectItem. Bargain
 * basement entries become part instances, broken where flagged, added to the career inventory. The
 * source's delivery list is then cleared, its shop stock saved and the box hidden; ShouldShow
 * brings it back while that source has deliveries waiting.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace ElraTor
{
	public class ITSupportMothershipDeliveryBox : ITSupportMothershipCollectible
	{
		public enum DeliveryBoxType
		{
			Mothership,
			BargainBasement
		}

		[SerializeField]
		private DeliveryBoxType m_deliveryBoxType;

		public override void Initialise()
		{
			// The object id is built from the type name before base.Initialise runs; for example,
			// Mothership gives "Mothership_ID".
			m_objectId = m_deliveryBoxType.ToString() + "_ID";
			base.Initialise();
		}

		public override void OnCollect()
		{
			switch (m_deliveryBoxType)
			{
			case DeliveryBoxType.Mothership:
			{
				ITSupportMothership mothership = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership;
				foreach (string deliveryBoxItem in mothership.DeliveryBoxItems)
				{
					mothership.CollectItem(deliveryBoxItem);
				}
				mothership.DeliveryBoxItems.Clear();
				mothership.GetShop().SaveStock();
				break;
			}
			case DeliveryBoxType.BargainBasement:
			{
				ITSupportBargainBasement bargainBasement = SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement;
				foreach (ITSupportBargainBasement.DeliveryBoxItem deliveryBoxItem in bargainBasement.DeliveryBoxItems)
				{
					PartInstance partInstance = new PartInstance(deliveryBoxItem.m_id);
					if (deliveryBoxItem.m_isBroken)
					{
						partInstance.SetBroken();
					}
					CareerStatus.Get().AddItemToInventory(partInstance);
				}
				bargainBasement.DeliveryBoxItems.Clear();
				bargainBasement.GetShop().SaveStock();
				break;
			}
			}
			Show(false);
		}

		public override List<WorldInteraction> GetInteractions()
		{
			List<WorldInteraction> list = new List<WorldInteraction>();
			list.Add(new WorldInteraction(ScriptLocalization.InWorldActions.COLLECT_MOTHERSHIP_DELIVERY, WorldInteraction.Control.DEFAULT, delegate
			{
				switch (m_deliveryBoxType)
				{
				case DeliveryBoxType.Mothership:
					GameController.Get().SetCurrentState(new ITSupportMothershipManifestState());
					break;
				case DeliveryBoxType.BargainBasement:
				{
					// The preview builds its own part instances from the delivery list, because
					// OnCollect, called right after this switch, clears that list.
					Manifest manifest = WorkshopUI.m_manifest;
					List<PartInstance> previewParts = new List<PartInstance>();
					foreach (ITSupportBargainBasement.DeliveryBoxItem deliveryBoxItem in SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.DeliveryBoxItems)
					{
						PartInstance partInstance = new PartInstance(deliveryBoxItem.m_id);
						if (deliveryBoxItem.m_isBroken)
						{
							partInstance.SetBroken();
						}
						previewParts.Add(partInstance);
					}
					manifest.Init(previewParts, true);
					GameController.Get().SetCurrentState(new UIState(manifest.gameObject, null));
					break;
				}
				}
				// Collection happens as soon as the preview state is set, so the manifest shows
				// items that have already been moved to their destinations.
				OnCollect();
			}));
			return list;
		}

		protected override bool ShouldShow()
		{
			switch (m_deliveryBoxType)
			{
			case DeliveryBoxType.Mothership:
				return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.DeliveriesWaiting();
			case DeliveryBoxType.BargainBasement:
				return SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.DeliveriesWaiting();
			default:
				return false;
			}
		}
	}
}
