/*
 * Holds one peripheral of type m_type as a child object of the slot. Init fills an empty slot with
 * the default part. SwapPerif replaces the current child, trading it with the career inventory
 * when the new part came from there, and tells the parent WorkStation. LoadPeripheral restores a
 * saved part and its LED config, and GetInteractions offers the swap action only when the game
 * allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCBS;
using UnityEngine;

// The place of one peripheral type on a workstation: swapping it through the inventory, and saving and loading it.
public class PeripheralSlot : MonoInteractable
{
    public PartDesc.Type m_type = PartDesc.Type.Keyboards;
    public string m_defaultPeripheralId;

    public PartDesc.Type Type
    {
        get { return m_type; }
    }

    public PartDesc.ShopCategory ShopCategory
    {
        // Found by name, so Keyboards gives ShopCategory.Keyboards; a Type with no like-named
        // category makes Enum.Parse throw.
        get { return (PartDesc.ShopCategory)Enum.Parse(typeof(PartDesc.ShopCategory), m_type.ToString()); }
    }

    public void Init()
    {
        // Only an empty slot gets the default.
        if (!GetPeripheral() && !string.IsNullOrEmpty(m_defaultPeripheralId))
        {
            SwapPerif(new PartInstance(m_defaultPeripheralId));
        }
    }

    public Peripheral GetPeripheral()
    {
        return GetComponentInChildren<Peripheral>();
    }

    public bool IsCompatible(PartInstance part)
    {
        return part != null && part.GetPart().m_type == m_type;
    }

    // A part taken from the inventory goes in and the one it replaces goes back to the inventory.
    public virtual void SwapPerif(PartInstance part)
    {
        CareerStatus career = CareerStatus.Get();
        // Only a part held in the inventory is traded; otherwise the old peripheral is destroyed
        // and returned nowhere.
        bool fromInventory = career && career.GetPeripheralInventory().Contains(part);
        Peripheral old = GetPeripheral();
        if (old)
        {
            if (fromInventory)
            {
                career.AddItemToInventory(old.GetPartInstance());
            }
            // Immediate, since a deferred Destroy would leave the old child for
            // GetComponentInChildren to find during this frame.
            DestroyImmediate(old.gameObject);
        }
        if (fromInventory)
        {
            career.RemoveItemFromInventory(part);
        }
        GameObject peripheralObject = PartsDatabase.InstantiatePart(part, transform);
        if (peripheralObject)
        {
            peripheralObject.transform.localPosition = Vector3.zero;
            peripheralObject.transform.localRotation = Quaternion.identity;
            Peripheral peripheral = peripheralObject.GetComponent<Peripheral>();
            if (!peripheral)
            {
                peripheral = peripheralObject.AddComponent<Peripheral>();
            }
            peripheral.m_partId = part.GetPartId();
        }
        WorkStation station = GetComponentInParent<WorkStation>();
        if (station)
        {
            station.OnConfigChange();
        }
    }

    public void LoadPeripheral(PerifSaveData data)
    {
        // A fresh instance is never in the inventory, so loading changes no inventory.
        SwapPerif(new PartInstance(data.m_perifPath));
        Peripheral peripheral = GetPeripheral();
        // Applied only when a peripheral spawned; a null saved config leaves the prefab's own.
        if (peripheral && data.m_LEDConfig != null)
        {
            peripheral.m_LEDConfig = data.m_LEDConfig;
        }
    }

    public override List<WorldInteraction> GetInteractions()
    {
        List<WorldInteraction> interactions = new List<WorldInteraction>();
        bool canSwap = WorkshopManager.IsSwapActive && (m_type != PartDesc.Type.Monitors || WorkshopManager.IsMonitorSwapActive) && CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.PeripheralShop);
        if (canSwap && WorkshopController.Get().AreHandsFree())
        {
            interactions.Add(new WorldInteraction("InWorldActions/SWAP_PERIPHERAL".Localized(), WorldInteraction.Control.DEFAULT, () =>
            {
                SetSelected(false);
                GameController.Get().SetCurrentState(new SwapPeripheralState(this));
            }));
        }
        return interactions;
    }
}
