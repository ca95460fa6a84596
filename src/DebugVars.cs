/*
 * Holds global debug flags that other code reads, while DoGUI draws toggles and screenshot size
 * fields that write straight back into them.
 */
using UnityEngine;

public static class DebugVars
{
	public static bool s_fastWork;
	public static bool s_instant3DMark;
	public static bool s_instantOCCT;
	public static bool s_installAllApps;
	public static bool s_generateAllIcons;
	public static bool s_showSelectedItem;
	public static bool s_slowDown;
	public static bool s_showDiagnoseObjectives;
	public static bool s_showHiddenObjectives;
	public static bool s_allowAcceptAny;

	/// <summary>
	/// Screenshot dimensions are kept as typed text and are not parsed here.
	/// </summary>
	public static string s_screenShotWidth = "1920";
	public static GUIStyle m_WidthGUIStyle = GUIStyle.none;
	public static string s_screenShotHeight = "1080";
	public static GUIStyle m_HeightGUIStyle = GUIStyle.none;

	public static void DoGUI()
	{
		// On the first DoGUI call, styles are looked up by name from the current GUI skin, because
		// the string-to-GUIStyle conversion needs a GUI pass; later calls reuse the cached styles.
		if (m_WidthGUIStyle == GUIStyle.none)
			m_WidthGUIStyle = "ScreenShotWidth";
		if (m_HeightGUIStyle == GUIStyle.none)
			m_HeightGUIStyle = "ScreenShotHeight";

		s_fastWork = GUILayout.Toggle(s_fastWork, "Fast work");
		s_instant3DMark = GUILayout.Toggle(s_instant3DMark, "Instant 3DMark");
		s_instantOCCT = GUILayout.Toggle(s_instantOCCT, "Instant OCCT");
		s_installAllApps = GUILayout.Toggle(s_installAllApps, "Install all apps");
		s_generateAllIcons = GUILayout.Toggle(s_generateAllIcons, "Auto generate all icons");
		s_showSelectedItem = GUILayout.Toggle(s_showSelectedItem, "Show selected item when working on PC");
		// Only an on/off flag is stored here; no amount is set.
		s_slowDown = GUILayout.Toggle(s_slowDown, "Artificial slow down (ms per frame)");
		using (new GUILayout.HorizontalScope())
		{
			GUILayout.Label("Press 'K' for screenshot - dimensions:");
			s_screenShotWidth = GUILayout.TextField(s_screenShotWidth, m_WidthGUIStyle);
			GUILayout.Label("x");
			s_screenShotHeight = GUILayout.TextField(s_screenShotHeight, m_HeightGUIStyle);
		}
	}
}
