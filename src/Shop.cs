/*
 * Builds the delivery rows once in Start, and rebuilds the sale list on each enable from parts
 * with a positive price that the career allows in the shop. A click appends the part id to the
 * basket, so a part can appear there several times. The basket text lists names, then the total.
 * Checkout charges that total, then either schedules each part for a later day or hands it over at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using ElraTor;
using UnityEngine;
using UnityEngine.UI;

// The OS shop app: parts on sale (one button each, named by the part id) go into the basket; the
// checkout pays for them and the chosen delivery, and they arrive after its working days.
public class Shop : MonoBehaviour
{
    public Button m_itemPrefab;
    public Transform m_items;
    public DeliveryOptionRow m_deliveryRowPrefab;
    public Transform m_deliveryRows;
    public Text m_basketText;
    private List<string> m_basket = new List<string>();
    private List<DeliveryOptionRow> m_rows = new List<DeliveryOptionRow>();
    private DeliveryOption m_delivery;

    public static bool FreeDeliveryCheatEnabled()
    {
        return GameController.IsITSupportDLC() && ITSupportStoryDLC.Instance.Progression.EasyModeData.FreePostage;
    }

    void Start()
    {
        foreach (DeliveryOption option in new[] { CareerConstants.s_delivery1, CareerConstants.s_delivery2, CareerConstants.s_delivery3 })
        {
            DeliveryOptionRow row = Instantiate(m_deliveryRowPrefab, m_deliveryRows);
            row.name = option.m_name;
            row.Init(option);
            m_rows.Add(row);
        }
        // Start picks the first option, so a delivery is chosen before the basket can be filled.
        OnSelectDelivery(CareerConstants.s_delivery1);
    }

    void OnEnable()
    {
        foreach (Transform child in m_items)
        {
            Destroy(child.gameObject);
        }
        foreach (PartDesc part in PartsDatabase.GetAllParts().Where(x => x.m_price > 0 && CareerStatus.Get().IsAvailableInShop(x)))
        {
            Button button = Instantiate(m_itemPrefab, m_items);
            button.name = part.m_id;
            button.GetComponentInChildren<Text>().text = part.m_uiName + " " + part.m_price.ToCash();
            button.onClick.AddListener(() =>
            {
                m_basket.Add(part.m_id);
                ShowBasket();
            });
        }
        ShowBasket();
    }

    public void OnSelectDelivery(DeliveryOption option)
    {
        m_delivery = option;
        foreach (DeliveryOptionRow row in m_rows)
        {
            row.SetSelected(row.GetOption() == option);
        }
        ShowBasket();
    }

    private int GetTotal()
    {
        // The delivery cost is skipped for an empty basket, which also lets the first OnEnable run
        // before Start has chosen a delivery. Parts at 100 and 250 with a delivery cost of 20
        // total 370, or 350 with free postage.
        return m_basket.Sum(x => PartsDatabase.GetDesc(x).m_price) + (m_basket.Count == 0 || FreeDeliveryCheatEnabled() ? 0 : m_delivery.m_cost);
    }

    private void ShowBasket()
    {
        m_basketText.text = string.Join("\n", m_basket.Select(x => PartsDatabase.GetDesc(x).m_uiName).Append(GetTotal().ToCash()));
    }

    // Buttons
    public void ClearBasket()
    {
        m_basket.Clear();
        ShowBasket();
    }

    public void Checkout()
    {
        // SpendCash is reached only with a non-empty basket. If it returns false, nothing is
        // delivered and the basket is kept.
        if (m_basket.Count == 0 || !CareerStatus.Get().SpendCash(GetTotal()))
        {
            return;
        }
        // The int overload of Random.Range excludes its maximum, hence the +1: a 1–3 day option
        // yields 1, 2 or 3. One draw covers the whole basket.
        int days = Random.Range(m_delivery.m_minWorkingDays, m_delivery.m_maxWorkingDays + 1);
        foreach (string id in m_basket)
        {
            // With zero days, a case is spawned in the workshop, or counted as a missed delivery
            // if that fails; any other part is added to deliveries.
            if (days > 0)
            {
                CareerStatus.Get().GetCalendar().ScheduleDelivery(days, id, PartsDatabase.GetDesc(id).m_price, true);
                continue;
            }
            PartInstance part = new PartInstance(id);
            part.SetNew();
            if (part.GetPart().m_type != PartDesc.Type.CASE)
            {
                CareerStatus.Get().AddDelivery(part);
            }
            else if (!WorkshopController.Get().SpawnCase(part))
            {
                CareerStatus.Get().AddMissedDelivery();
            }
        }
        SoundPlayer.Get().Play2DSound(SoundPlayer.Get().m_purchaseItemSound);
        Tutorial.OnCheckout(m_basket.Count);
        ClearBasket();
    }
}
