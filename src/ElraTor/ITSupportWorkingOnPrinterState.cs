/*
 * Runs while the player works at a printer close up. Entering swaps to the printer camera, shows
 * the cursor, parks the player at (0, -10, 0) and switches the controller to ENABLED, which stops
 * the controller's own look-at raycast. Exiting restores the player position and undoes those
 * steps. Each Tick raycasts from the cursor into layer 8, tracks which power switch, tray or bash
 * target is under it, and forwards an action press to that object's Press. The object under the
 * cursor is kept in m_selected across ticks and drives highlighting, the prompt and the fist
 * animation.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

namespace ElraTor
{
    public class ITSupportWorkingOnPrinterState : State
    {
        public enum PrinterMode : int
        {
            IDLE = 0,
            POWER_CYCLE,
            PRINTER_TRAY,
            PERCUSSIVE_MAINTENANCE,
        }

        ISelectable m_selected;

        private const float m_maxRaycastDistance = 2.0f;
        /// <summary>
        /// Only layer 8 is hit, within 2 units of the camera.
        /// </summary>
        private const int m_raycastLayerMask = (1 << 8);

        private ITSuppotPrinterController m_owner = null;
        private Camera m_camera;
        private Vector3 m_lastPlayerPosition = Vector3.zero;
        /// <summary>
        /// Collected once from the controller's children when this state is built. Entering and
        /// exiting select and deselect all of them.
        /// </summary>
        private ISelectable[] m_selectables = null;
        /// <summary>
        /// The slot that was active when this state last exited, reused on re-entry if the
        /// controller has none.
        /// </summary>
        private ITSupportPrinterSlot m_returningToStateSlot = null;

        /// <summary>
        /// Counts ticks since this state was built; the onboarding popup fires when it reads 3.
        /// </summary>
        private int m_tutorialFrame = 0;
        /// <summary>
        /// Makes the BashArea fist animation start once per hover instead of every frame.
        /// </summary>
        private bool m_firedOnce = false;

        public ITSupportWorkingOnPrinterState(ITSuppotPrinterController printerController, Camera camera)
        {
            m_owner = printerController;
            m_camera = camera;
            m_selectables = m_owner.transform.GetComponentsInChildren<ISelectable>();
        }

        private void HandleInput()
        {
            try
            {
                // Raycast
                Ray ray = Camera.main.ScreenPointToRay(InputModule.GetLocalCursorPos());
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, m_maxRaycastDistance, m_raycastLayerMask))
                {
                    if (hit.collider)
                    {
                        // The hit may be on a child collider, so the selectable is looked up on it
                        // or its parents.
                        ISelectable selectable = hit.collider.GetComponentInParent<ISelectable>();

                        if (m_selected != null)
                        {
                            // The cursor is still over the same object. Highlight it, and on the
                            // first frame of this hover start the fist animation if the collider
                            // is the bash area. A newly chosen object is only highlighted on the
                            // next tick that hits it again.
                            if (m_selected == selectable)
                            {
                                m_selected.SetHighlighted(true);

                                if (m_firedOnce == false)
                                {
                                    m_firedOnce = true;
                                    if (hit.collider.gameObject.name == "BashArea")
                                    {
                                        m_owner.PrinterWorkStation.FistBashAnimator.SetInteger("State", 1);
                                    }
                                }
                                
                                return;
                            }
                            else
                            {
                                // The cursor moved to another object. Stop the fist animation and
                                // clear the old highlight before choosing again.
                                m_owner.PrinterWorkStation.FistBashAnimator.SetInteger("State", 0);
                                m_firedOnce = false;
                                m_selected.SetHighlighted(false);
                            }
                        }

                        m_selected = null;

                        // FilterSelectable also shows the prompt for an accepted object. Anything
                        // else clears the prompt and leaves nothing selected.
                        if (selectable != null && FilterSelectable(selectable))
                        {
                            m_selected = selectable;
                        }
                        else
                        {
                            CommonUI.ShowWorldInteractionInfo(null);
                        }
                    }
                    else
                    {
                        if (m_selected != null)
                        {
                            m_owner.PrinterWorkStation.FistBashAnimator.SetInteger("State", 0);
                            m_firedOnce = false;
                            m_selected.SetHighlighted(false);
                            m_selected = null;
                        }
                        CommonUI.ShowWorldInteractionInfo(null);
                    }
                }
                else
                {
                    // Nothing within reach on layer 8 gets the same clean-up as a hit with no
                    // collider.
                    if (m_selected != null)
                    {
                        m_owner.PrinterWorkStation.FistBashAnimator.SetInteger("State", 0);
                        m_firedOnce = false;
                        m_selected.SetHighlighted(false);
                        m_selected = null;
                    }
                    CommonUI.ShowWorldInteractionInfo(null);
                }
            }
            catch(System.NullReferenceException e)
            {
                // Any failure during input handling surfaces as a PrinterCriticalException
                // carrying the original message.
                throw new ITSupportPrinterWorkstation.PrinterCriticalException("ITSupportWorkingOnPrinterState: " + e.Message);
            }
            catch (System.Exception e)
            {
                throw new ITSupportPrinterWorkstation.PrinterCriticalException("ITSupportWorkingOnPrinterState: " + e.Message);
            }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            WorkshopController ctrl = WorkshopController.Get();
            if (ctrl)
            {
                GameController.Get().SetCamera(m_camera);
                InputModule.SetCursorVisible(true);

                m_lastPlayerPosition = ctrl.PlayerController.transform.position;
                // The player is moved aside while the printer camera is active. The old position
                // is saved just above and put back in OnStateExit.
                ctrl.PlayerController.transform.position = new Vector3(0.0f, -10.0f, 0.0f);

                CameraOrbit cameraOrbit = m_camera.GetComponent<CameraOrbit>();
                cameraOrbit.stationaryRotation = true;

                foreach (ISelectable selectable in m_selectables)
                {
                    selectable.SetSelected(true, false);
                }
            }
            else
            {
                Debug.LogError("No workshop controller");
                // With no workshop controller the method returns before the controller mode and
                // the workstation are touched.
                return;
            }

            // ENABLED stops the controller's Update from raycasting and clearing the active slot
            // while this state runs.
            m_owner.SetMode(ITSuppotPrinterController.PrinterControllerMode.ENABLED);

            // On re-entry the slot saved on this instance's last exit is restored, so
            // PrinterWorkStation resolves.
            if (m_owner.GetActiveSlot() == null)
            {
                m_owner.DebugSetActivePrinterSlot(m_returningToStateSlot);
            }
            
            m_owner.PrinterWorkStation.SetCurrentlyWorkingOn(true);
        }

        public override void OnStateExit()
        {
            base.OnStateExit();

            var _workStation = WorkshopController.Get();
            CommonUI.ShowWorldInteractionInfo(null);
            // Saved before the controller is disabled, so a later OnStateEnter on this instance
            // can restore it.
            m_returningToStateSlot = m_owner.GetActiveSlot();

            if (_workStation)
            {
                _workStation.PlayerController.transform.position = m_lastPlayerPosition;
                WorkshopUI.m_jobStatus.SetVisible(null);
            }
            else
            {
                Debug.LogError("No workshop controller");
            }

            if (m_selected != null)
            {
                m_selected.SetHighlighted(false);
            }

            foreach (ISelectable selectable in m_selectables)
            {
                selectable.SetSelected(false, false);
            }

            // The fist is turned off and the controller returns to DISABLED, so its raycast
            // resumes on the next frame; then the workstation leaves working mode.
            m_owner.PrinterWorkStation.FistBash.TurnOffFist();
            m_owner.SetMode(ITSuppotPrinterController.PrinterControllerMode.DISABLED);
            m_owner.PrinterWorkStation.SetCurrentlyWorkingOn(false);

        }

        public void OnPowerTick()
        {
            // The cast relies on Tick calling this only when m_selected is a power switch. The
            // tray and bash tick methods below follow the same pattern.
            ITSupportPowerSwitch _powerSwitch = m_selected as ITSupportPowerSwitch;

            if (PCBSInput.m_action.IsDown())
            {
                _powerSwitch.Press();
            }
        }

        public void OnPrinterTrayTick()
        {
            ITSupportPrinterTray _printerTray = m_selected as ITSupportPrinterTray;

            if (PCBSInput.m_action.IsDown())
            {
                _printerTray.Press();
            }
        }

        public void OnBashTick()
        {
            ITSupportBash _printerNub = m_selected as ITSupportBash;

            if (PCBSInput.m_action.IsDown())
            {
                _printerNub.Press();
            }
        }

        public override void Tick()
        {
            HandleInput();

            // Dispatches by the concrete type of the current selection; with nothing selected, no
            // press is handled.
            if (m_selected as ITSupportPowerSwitch != null)
            {
                OnPowerTick();
            }
            else if (m_selected as ITSupportPrinterTray != null)
            {
                OnPrinterTrayTick();
            }
            else if (m_selected as ITSupportBash != null)
            {
                OnBashTick();
            }

            // Post-increment makes the popup fire on the fourth Tick of this state instance only,
            // because the counter never resets.
            switch (m_tutorialFrame++)
            {
                case 3:
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_PRINTER);
                    break;
            }
        }

        public override PCBS.GameState GetState()
        {
            // The controller treats this state, like walking, as one in which its raycast may run.
            return PCBS.GameState.DLC2_UsingPrinterState;
        }

        protected void SetToolTip(ISelectable selectable)
        {
            if (selectable == null)
            {
                return;
            }

            if (selectable as ITSupportPowerSwitch != null)
            {
            }
        }

        /// <summary>
        /// Filter which things are actually selectable
        /// </summary>
        private bool FilterSelectable(ISelectable selectable)
        {
            // Accepts only power switches, trays and bash targets, and shows their interaction
            // prompt. A null prompt list is logged but still passed on.
            if (selectable == null)
            {
                return false;
            }

            if ((selectable as ITSupportPowerSwitch) != null)
            {
                List<WorldInteraction> _actions = (selectable as ITSupportPowerSwitch).GetInteractions();

                if (_actions == null)
                {
                    Debug.LogError("ITSupportWorkingOnPrinterState: No interaction object set for power switch");
                }
                CommonUI.ShowWorldInteractionInfo(_actions);
                return true;
            }

            if ((selectable as ITSupportPrinterTray) != null)
            {
                List<WorldInteraction> _actions = (selectable as ITSupportPrinterTray).GetInteractions();

                if (_actions == null)
                {
                    Debug.LogError("ITSupportWorkingOnPrinterState: No interaction object set for tray");
                }

                CommonUI.ShowWorldInteractionInfo(_actions);
                return true;
            }

            if ((selectable as ITSupportBash) != null)
            {
                List<WorldInteraction> _actions = (selectable as ITSupportBash).GetInteractions();

                if (_actions == null)
                {
                    Debug.LogError("ITSupportWorkingOnPrinterState: No interaction object set for bash");
                }

                CommonUI.ShowWorldInteractionInfo(_actions);
                return true;
            }

            return false;
        }
    }
}
