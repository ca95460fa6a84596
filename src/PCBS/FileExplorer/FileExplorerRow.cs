/*
 * Shows one InteractableRow as a button. Instantiate is called on the prefab: it clones the prefab
 * under the parent, binds the item and sets the label. A click forwards to the item's OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PCBS.FileExplorer
{
    public class FileExplorerRow : MonoBehaviour
    {
        [SerializeField]
        private Button m_button = null;

        [SerializeField]
        private Text m_rowName = null;

        private InteractableRow m_item;

        private void Awake()
        {
            m_button.onClick.AddListener(ClickOnItem);
        }

        public FileExplorerRow Instantiate(InteractableRow item, Transform parent)
        {
            FileExplorerRow row = GameObject.Instantiate<FileExplorerRow>(this, parent);
            row.m_item = item;
            row.m_rowName.text = item.GetName();
            return row;
        }

        public void ClickOnItem()
        {
            m_item.OnClick();
        }
    }
}
