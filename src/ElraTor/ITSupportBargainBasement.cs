/*
 * Loads the bargain-basement item table, drops rows that fail validation, and then sets up the
 * delivery box and the shop. The delivery-box contents live in the story progression's save data,
 * reached through DeliveryBoxItems, rather than on this component. Initialise must run before
 * GiveInitialItems or any description lookup, since m_itemDescs is only built there.
 * LoadProgression later re-reads the box and stock without rebuilding that list. Deliveries take
 * one of two paths: prebuilt computer IDs are spawned into the workshop, and anything else is
 * queued in the box.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace ElraTor
{

  public class ITSupportBargainBasement : MonoBehaviour
  {
    /// <summary>
    /// A serializable entry of the delivery list held in progression data; m_isBroken marks an item
    /// that was given a flaw.
    /// </summary>
    [System.Serializable]
    public class DeliveryBoxItem
    {
      public string m_id;
      public bool m_isBroken;
      public DeliveryBoxItem (string _id, bool _isBroken)
      {
        m_id = _id;
        m_isBroken = _isBroken;
      }
    }

    [SerializeField]
    private TextAsset m_bargainBasementItemsData;
    [SerializeField] private TabletShopBargainBasement m_bargainBasementShop;
    [SerializeField] private ITSupportMothershipDeliveryBox m_deliveryBox;

    private List<ITSupportBargainBasementItemDesc> m_itemDescs;

    /// <summary>
    /// Both the getter and the setter go straight to the progression's bargain-basement data each
    /// time, so the list follows whichever progression is loaded.
    /// </summary>
    public List<DeliveryBoxItem> DeliveryBoxItems
    {
      get
      {
        return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetBargainBasementData().m_deliveryBoxItems;
      }
      private set
      {
        SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetBargainBasementData().m_deliveryBoxItems = value;
      }
    }


    /// <summary>
    /// Initialise the Bargain Basement Data: Load Items and Descs, Load Stock
    /// </summary>
    public void Initialise ()
    {
      m_itemDescs = HTMLTableReader.GetContents<ITSupportBargainBasementItemDesc>(m_bargainBasementItemsData).Values.ToList();
      // Walks backwards so that removing an invalid entry does not shift the items still to be
      // visited. For example, with 5 descriptions, removing index 3 leaves indexes 0 to 2
      // untouched.
      for (int i = m_itemDescs.Count - 1; i >= 0; --i)
      {
        m_itemDescs[i].Initialise ();

        if (!m_itemDescs[i].Validate ())
        {
          Debug.LogErrorFormat ("BargainBasement: Removed invalid item description {0}", m_itemDescs[i].id);
          m_itemDescs.Remove (m_itemDescs[i]);
        }
      }


      if (m_deliveryBox)
      {
        m_deliveryBox.Initialise();
      }

      m_bargainBasementShop.Initialise(); // Inits shop & load stock

      // This debug option adds every description that survived validation to the shop stock with
      // New availability.
      if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.StartWithFullShops)
      {
        TabletShopBargainBasement shop = GetShop();
        foreach (ITSupportBargainBasementItemDesc desc in m_itemDescs)
        {
          shop.AddToStock(desc.id, TabletShopStockAvailability.New, 1, -1);
        }

      }
    }


    public List<ITSupportBargainBasementItemDesc> GetItemDescriptions()
    {
      return m_itemDescs;
    }

    public TabletShopBargainBasement GetShop()
    {
      return m_bargainBasementShop;
    }

    /// <summary>
    /// Refreshes from saved progression by re-initialising the delivery box and reloading shop
    /// stock, but keeps m_itemDescs as Initialise built it.
    /// </summary>
    public void LoadProgression ()
    {
      if (m_deliveryBox)
      {
        m_deliveryBox.Initialise();
      }
      m_bargainBasementShop.LoadStock ();
    }

    /// <summary>
    /// Collects the IDs of descriptions flagged AvailableAtStart and hands them to the shop in one
    /// call. It needs m_itemDescs built by Initialise first, or the foreach throws on null.
    /// </summary>
    public void GiveInitialItems ()
    {
      List<string> initialShopItems = new List<string>();

      foreach (var item in m_itemDescs)
      {
        if (item.AvailableAtStart)
        {
          initialShopItems.Add(item.id);
        }
      }

      GetShop().GiveInitialItems(initialShopItems);
    }

    /// <summary>
    /// An item ID that resolves to a prebuilt computer spec becomes a real computer; the broken
    /// flag is not used on that path.
    /// </summary>
    public void AddToDeliveryBox (string _itemID, bool _isBroken)
    {
      ComputerSpec itemSpec = CareerDesc.GetPreBuild(_itemID, false);
      if (itemSpec != null)
      {
        ComputerSave computer = itemSpec.GenerateComputer();
        // If the workshop cannot spawn the PC, it is moved to storage and a notification email
        // dated today is added.
        if (!WorkshopController.Get().SpawnPC(computer, null, true))
        {
          Debug.LogWarning("ITSupportBargainBasement:Unable to spawn a Prebuild for delivery, Will place in storage instead.");
          WorkshopController.Get().slsys.AddComputerToStorage(computer);

          ITSupportEmailMessageExplicitIDs deliverNotification = new ITSupportEmailMessageExplicitIDs(
            "Email/EMAIL_MOVED_UNCLE_TIM_CASE_BODY",
            "Email/EMAIL_MOVED_UNCLE_TIM_CASE_SUBJECT",
            "Email/EMAIL_MOVED_UNCLE_TIM_CASE_FROM",
            null,
            CareerStatus.Get().GetToday(),
            null,
            null);

          CareerStatus.Get().AddEmailMessage(deliverNotification);
        }
      }
      else
      {
        // Non-prebuild items are appended to the persisted delivery list, and the box is shown if
        // one is assigned.
        DeliveryBoxItems.Add(new DeliveryBoxItem(_itemID, _isBroken));
        if (m_deliveryBox)
        {
          m_deliveryBox.Show(true);
        }
      }
    }

    /// <summary>
    /// Only the Broken flaw type lets items be flawed. Late and Incorrect deliver unflawed here,
    /// and unknown types log a warning and behave the same way.
    /// </summary>
    public void AddToDeliveryBox(string[] _itemIDs, BargainBasementFlawType _flawType, int _flawPercentage)
    {
      bool isBroken = false;

      switch (_flawType)
      {
        case BargainBasementFlawType.Flawless:
          break;
        case BargainBasementFlawType.Broken:
          isBroken = true;
          break;
        case BargainBasementFlawType.Late:
        case BargainBasementFlawType.Incorrect:
          break;
        default:
          Debug.LogWarning("ITSupportBargainBasement:Unimplemented flaw type: " + _flawType);
          break;
      }

      // Each item calls HasFlaw separately, so items in one bundle can differ in whether they
      // arrive broken.
      foreach (string itemID in _itemIDs)
      {
        bool hasFlaw = false;
        if (isBroken)
        {
          hasFlaw = TabletShopBase.HasFlaw(_flawPercentage);
        }

        AddToDeliveryBox(itemID, hasFlaw);
      }
    }

    public void AddCommaSeparatedIDsToDeliveryBox(string _commaSeparatedList, BargainBasementFlawType _flawType, int _flawPercentage)
    {
      // Split does not trim, so "a, b" yields "a" and " b". Empty segments from doubled or
      // trailing commas are passed on as IDs too.
      string[] itemIDs = _commaSeparatedList.Split(',');

      AddToDeliveryBox(itemIDs, _flawType, _flawPercentage);
    }


    public bool DeliveriesWaiting ()
    {
      // True while at least one delivery item is queued in the progression data.
      return DeliveryBoxItems.Count > 0;
    }
  }
}
