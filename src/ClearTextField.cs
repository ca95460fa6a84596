/*
 * Shows a clear button inside an InputField only while the field has text, and empties the field
 * when clicked. While the pointer is over the button, the field's onEndEdit is swapped for an
 * empty event, so the click doesn't fire end-of-edit handlers. Pointer exit or the clear puts the
 * saved event back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ClearTextField : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private InputField m_inputField;
	private Button m_button;
	private InputField.SubmitEvent m_restoreEvent;

	void Awake()
	{
		m_inputField = GetComponentInParent<InputField>();
		m_inputField.onValueChanged.AddListener(ShowOrHide);

		m_button = GetComponent<Button>();
		m_button.onClick.AddListener(ClearField);
		m_button.gameObject.SetActive(false);
	}

	void ShowOrHide(string text)
	{
		m_button.gameObject.SetActive(text != string.Empty);
	}

	void ClearField()
	{
		m_inputField.text = string.Empty;
		// Restores the saved onEndEdit, since the button hides itself once the text is empty and
		// may never get a pointer exit.
		if(m_restoreEvent != null)
			OnPointerExit(null);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		m_restoreEvent = m_inputField.onEndEdit;
		m_inputField.onEndEdit = new InputField.SubmitEvent();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		m_inputField.onEndEdit = m_restoreEvent;
		m_restoreEvent = null;
	}
}
