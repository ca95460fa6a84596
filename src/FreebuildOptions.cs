/*
 * Rebuilds a scrollable list of tool upgrade toggles each time the panel is enabled, picking one
 * of two listings by game mode. In career mode or the ElraTor DLC, only tool upgrades that the
 * career status has ever held are listed, and a message shows while there are none. Otherwise
 * every tool upgrade is listed, followed by a reset button that asks for confirmation and then
 * replaces the scene's persistency objects with a fresh one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FreebuildOptions : MonoBehaviour
{
    public ToggleToolUpgrade m_toolPrefab;
    public Text m_title;
    public Button m_resetPrefab;
    public ScrollRect m_list;
    public GameObject m_noToolsMessage;

    private void OnEnable()
    {
        // Old rows are removed first so that repeated enables don't stack duplicate rows. Destroy
        // is deferred to the end of the frame, so the old children still exist while the new rows
        // are added.
        foreach (Transform child in m_list.content)
        {
            Destroy(child.gameObject);
        }
		
		// special set up for Career
		if (GameController.Get().m_gameMode == GameMode.CAREER || GameController.IsElraTorDLC())
		{
			// The message is shown first and hidden by the first owned tool in the loop, so it
			// stays visible only when the query yields nothing.
			m_noToolsMessage.SetActive(true);
			var ownTools = PartsDatabase.GetAllParts().Where(x => x.m_type == PartDesc.Type.TOOL_UPGRADE && CareerStatus.Get().EverHad(x.m_id));
			foreach (var part in ownTools)
			{
				Instantiate(m_toolPrefab, m_list.content).Init(part);
				m_noToolsMessage.SetActive(false);
			}
		}
		else
		{
			m_noToolsMessage.SetActive(false);
			var ownTools = PartsDatabase.GetAllParts().Where(x => x.m_type == PartDesc.Type.TOOL_UPGRADE);
			foreach (var part in ownTools)
			{
				Instantiate(m_toolPrefab, m_list.content).Init(part);
			}

			// The reset button is created after all toggles so it sits at the end of the list;
			// career and ElraTor modes never get one.
			var reset = Instantiate(m_resetPrefab, m_list.content);
			reset.onClick.AddListener(OnReset);
		}
    }

	private void OnReset()
	{
		MessageBox.Show(
			I2.Loc.ScriptLocalization.OptionsMenu.ResetWorkshop,
			I2.Loc.ScriptLocalization.OptionsMenu.ResetWorkshopWarning,
			()=>
			{
			// Input is switched off before the persistency swap, and nothing in this callback
			// switches it back on.
			PCBSInput.m_isInputEnabled = false;

			// remove existing persistency
			LevelLoadPersistency[] allPersistency = Object.FindObjectsOfType<LevelLoadPersistency>();
			foreach (var persistency in allPersistency)
			{
				// DestroyImmediate removes the old components at once, so they are gone before the
				// new one is created below.
				DestroyImmediate(persistency);
			}

			//new item with new freebuild persistency
			var persistencyObj = new GameObject();
			// DontDestroyOnLoad keeps the new persistency object alive across scene loads.
			DontDestroyOnLoad(persistencyObj);
			LevelLoadPersistency newPersistency = persistencyObj.AddComponent<LevelLoadPersistency>();
			newPersistency.ResetFreebuild(); 
		});
	}
}
