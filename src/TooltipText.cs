using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Sets this element's localized tooltip, owned by this component, when the pointer enters, and
/// clears it when the pointer leaves. It shows if either the GUI mode or the input mode is keyboard
/// and mouse.
/// </summary>
public class TooltipText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public I2.Loc.LocalizedString m_tooltip;

	public void			OnPointerEnter(PointerEventData eventData)
	{
		// only show tooltips when not in controller mode
		if (PCBSInput.m_guiMode == PCBSInput.GuiControllerMode.KM || PCBSInput.m_inputMode == PCBSInput.Mode.KM)
			ToolTips.Set(m_tooltip, this);
	}
	public void			OnPointerExit(PointerEventData eventData)
	{
		ToolTips.Clear(this);
	}
}
