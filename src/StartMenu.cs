/*
 * Start menu panel. AddItem sets each entry after the first to the previous child's offsetMax y;
 * shutdown and restart go to the parent virtual computer, and shutdown also turns off the
 * workstation motherboard when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenu : MonoBehaviour
{
    public StartMenuItem m_itemPrefab;

    public void AddItem(OSProgramDesc desc)
    {
        var item = Instantiate(m_itemPrefab);
        item.SetProg(desc);
        item.transform.SetParent(transform, false);
        if(transform.childCount > 1)
        {
            item.transform.localPosition = new Vector2(item.transform.localPosition.x, (transform.GetChild(transform.childCount-2) as RectTransform).offsetMax.y);
        }
    }

    public void OnShutdown()
    {
        var os = GetComponentInParent<OS>();
        GetComponentInParent<VirtualComputer>().Shutdown(true);

        var mb = os.GetMotherboard();
        if (mb != null)
        {
            mb.TurnOff();
        }
    }

    public void OnRestart()
    {
        GetComponentInParent<VirtualComputer>().Restart();
    }
}
