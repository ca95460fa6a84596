/*
 * Runs the view of a workstation's monitor: entry switches to the workstation camera turned to
 * face the screen, focuses the virtual computer and shows the lighting categories for PC use. Each
 * tick handles leaving when the mouse is not connected, toggling power, opening the BIOS with
 * Delete, capping the cameras' aspect at 16:9, and, with the keyboard disconnected, pinning the
 * selected input field's text. Exit turns off the IT support display raycaster and clears cursor
 * gravity; destroy restores the camera's rotation and field of view.
 */
using System;
using System.Collections.Generic;
using ElraTor;
using UnityEngine;
using UnityEngine.UI;

public class LookingAtMonitorState : State
{
    GameObject m_camera;
    GraphicRaycaster m_displayRaycaster;
    WorkStation m_ws;
    InputField m_selectedField;
    string m_fieldInput;
    Case m_case;

	/// <summary>
	/// Horizontal field of view read at a 16:9 aspect (1.7777778) when the state is built, and
	/// reused as the reference every tick and on destroy.
	/// </summary>
	private float m_defaultFov;

	public LookingAtMonitorState(GameObject cam)
	{
		m_camera = cam;
		m_ws = m_camera.GetComponentInParent<WorkStation>();
		m_defaultFov = cam.GetComponent<Camera>().GetHorizontalFov(1.7777778f);
	}

    public override PCBS.GameState GetState()
    {
        return PCBS.GameState.LookingAtMonitorState;
    }

    public override bool HandleExit()
    {
        // In the esports DLC the first exit from this view starts the welcome conversation once;
        // setting the progression flag stops it from repeating. The base HandleExit then returns
        // false.
        if (GameController.IsEsportsDLC() && !SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.HasShownFirstPhoneConversation)
        {
            SceneOnlySingleton<EsportsStoryDLC>.Instance.Conversations.StartConversation("BETA_GRASH_WELCOME");
            SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.HasShownFirstPhoneConversation = true;
        }

        return base.HandleExit();
    }

    public override void Tick()
	{
		ctrl.ShowWaitingTutorial();
        // With a workstation mouse that is not connected, the action press simply leaves the
        // monitor view.
        if (m_ws && m_ws.m_mouse && !m_ws.m_mouse.IsConnected() && PCBSInput.m_action.IsDown())
        {
            GameController.Get().GoToPreviousState();
            return;
        }

        // Turn power on/off.
        if (m_case && PCBSInput.m_power.IsDown() && UnityExt.GameHasFocus())
        {
            // A running PC is turned off; a stopped one is turned on only if it has a motherboard.
            // The interaction prompt is refreshed either way.
            if (m_case.IsRunning())
            {
                m_case.GetMotherboard().TurnOff();
            }
            else if (m_case.GetMotherboard())
            {
                m_case.GetMotherboard().TurnOn();
            }
            UpdateInteractions();
        }

        // The setup key while the PC boots opens its firmware settings.
        if (m_ws && Input.GetKeyDown(KeyCode.Delete) && UnityExt.GameHasFocus())
        {
            VirtualComputer vpc = m_ws.GetComponentInChildren<VirtualComputer>();
            if (vpc)
            {
                vpc.EnterBios();
            }
        }

		// forcing 16:9
		foreach (var cam in m_camera.GetComponentsInChildren<Camera>())
		{
			// The screen aspect is capped at 16:9: a 2560x1080 screen (about 2.37) is passed as
			// 1.78, while a 4:3 screen passes 1.33 unchanged.
			cam.SetHorizontalFov(m_defaultFov, Mathf.Min((float)Screen.width / Screen.height, 1.7777778f));
		}
        // field input stuff
        if(m_ws && m_ws.m_keyboard && !m_ws.m_keyboard.IsConnected())
        {
            // Null-safe lookup of the input field on the currently selected UI object.
            var selectedField = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject ? UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() : null;
            if (selectedField)
            {
                // The field's text is recorded when it is first seen and written back every tick
                // after, so typing has no lasting effect while the keyboard is disconnected.
                if (m_selectedField != selectedField)
                {
                    m_selectedField = selectedField;
                    m_fieldInput = selectedField.text;
                }
                selectedField.text = m_fieldInput;
            }
        }
	}

    public override void OnStateEnter()
    {
        RealIllumination.ShowKeyCategories("Default", "UsingPC");
        var main = GameController.Get();
        main.SetCamera(m_camera.GetComponent<Camera>());
        // Turned 180 degrees about Y to face the screen; OnStateDestroy sets the angles back to
        // zero.
        m_camera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        
        if (GameController.IsITSupportDLC() && m_ws != null)
        {
            // In the IT support DLC the monitor display's raycaster is enabled so the screen UI
            // can receive clicks; OnStateExit disables it again.
            var monitornSlot = m_ws.GetPeripheralSlot(PartDesc.Type.Monitors) as MonitorPerifSlot;
            m_displayRaycaster = monitornSlot.m_monitorDisplay.GetComponent<GraphicRaycaster>();
            m_displayRaycaster.enabled = true;
        }

        var vpc = m_ws ? m_ws.GetComponentInChildren<VirtualComputer>() : null;
        if (vpc)
        {
            vpc.OnGainFocus();
            InputModule.s_cursorGravity.SetGravityRoot(vpc.GetComponentInParent<Canvas>());
        }

        if (m_ws)
        {
            m_case = m_ws.m_slot.GetCaseInSlot();
        }
        RealIllumination.ShowComputer(m_case ? m_case.GetComponentInChildren<ComputerSim>() : null);

        // The cursor stays hidden only when a workstation has a mouse that is not connected and
        // the AutoConnect upgrade is inactive.
        if (!m_ws || !m_ws.m_mouse || m_ws.m_mouse.IsConnected() || CareerStatus.Get().IsUpgradeActive("AutoConnect"))
        {
        	InputModule.SetCursorVisible(true);
        }
        Tutorial.OnEnterMonitor(m_camera);

        if (m_ws)
        {
            // The break makes the achievement fire at most once per entry, whether the monitor or
            // the mains source is the one left unconnected.
            foreach (var connector in m_ws.m_connectors)
            {
                if (!connector.IsConnected() && connector.SourceConnector && m_ws.m_monitor == connector.SourceConnector)
                {
                    Achievements.OnUnconnectedMonitor();
                    break;
                }
                if (!connector.IsConnected() && connector.SourceConnector && m_ws.m_mains == connector.SourceConnector)
                {
                    Achievements.OnUnconnectedMonitor();
                    break;
                }
            }
        }
        UpdateInteractions();
    }

    public override void OnStateExit()
    {        
        base.OnStateExit();
        if (GameController.IsITSupportDLC() && m_displayRaycaster != null)
        {
            m_displayRaycaster.enabled = false;
        }
        InputModule.s_cursorGravity.SetGravityRoot(null);
    }
    
    public override void OnStateDestroy()
    {
    	m_camera.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        // Restores the field of view measured at 16:9 in the constructor.
        m_camera.GetComponent<Camera>().SetHorizontalFov(m_defaultFov, 1.7777778f);
    }

    private void UpdateInteractions()
    {
        var list = new List<WorldInteraction>();
        // Switching on is offered only for a stopped PC with a motherboard; otherwise an empty
        // list is shown.
        if (m_case && m_case.GetMotherboard() && !m_case.IsRunning())
            list.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.SWITCH_ON_PC, WorldInteraction.Control.POWER));
        CommonUI.ShowWorldInteractionInfo(list);
    }
}
