/*
 * Pressing Tab while this field has focus activates the Target field, so fields can chain in
 * order.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabHandler : MonoBehaviour 
{
	[SerializeField]
	private InputField Target;

	private InputField ThisField;

	private void Awake()
	{
		ThisField = GetComponent<InputField>();
	}

	void Update () 
	{
		if (ThisField.isFocused && Input.GetKeyDown(KeyCode.Tab))
		{
			Target.ActivateInputField();
		}
	}
}
