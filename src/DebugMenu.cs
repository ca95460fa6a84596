/*
 * Debug overlay component whose OnGUI draws one toggle per panel and calls that panel's drawing
 * method while the toggle is on. The panel objects live as long as the component, so they keep
 * their state between frames.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class DebugMenu : MonoBehaviour
{
	public FreeMovement freeCamera;
	private readonly CareerDebug m_career = new CareerDebug();
	private readonly PartsDebug m_parts = new PartsDebug();
	private readonly ElraTor.DebugITSupportMenu m_itSupport = new ElraTor.DebugITSupportMenu();
	private bool m_showVars, m_showCareer, m_showParts, m_showITSupport;

	// The IMGUI debug panels, each opened by its toggle.
	private void OnGUI()
	{
		// The assignment stores the toggle state, and its result opens the panel on the same pass.
		if (m_showVars = GUILayout.Toggle(m_showVars, "Debug vars"))
			DebugVars.DoGUI();
		if (m_showCareer = GUILayout.Toggle(m_showCareer, "Career debug"))
			m_career.DoCareer();
		if (m_showParts = GUILayout.Toggle(m_showParts, "Parts debug"))
			m_parts.DoParts();
		// Outside IT support mode the toggle is not drawn, and its stored value is kept.
		if (GameController.IsITSupportDLC() && (m_showITSupport = GUILayout.Toggle(m_showITSupport, "IT support debug")))
			m_itSupport.DoGUI();
	}
}
