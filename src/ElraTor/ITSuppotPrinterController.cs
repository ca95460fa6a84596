/*
 * Decides when the player, walking in the workshop, is looking at a printer, and lets them start
 * working on it. While the mode is not ENABLED, Update casts a ray from the centre of the main
 * camera's view. It highlights the printer it hits, shows the printer prompt and, on an action
 * press, switches to ITSupportWorkingOnPrinterState with the printer's camera. That state sets the
 * mode through SetMode and reaches the workstation through PrinterWorkStation, which follows the
 * active slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

namespace ElraTor
{
    public class ITSuppotPrinterController : MonoBehaviour
    {
        public enum PrinterControllerMode
        {
            UNSET = -1,
            DISABLED,
	        ENABLED,
        }

        private const float m_maxRaycastDistance = 2.0f;
        /// <summary>
        /// The ray hits only layers 22 and 30, within 2 units.
        /// </summary>
        private const int m_raycastLayerMask = (1 << 22) | (1 << 30);

        /// <summary>
        /// The slot under the crosshair. It is cleared only when the ray stops hitting anything
        /// valid.
        /// </summary>
        private ITSupportPrinterSlot m_activePrinterSlot = null;

        private PrinterControllerMode m_currentControllerMode = PrinterControllerMode.UNSET;

        /// <summary>
        /// m_rayIsHit is this frame's result and m_rayStateTriggered records whether the prompt is
        /// shown. Together they make the prompt appear once when the ray reaches the printer and
        /// clear once when it leaves.
        /// </summary>
        private bool m_rayIsHit = false;
        private bool m_rayStateTriggered = false;

        private List<WorldInteraction> m_interactions = new List<WorldInteraction>();

        public void DebugSetActivePrinterSlot(ITSupportPrinterSlot _slot)
        {
            m_activePrinterSlot = _slot;
        }

        public ITSupportPrinterSlot GetActiveSlot()
        {
            return m_activePrinterSlot;
        }

        /// <summary>
        /// Null whenever no slot is active, so callers must check before use.
        /// </summary>
        public ITSupportPrinterWorkstation PrinterWorkStation
        {
            get
            {
                if (m_activePrinterSlot == null)
                {
                    return null;
                }

                return m_activePrinterSlot.m_workstation;
            }
        }

        // Use this for initialization
        void Awake()
        {            
            // Starts in DISABLED; any mode except ENABLED lets Update raycast.
            m_currentControllerMode = PrinterControllerMode.DISABLED;
        }

        void Start()
        {
        }

        private void OnEnterRaycast()
        {
            if (m_rayIsHit && !m_rayStateTriggered)
            {
                m_rayStateTriggered = true;
                CommonUI.ShowWorldInteractionInfo(m_interactions);
            }
        }

        private void OnExitRaycast()
        {
            if (!m_rayIsHit && m_rayStateTriggered)
            {
                m_rayStateTriggered = false;
                CommonUI.ShowWorldInteractionInfo(null);
            }
        }

        private List<WorldInteraction> GetPrinterInteraction()
        {
            var _i = new List<WorldInteraction>();
            _i.Add(new WorldInteraction(ScriptLocalization.InWorldActions.PRINTER, WorldInteraction.Control.DEFAULT));
            return _i;
        }

        // Update is called once per frame
        void Update()
        {   
            try
            {
                // ENABLED means the working state owns input, so the whole look-at check is
                // skipped.
                if (m_currentControllerMode != PrinterControllerMode.ENABLED && Camera.main)
                {
                    Ray rayOut = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

                    // The highlight is cleared every frame and set again below only while the ray
                    // still hits the printer.
                    if (this.PrinterWorkStation && this.PrinterWorkStation.IsHighlighted())
                    {
                        this.PrinterWorkStation.SetHighlighted(false);
                    }

                    // Raycast
                    RaycastHit hit;
                    bool _tabletNotInUse = !SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.IsInUse();
                    bool _notCarryingComputer = WorkshopController.Get().GetCarriedComputerAndDoNothingElse() == null;
                    bool _customisationInactive = !SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CustomisationViewerActive;
                    bool _validGameState = true;

                    // Only walking or the printer state itself allow a hit; any other game state
                    // behaves like a miss.
                    if (GameController.Get().GetCurrentGameState() != PCBS.GameState.WalkingState && GameController.Get().GetCurrentGameState() != PCBS.GameState.DLC2_UsingPrinterState)
                    {
                        _validGameState = false;
                    }

                    Debug.DrawRay(rayOut.origin, rayOut.direction);

                    if (_tabletNotInUse && _notCarryingComputer && _customisationInactive && _validGameState && Physics.Raycast(rayOut, out hit, m_maxRaycastDistance, m_raycastLayerMask))
                    {
                        if (hit.collider)
                        {
                            // The object's name must be exactly "Printer", and the slot is
                            // searched for in the hit transform's children.
                            if (hit.transform.gameObject.name == "Printer")
                            {
                                m_activePrinterSlot = hit.transform.GetComponentInChildren<ITSupportPrinterSlot>();

                                // The prompt list is rebuilt here only after a miss has set it to
                                // null.
                                if (m_interactions == null)
                                {
                                    m_interactions = GetPrinterInteraction();
                                }

                                m_rayIsHit = true;
                                this.PrinterWorkStation.SetHighlighted(true);

                                BenchSlot _relevantBenchSlot = m_activePrinterSlot.m_workstation.GetBenchSlotOfAssociatedPC();

                                // The slot is marked selected only if the job's PC sits on a
                                // bench; a carried or stored PC leaves it unselected.
                                if (_relevantBenchSlot)
                                {
                                    ComputerSave _computerSave = _relevantBenchSlot.GetComputerButDontDoAnythingElseWithIt();

                                    if (_computerSave != null)
                                    {
                                        m_activePrinterSlot.SetSelected(true);
                                    }
                                }

                                if ((PCBSInput.m_action.IsDown()))
                                {
                                    // The orbit is enabled and the mode set to ENABLED before the
                                    // state change, so this Update stops raycasting from the next
                                    // frame.
                                    CameraOrbit orbit = this.PrinterWorkStation.PrinterCamera.GetComponent<CameraOrbit>();
                                    orbit.enabled = true;

                                    SetMode(PrinterControllerMode.ENABLED);

                                    GameController gc = GameController.Get();
                                    gc.SetCurrentState(new ITSupportWorkingOnPrinterState(this, this.PrinterWorkStation.PrinterCamera));
                                }
                            }
                            else
                            {
                                // Another object on these layers clears the prompt but keeps the
                                // active slot.
                                m_rayIsHit = false;
                                m_interactions = null;
                                OnExitRaycast();
                            }
                        }
                        // Runs after both branches, but only shows the prompt when the ray hit the
                        // printer this frame and the prompt was not already shown.
                        OnEnterRaycast();
                    }
                    else
                    {
                        m_rayIsHit = false;
                        m_interactions = null;
                        OnExitRaycast();

                        // A miss drops the slot's selection and then the active slot itself.
                        if (m_activePrinterSlot != null)
                        {
                            m_activePrinterSlot.SetSelected(false);
                            m_activePrinterSlot = null;
                        }
                    }
                }
            }
            catch(System.NullReferenceException e)
            {
                // Failures anywhere in the check are rethrown as PrinterCriticalException with the
                // class name prefixed.
                throw new ITSupportPrinterWorkstation.PrinterCriticalException("ITSupportPrinterController: " + e.Message);
            }
            catch (System.Exception e)
            {
                throw new ITSupportPrinterWorkstation.PrinterCriticalException("ITSupportPrinterController: " + e.Message);
            }
            
        }

        public void SetMode(PrinterControllerMode controllerMode)
        {
            m_currentControllerMode = controllerMode;
        }
    }
}
