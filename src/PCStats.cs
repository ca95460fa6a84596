/*
 * Fills the PC-stats panel from one job's computer: its name, one line per installed part and a
 * localized spec line. It then makes a PCStatsState the current game state, so the panel shows as
 * a menu.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The panel listing a job's PC: its parts and its main figures.
public class PCStats : MonoBehaviour
{
    public Text m_title;
    public Text m_parts;
    public Text m_specs;

    public static void ShowPCState(Job _job, bool _hideTablet = false)
    {
        // FindObjectsOfTypeAll also finds the panel while it is inactive, which it stays until
        // PCStatsState.OnStateEnter turns it on.
        PCStats stats = Resources.FindObjectsOfTypeAll<PCStats>().FirstOrDefault();
        ComputerSave pc = _job != null ? _job.GetComputer() : null;
        // With no panel, no job or no computer, nothing is shown and the game state is left
        // unchanged.
        if (!stats || pc == null)
        {
            return;
        }
        stats.Show(pc);
        GameController.Get().SetCurrentState(new PCStatsState(stats.gameObject, _hideTablet));
    }

    private void Show(ComputerSave _pc)
    {
        m_title.text = _pc.GetUIName();
        StringBuilder parts = new StringBuilder();
        foreach (PartInstance part in _pc.GetAllParts().Where(p => p != null))
        {
            parts.AppendLine(part.GetPart().m_uiTypeName.InBold() + ": " + part.GetPart().m_uiName);
        }
        m_parts.text = parts.ToString();
        m_specs.text = string.Format("PCStats/SPECS".Localized(), _pc.GetRAM().ToGB(), _pc.GetStorage().ToGB(), _pc.Get3dMarkScore());
    }
}
