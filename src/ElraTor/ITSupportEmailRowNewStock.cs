/*
 * Lists the items announced in a new-stock shop email. A hidden template row is cloned once per
 * item under the spawn root, and each clone is filled from the mothership or bargain-basement
 * catalogue according to the email's shop type. Clones are built once and kept, so later updates
 * only run the base refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public class ITSupportEmailRowNewStock : EmailRowBase
  {
    [SerializeField]
    private RectTransform m_contentTransform;
    [SerializeField]
    private Text m_body;
    [SerializeField]
    private ITSupportEmailRowNewStockItem m_newStockItem;
    [SerializeField]
    private Transform m_itemSpawnRoot;
    private List<ITSupportEmailRowNewStockItem> m_spawnedStockItems = new List<ITSupportEmailRowNewStockItem>();

    [SerializeField]
    private float m_emailHeaderOffset = 200f;

    public override float GetJobInfoStartHeight()
    {
      // Content height plus the header offset; e.g. 300 plus the default 200 gives 500.
      return m_contentTransform.sizeDelta.y + m_emailHeaderOffset;
    }

    protected override void UpdateJobInfo()
    {
      base.UpdateJobInfo();

      // A non-empty clone list means the rows already exist, and returning here keeps repeated
      // updates from adding duplicates.
      if(m_spawnedStockItems.Count > 0)
      {
        return; // If it has already been initialised, don't do it again
      }

      m_newStockItem.gameObject.SetActive (false);


      ITSupportShopEmailMessage email = m_email as ITSupportShopEmailMessage;

      m_body.text = m_email.GetBody ();

      foreach(ITSupportEmailRowNewStockItem stockItem in m_spawnedStockItems)
      {
        Destroy (stockItem.gameObject);
      }

      m_spawnedStockItems.Clear();

      foreach(var item in email.GetItems ())
      {
        GameObject newGO = GameObject.Instantiate (m_newStockItem.gameObject, m_itemSpawnRoot);
        newGO.SetActive (true);

        ITSupportEmailRowNewStockItem instanceStockItem = newGO.GetComponent<ITSupportEmailRowNewStockItem> ();
        // Shop types other than these two leave the clone unfilled, though it is still shown and
        // tracked.
        if(email.GetShopType() == ITSupportShopEmailMessage.ShopType.MOTHERSHIP)
          {
            instanceStockItem.InitialiseMothership (item);
          }
        else if (email.GetShopType() == ITSupportShopEmailMessage.ShopType.UNCLE_TIM)
          {
            instanceStockItem.InitialiseBargainBasement (item);
          }
        m_spawnedStockItems.Add (instanceStockItem);
      }

      // The layout is rebuilt after all clones are added so the row's size reflects them.
      UIHelper.UpdateLayout (transform);
    }

  }
}
