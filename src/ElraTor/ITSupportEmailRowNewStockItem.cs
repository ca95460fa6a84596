/*
 * One item row in a new-stock email. Each initialiser looks the ID up in its shop's catalogue and
 * fills the icon, localised name and cash-formatted cost. When nothing matches, it logs an error
 * and leaves the row unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public class ITSupportEmailRowNewStockItem : MonoBehaviour
  {
    [SerializeField]
    private RawImage m_icon;
    [SerializeField]
    private Text m_itemName;
    [SerializeField]
    private Text m_itemCost;

    public void InitialiseMothership (string _itemID)
    {
      ITSupportMothershipItemDesc desc = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetItemFromID (_itemID, true);
      if (desc == null)
      {
        Debug.LogError ("ITSupportEmailRowNewStockItem:Unable to find an item to match: " + _itemID);
        return;
      }

      m_icon.texture = desc.Icon;
      m_itemName.text = desc.GetNameLocalised ();
      m_itemCost.text = desc.cost.ToCash ();
    }

    public void InitialiseBargainBasement (string _itemID)
    {
      // A linear search by exact id over the descriptions that survived validation.
      ITSupportBargainBasementItemDesc desc = SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetItemDescriptions ().Find(itemDesc=> itemDesc.id == _itemID);
      if (desc == null)
      {
        Debug.LogError ("ITSupportEmailRowNewStockItem:Unable to find an item to match: " + _itemID);
        return;
      }

      // Bargain-basement rows use a sprite chosen by bundle type, and the icon's width is set to
      // its height so it displays square.
      m_icon.texture = SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetShop ().GetSpriteForBundleType (desc.bundleType).texture;
      m_icon.rectTransform.sizeDelta = new Vector2(m_icon.rectTransform.sizeDelta.y, m_icon.rectTransform.sizeDelta.y);
      m_itemName.text = desc.GetNameLocalised();
      m_itemCost.text = desc.cost.ToCash();

    }
  }
}
