/*
 * Lists every valid, redefinable control as a KeyBinding row followed by a reset button, and uses
 * Rewired's InputMapper to capture a new binding when a row asks. Redefine picks which existing
 * element map to replace and starts the mapper, whose events arrive at OnInputMapped, OnConflict
 * and OnStopped; these hide the prompt and refresh the rows. If an axis control gets a button on
 * its positive side, a second capture for the negative side follows at the end of that frame.
 * Changes are only written by OnApply; backing out with unsaved changes asks first, and Close
 * reloads the saved prefs. Connecting or disconnecting a controller rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System.Linq;
using System.Collections;
using PCBS;
using I2.Loc;

public class KeyBindingMenu : MonoBehaviour
{
    public ScrollRect m_bindings;
    public KeyBinding m_bindingPrefab;
    public GameObject m_redefinePrompt;
    public Text m_redefineText;
    public Button m_resetButton;

    /// <summary>
    /// The mapper does the capture; m_redefineControl is non-null only while a capture runs, and
    /// OnBack checks it.
    /// </summary>
    InputMapper m_inputMapper = new InputMapper();
    InputBase m_redefineControl = null;
    ControllerMap m_redefineMap = null;

    /// <summary>
    /// Set when changes are discarded on back, so the rows are refreshed from the reloaded prefs
    /// the next time the menu is enabled.
    /// </summary>
    bool m_needsToUpdateBindings = false;
    bool m_hasUnsavedMappings = false;

    public void Awake()
    {
        Populate();

        // A capture times out after five seconds, and mouse movement along X or Y is never taken
        // as a new binding.
        m_inputMapper.options.timeout = 5.0f;
        m_inputMapper.options.ignoreMouseXAxis = true;
        m_inputMapper.options.ignoreMouseYAxis = true;
        m_inputMapper.InputMappedEvent += OnInputMapped;
        m_inputMapper.StoppedEvent += OnStopped;
        m_inputMapper.ConflictFoundEvent += OnConflict;

        ReInput.ControllerConnectedEvent += OnControllerConnected;
        // Connect and disconnect share one handler; both rebuild the whole list.
        ReInput.ControllerDisconnectedEvent += OnControllerConnected;
    }

    void OnEnable()
    {
        if(m_needsToUpdateBindings)
        {
            UpdateBindings();
            m_needsToUpdateBindings = false;
        }

        // Cleared again in OnDisable, so the flag holds only while this menu is enabled.
        PCBSInput.m_suppressClearInputState = true;
    }

    void OnDisable()
    {
        PCBSInput.m_suppressClearInputState = false;
    }

    void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerConnected;
    }

    private void Populate()
    {
        foreach (Transform child in m_bindings.content)
        {
            Destroy(child.gameObject);
        }

        foreach(InputBase control in PCBSInput.m_inputs)
        {
            if(control.IsValid() && control.IsRedefinable())
            {
                m_bindingPrefab.Instantiate(control, m_bindings.content);
            }
        }

        // The reset button is added as the last child, after every binding row.
        Button resetButton = Instantiate(m_resetButton, m_bindings.content);
        resetButton.onClick.AddListener(OnReset);
        m_bindings.content.GetComponent<NavigateChildren>().UpdateNavigation();
    }

    private void UpdateBindings()
    {
        foreach (Transform child in m_bindings.content)
        {
            // Children without a KeyBinding, such as the reset button, are skipped.
            KeyBinding keyBinding = child.GetComponent<KeyBinding>();

            if(keyBinding)
            {
                keyBinding.UpdateBinding();
            }
        }

        PCBSInput.TriggerControlRedefineEvent();
    }

    public void Redefine(InputBase control, ControllerMap controllerMap, bool doNegative = false)
    {
        m_redefineControl = control;
        m_redefineMap = controllerMap;
        m_redefinePrompt.SetActive(true);

        // First throws if no Rewired action has the control's id.
        InputAction action = Rewired.ReInput.mapping.Actions.First(x => { return x.id == control.GetActionId(); });

        if (action.type == InputActionType.Axis)
        {
            if (doNegative)
            {
                m_redefineText.text = string.Format(ScriptLocalization.Input.PressNew, ("Input/" + action.negativeDescriptiveName).Localized());
            }
            else
            {
                m_redefineText.text = string.Format(ScriptLocalization.Input.PressNew, ("Input/" + action.positiveDescriptiveName).Localized());
            }
        }
        else
        {
            m_redefineText.text = string.Format(ScriptLocalization.Input.PressNew, control.m_uiName);
        }

        // Finds the existing binding to overwrite; for axes only one feeding the requested pole
        // counts. If nothing matches, the id stays 0.
        int actionElementMapId = 0;

        foreach (ActionElementMap actionElementMap in controllerMap.ElementMapsWithAction(action.id))
        {
            if (action.type == InputActionType.Axis)
            {
                if ((doNegative && actionElementMap.axisContribution != Pole.Negative) ||
                    (!doNegative && actionElementMap.axisContribution != Pole.Positive))
                {
                    continue;
                }
            }

            actionElementMapId = actionElementMap.id;
            break;
        }

        // The range is Positive for non-axis actions, Full for the first pass on an axis and
        // Negative for its second pass; for example, an axis first asks for Full, and if a button
        // is pressed it asks again for Negative.
        m_inputMapper.Start(new InputMapper.Context()
        {
            actionId = m_redefineControl.GetActionId(),
            controllerMap = m_redefineMap,
            actionRange = ((action.type != InputActionType.Axis) ? AxisRange.Positive : ((!doNegative) ? AxisRange.Full : AxisRange.Negative)),
            actionElementMapToReplace = m_redefineMap.GetElementMap(actionElementMapId)
        });
    }

    void OnInputMapped(InputMapper.InputMappedEventData data)
    {
        // A button on an axis's positive side covers only half the axis, so a capture for the
        // negative side is chained; an analog axis or a non-axis control ends the capture here.
        if (m_redefineControl is InputAxis &&
            data.actionElementMap.axisContribution == Pole.Positive &&
            data.actionElementMap.elementType == ControllerElementType.Button)
        {
            // Waits for the end of the frame, so the next capture starts outside this mapper
            // event.
            StartCoroutine(RedefineNegative(m_redefineControl, m_redefineMap));
        }
        else
        {
            // OnStopped ignores its argument, so null is passed.
            OnStopped(null);
            CommonUI.ShowBackIcon();
        }

        m_hasUnsavedMappings = true;
    }

    private void ConsumeCurrent()
    {
        foreach (InputBase control in PCBSInput.m_inputs)
        {
            control.ConsumeFrameInput();
        }
    }

    IEnumerator RedefineNegative(InputBase control, ControllerMap controllerMap)
    {
        yield return new WaitForEndOfFrame();

        Redefine(control, controllerMap, true);
    }

    void OnStopped(InputMapper.StoppedEventData data)
    {
        m_redefineControl = null;
        m_redefinePrompt.SetActive(false);
        UpdateBindings();

        // Each control's current frame input is consumed so the press just captured is not also
        // read as a menu action.
        ConsumeCurrent();
        ConsumeCurrent();
        ConsumeCurrent();
    }

    void OnConflict(InputMapper.ConflictFoundEventData data)
    {
        ConsumeCurrent();

        // Only the first reported conflict is shown.
        string name = ("Input/" + data.conflicts[0].action.name).Localized();

        // The literal "{0}" keeps the body's first placeholder for MessageBox, which also receives
        // the conflicting element map; confirming replaces that binding, cancelling keeps it.
        MessageBox.Show(ScriptLocalization.Input.Rebind_Title, string.Format(ScriptLocalization.Input.Rebind_Body, "{0}", name), () =>
        {
            data.responseCallback(InputMapper.ConflictResponse.Replace);
        }, true, () =>
        {
            data.responseCallback(InputMapper.ConflictResponse.Cancel);
        }, data.conflicts[0].elementMap);
    }

    /// <summary>
    /// Resets prefs without touching m_hasUnsavedMappings.
    /// </summary>
    public void OnReset()
    {
        PCBSInput.ResetPrefs();
        UpdateBindings();
    }

    public void OnApply()
    {
        PCBSInput.WritePrefs();
        m_hasUnsavedMappings = false;
        PCBSInput.TriggerControlRedefineEvent();
    }

    void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        Populate();
    }

    public void OnBack()
    {
        if(m_redefineControl != null)
        {
            // While the exit control is held, back is ignored during a capture; otherwise the
            // capture is stopped and the prompt hidden.
            if(!PCBSInput.m_exit.IsDown())
            {
                m_inputMapper.Stop();
                m_redefinePrompt.SetActive(false);
                m_redefineControl = null;
            }
        }
        else
        {
            // Unsaved mappings need confirmation; the menu closes only on confirm.
            if (m_hasUnsavedMappings)
            {
                MessageBox.Show(ScriptLocalization.Menu.DiscardChangesTitle, ScriptLocalization.Menu.DiscardChangesBody, () =>
                {
                    m_needsToUpdateBindings = true;
                    Close();
                });
            }
            else
            {
                Close();
            }
        }
    }

    private void Close()
    {
        // Reloading prefs drops any mappings not written by OnApply.
        PCBSInput.ReadPrefs();
        GameController.Get().GoToPreviousState();
        m_hasUnsavedMappings = false;
    }
}
