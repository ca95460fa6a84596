using UnityEngine;

namespace ElraTor
{
    public static class DebugEsportsTuner
    {
        // A separator line in the debug IMGUI windows; one text rule per unit of thickness.
        public static void GuiLine(int _height)
        {
            for (int i = 0; i < Mathf.Max(1, _height); i++)
            {
                GUILayout.Label(new string('-', 40));
            }
        }
    }
}
