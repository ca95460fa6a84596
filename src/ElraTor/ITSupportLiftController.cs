namespace ElraTor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using cakeslice;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Controller for the lift's doors, buttons and floor changes.
    /// </summary>
    public class ITSupportLiftController : MonoBehaviour
    {
        /// <summary>
        /// Cameras to control which panel the player is viewing.
        /// </summary>
        public GameObject m_callLiftCamera, m_setFloorCamera;

        /// <summary>
        /// The button assigned so that the player can summon the lift.
        /// </summary>
        public Transform m_upSummonButton, m_setFloorPanel, m_carParkButton;

        /// <summary>
        /// Button objects for the lift's summon and set floor interfaces.
        /// </summary>
        public GameObject[] m_callLiftSelectables, m_setFloorSelectables;

        /// <summary>
        /// Animator for the animation of the lift.
        /// </summary>
        public Animator m_liftAnimator;

        /// <summary>
        /// Array containing all valid floors and their corresponding button collider names.
        /// </summary>
        public OfficeFloor[] m_floorOfficeLookup;

        /// <summary>
        /// Event which triggers when the player is inside the lift. Used to close the door after use.
        /// </summary>
        public static UnityAction m_closeDoorEvent;

        /// <summary>
        /// Maximum raycast length.
        /// </summary>
        const float m_maxRaycastDistance = 2f;

        /// <summary>
        /// Whether the outlines are currently set.
        /// </summary>
        bool m_highlightSet, m_rayIsHit, m_rayStateTriggered;

        /// <summary>
        /// The outline components attached to each button.
        /// </summary>
        private CustomOutline m_setFloorPanelOutline, m_upSummonButtonOutline, m_parkingButtonOutline;

        /// <summary>
        /// State machine.
        /// </summary>
        public State m_liftState;

        /// <summary>
        /// Whether the door animation is playing.
        /// </summary>
        bool m_liftDoorAnimationPlaying;

        /// <summary>
        /// A reference to the 'SkipDay' button on the call lift screen that appears when the prompts disappear.
        /// </summary>
        public ITSupportLiftSkipDay m_skipDay;

        /// <summary>
        /// Raycast layer bitmask - layers 30 and 22.
        /// </summary>
        private const int m_raycastLayerMask = (1 << 30) + (1 << 22);

        /// <summary>
        /// The current state that the lift controller is in.
        /// </summary>
        LiftControllerMode m_currentControllerMode = LiftControllerMode.UNSET;

        /// <summary>
        /// The time that it takes for call lift screen to appear and allow interaction.
        /// </summary>
        public float m_timeLiftAppear = 5f;

        /// <summary>
        /// Stores references to all of the elevator button interactable game objects.
        /// </summary>
        private readonly Dictionary<string, GameObject> m_elevatorButtons = new Dictionary<string, GameObject>();

        /// <summary>
        /// Shown prompt list for the current raycast target. Update sets it to null whenever
        /// nothing relevant is hit, so the "UP" and "Elevator_Door" branches rebuild it only once
        /// per hover.
        /// </summary>
        List<WorldInteraction> m_interactions = new List<WorldInteraction>();

        /// <summary>
        /// Enumeration of possible states that the lift controller can be in. Used to determine interactions options.
        /// </summary>
        public enum LiftControllerMode
        {
            /// <summary>
            /// UNSET is the value before SetMode is first called; Update treats it like DISABLED
            /// and keeps raycasting.
            /// </summary>
            UNSET = -1,
            DISABLED = 0,
            ENABLED = 1
        }

        /// <summary>
        /// A reference to the elevator data, stored in story dlc.
        /// </summary>
        private ITSupportStoryDLC.ITSupportProgression.ElevatorData Data => SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetElevatorData();

        /// <summary>
        /// Generates the panel's outline assigned in the inspector and adds the component.
        /// </summary>
        /// <param name="targetPanel">The target panel.</param>
        /// <param name="targetOutline">The target outline.</param>
        private void GeneratePanelOutline(Transform targetPanel, ref CustomOutline targetOutline)
        {
            // A null panel is skipped silently, so its outline field stays null and the highlight
            // setters will then throw.
            if (targetPanel != null)
            {
                MeshRenderer meshRenderer = targetPanel.GetComponent<MeshRenderer>();

                if (meshRenderer != null)
                {
                    // The outline is added at runtime, so calling this twice on one panel adds a
                    // second CustomOutline and the field keeps only the newest.
                    targetOutline = meshRenderer.gameObject.AddComponent<CustomOutline>();
                    // Starts hidden; Update turns it on only while the centre-screen ray rests on
                    // the panel.
                    targetOutline.enabled = false;
                    targetOutline.color = CustomOutline.REMOVABLE;
                }
                else
                {
                    Debug.LogError("ITSupportSummonLiftController: Assigned lift panel object does not have a MeshRenderer - " + targetPanel.name);
                }
            }
        }

        /// <summary>
        /// Loads the progress of the lift from story DLC.
        /// </summary>
        public void LoadLiftProgression()
        {
            // Unlike ResetLift this keeps the saved floor and door state and only resyncs the
            // animator and buttons to them.
            m_liftDoorAnimationPlaying = false;
            m_liftAnimator.Play("Elevator_Closed");
            SetEnabledLiftButtons();
            SetUpSummonButtonHighlighted(false);
            SetFloorPanelHighlighted(false);
            Debug.Log("Load");
        }

        /// <summary>
        /// Assigns all the references required on game load and starts the floor at the basement.
        /// </summary>
        public void ResetLift()
        {
            // Generate outlines
            GeneratePanelOutline(m_upSummonButton, ref m_upSummonButtonOutline);
            GeneratePanelOutline(m_carParkButton, ref m_parkingButtonOutline);
            GeneratePanelOutline(m_setFloorPanel, ref m_setFloorPanelOutline);

            // Assigns all of the elevator button interactable game objects, so they can be referenced by their names.
            foreach (GameObject m_elevatorFloorSelectable in m_setFloorSelectables)
            {
                // Dictionary.Add throws on a duplicate key, so every selectable across both arrays
                // needs a distinct object name, and ResetLift can run only once per instance.
                m_elevatorButtons.Add(m_elevatorFloorSelectable.name, m_elevatorFloorSelectable);
            }

            foreach (GameObject t in m_callLiftSelectables)
            {
                m_elevatorButtons.Add(t.name, t);
            }

            m_liftDoorAnimationPlaying = false;
            // Floor and lift state live in the shared story data, so a reset here also overwrites
            // what other readers of that data see.
            Data.m_doorState = DoorState.CLOSED;
            Data.m_currentFloor = CurrentFloor.BASEMENT;
            Data.m_currentLiftState = LiftState.CHANGED;
            m_liftAnimator.Play("Elevator_Closed");
            SetEnabledLiftButtons();
            SetUpSummonButtonHighlighted(false);
            SetFloorPanelHighlighted(false);
        }

        /// <summary>
        /// Changes the disabled status of an elevator button by its name.
        /// </summary>
        /// <param name="buttonName">The name of the button as stored in the dictionary.</param>
        /// <param name="disabled">Whether it is disabled.</param>
        private void SetButtonDisableState(string buttonName, bool disabled)
        {
            // The indexer throws KeyNotFoundException for an unknown name before the null check
            // below is reached; that check only catches a key whose stored object is null or
            // destroyed.
            GameObject button = m_elevatorButtons[buttonName];

            if (button == null)
            {
                throw new ITSupportPrinterWorkstation.PrinterCriticalException("ITSupportLiftController - Elevator button does not exist: " + buttonName);
            }

            // Each registered button must carry an ITSupportLiftButton, or GetComponent returns
            // null and this throws.
            button.GetComponent<ITSupportLiftButton>().m_disabled = disabled;
            button.GetComponent<ITSupportLiftButton>().LightsOff();
            button.GetComponent<ITSupportLiftButton>().UpdateHighlightVisible();
        }

        /// <summary>
        /// Reset all elevator buttons.
        /// </summary>
        private void ResetAllButtons()
        {
            foreach (KeyValuePair<string, GameObject> keyValuePair in m_elevatorButtons)
            {
                // Enumerating the dictionary is fine here because SetButtonDisableState only reads
                // it and never adds or removes keys.
                SetButtonDisableState(keyValuePair.Key, false);
            }
        }

        /// <summary>
        /// Gets the interaction for the summon button.
        /// </summary>
        /// <returns>A list of world interactions.</returns>
        private List<WorldInteraction> GetUpSummonButtonInteraction()
        {
            List<WorldInteraction> interactions = new List<WorldInteraction>();

            interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.LIFT_CALL, WorldInteraction.Control.DEFAULT));

            return interactions;
        }

        /// <summary>
        /// Gets the interaction for the floor panel.
        /// </summary>
        /// <returns>A list of world interactions.</returns>
        private List<WorldInteraction> GetFloorPanelInteraction()
        {
            List<WorldInteraction> interactions = new List<WorldInteraction>();

            interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.SET_FLOOR, WorldInteraction.Control.DEFAULT));

            return interactions;
        }

        /// <summary>
        /// Sets the enabled state of each elevator button. Makes the button for the current floor unusable.
        /// </summary>
        public void SetEnabledLiftButtons()
        {
            // Reset all buttons first, in case of side effects from changing of past experience.
            ResetAllButtons();

            // Disable button of the current floor.
            try
            {
                // Finds the floor 
                OfficeFloor retrievedFloor = Array.Find(m_floorOfficeLookup, element => element.associatedFloor == Data.m_currentFloor);

                // Array.Find returns default when no entry matches the current floor; if
                // OfficeFloor is a struct its buttonName is null and the dictionary lookup throws,
                // which the catch wraps as LiftCriticalException.
                SetButtonDisableState(retrievedFloor.buttonName, true);
            }

            catch (ArgumentNullException e)
            {
                throw new LiftCriticalException("ITSupportLiftController: " + e.Message);
            }

            catch (Exception e)
            {
                throw new LiftCriticalException("ITSupportLiftController: " + e.Message);
            }
        }

        /// <summary>
        /// Leave the state and return to walking around.
        /// </summary>
        public void ExitLiftControllerState()
        {
            // Clearing the previous state means the walk state cannot return to the lift panel
            // through GoToPreviousState.
            GameController.Get().SetCurrentStateAndClearPrevious(new WalkingState());
            WorkshopUI.m_daySummary.Activate();
        }

        /// <summary>
        /// Temporary framework to simulate a long load time when moving between floors.
        /// </summary>
        /// <param name="buttonName">The name of the button of the floor to move to.</param>
        /// <returns>The coroutine enumerator.</returns>
        IEnumerator PauseForFloorChange(string buttonName)
        {
            // Find the new floor
            OfficeFloor retrievedFloor = Array.Find(m_floorOfficeLookup, element => element.buttonName == buttonName);
            // The floor is written before the wait, so other readers see the destination floor
            // during the fade.
            Data.m_currentFloor = retrievedFloor.associatedFloor;

            // Set lift state to changing
            Data.m_currentLiftState = LiftState.CHANGING;
            // The cursor and all input are removed before the fade so nothing can be clicked while
            // the lift is changing.
            InputModule.SetCursorVisible(false);
            PCBS.Singleton<ITSupportLiftLoadingManager>.Instance.DisableAllInteractionAndUI();

            // Duration of the fade
            yield return new WaitForSeconds(0.9f);
            Data.m_currentLiftState = LiftState.CHANGED;
            SetEnabledLiftButtons();
            PCBS.Singleton<ITSupportLiftLoadingManager>.Instance.LoadFloor("Workshop_DLC2_" + ((int)retrievedFloor.associatedFloor + 1));
        }

        /// <summary>
        /// Changes the floor displayed and finding the data for that floor.
        /// </summary>
        public void MoveToNewFloor(string buttonName)
        {
            // Pause for the lift to move between floors
            try
            {
                // The floor change and UI disable happen now; after the fade the lift settles and
                // the floor's workshop loads.
                StartCoroutine(PauseForFloorChange(buttonName));
            }

            catch (ArgumentNullException e)
            {
                throw new LiftCriticalException("ITSupportLiftController: " + e.Message);
            }

            catch (Exception e)
            {
                throw new LiftCriticalException("ITSupportLiftController: " + e.Message);
            }
        }

        /// <summary>
        /// Opens the door, does not require highlighting so can be called from any state.
        /// </summary>
        public void OpenLiftDoor()
        {
            Data.m_doorState = DoorState.OPENING;
            // Update polls the animator until the clip ends and only then sets OPEN.
            m_liftDoorAnimationPlaying = true;
            m_liftAnimator.Play("Elevator_DoorOpen");
        }

        /// <summary>
        /// Closes the door, does not require highlighting so can be called from any state.
        /// </summary>
        public void CloseLiftDoor()
        {
            Data.m_doorState = DoorState.CLOSING;
            m_liftDoorAnimationPlaying = true;
            m_liftAnimator.Play("Elevator_DoorClose");
        }

        private void Start()
        {
            ResetLift();
        }

        /// <summary>
        /// The handler is kept on a static delegate, so it must be removed in OnDisable, or a
        /// destroyed controller stays subscribed across scene reloads.
        /// </summary>
        private void OnEnable()
        {
            m_closeDoorEvent += CloseLiftDoor;
            ITSupportStoryDLC.TriggerProgressionLoadedEvent += LoadLiftProgression;
        }

        private void OnDisable()
        {
            m_closeDoorEvent -= CloseLiftDoor;
            ITSupportStoryDLC.TriggerProgressionLoadedEvent -= LoadLiftProgression;
        }

        /// <summary>
        /// Enable/disable the up summon button outline.
        /// </summary>
        private void SetUpSummonButtonHighlighted(bool highlighted)
        {
            // Both setters share this one flag, so setting one panel false also clears the flag if
            // the other panel is still lit.
            m_highlightSet = highlighted;

            m_upSummonButtonOutline.enabled = highlighted;
        }

        /// <summary>
        /// Enable/disable the floor display highlight box.
        /// </summary>
        private void SetFloorPanelHighlighted(bool highlighted)
        {
            m_highlightSet = highlighted;

            m_setFloorPanelOutline.enabled = highlighted;
        }

        /// <summary>
        /// Set the lift controller mode.
        /// </summary>
        public void SetMode(LiftControllerMode controllerMode)
        {
            m_currentControllerMode = controllerMode;
        }

        /// <summary>
        /// State for when a raycast enters a valid hit collider range.
        /// </summary>
        private void OnEnterRaycast()
        {
            // Shows the prompt once per entry; m_rayStateTriggered keeps it from being re-sent
            // every frame while the ray stays on target.
            if (m_rayIsHit && !m_rayStateTriggered)
            {
                m_rayStateTriggered = true;

                CommonUI.ShowWorldInteractionInfo(m_interactions);
            }
        }

        /// <summary>
        /// State for when a raycast exits the valid hit collider range.
        /// </summary>
        private void OnExitRaycast()
        {
            if (!m_rayIsHit && m_rayStateTriggered)
            {
                CommonUI.ShowWorldInteractionInfo(null);

                m_rayStateTriggered = false;
            }
        }

        /// <summary>
        /// Update the door state when the animation has completed.
        /// </summary>
        private void Update()
        {
            // Change the door state when the animation has completed.
            if (m_liftDoorAnimationPlaying)
            {
                switch (Data.m_doorState)
                {
                    case DoorState.CLOSING:
                        AnimatorStateInfo stateInfo = m_liftAnimator.GetCurrentAnimatorStateInfo(0);

                        if (stateInfo.normalizedTime >= .99f)
                        {
                            Data.m_doorState = DoorState.CLOSED;
                            m_liftDoorAnimationPlaying = false;
                        }
                        break;
                    case DoorState.OPENING:
                        if (m_liftAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= .99f)
                        {
                            Data.m_doorState = DoorState.OPEN;
                            m_liftDoorAnimationPlaying = false;
                        }
                        break;
                }
            }

            try
            {
                // Do nothing if the tablet is in use, or the daily summary is active.
                bool tabletState = SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.IsInUse();

                // Leaving this branch skips both the raycast and the button ticks, so button
                // lights freeze while the tablet or day summary is open.
                if (!tabletState && !WorkshopUI.m_daySummary.isActiveAndEnabled)
                {
                    // Only compute the raycast if the lift controller is not fully enabled.
                    if ((m_currentControllerMode != LiftControllerMode.ENABLED) && (Camera.main != null))
                    {
                        // Raycast from the centre of the screen.
                        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

                        // Highlights are cleared every frame before the raycast and set again on a
                        // hit, so they follow the current target.
                        if (m_highlightSet)
                        {
                            SetUpSummonButtonHighlighted(false);
                            SetFloorPanelHighlighted(false);
                        }

                        // Layers 30 and 22 only, reaching at most 2 units from the camera.
                        if (Physics.Raycast(ray, out RaycastHit rayHit, m_maxRaycastDistance, m_raycastLayerMask))
                        {
                            if (rayHit.collider)
                            {
                                // Function for the up/down buttons to summon the lift.
                                if (rayHit.transform.gameObject.name == "UP")
                                {
                                    if (m_interactions == null)
                                    {
                                        m_interactions = GetUpSummonButtonInteraction();
                                    }

                                    // Set ray state to hit and click to open side the door
                                    m_rayIsHit = true;

                                    SetUpSummonButtonHighlighted(true);

                                    if (PCBSInput.m_action.IsDown())
                                    {
                                        ISelectable selectable = rayHit.collider.GetComponent<ISelectable>();

                                        ITSupportLiftButton liftButton = selectable as ITSupportLiftButton;

                                        if (liftButton != null)
                                        {
                                            liftButton.Press();
                                        }

                                        // The door opens only from fully CLOSED; a press
                                        // mid-animation only triggers the button itself.
                                        if (Data.m_doorState == DoorState.CLOSED)
                                        {
                                            OpenLiftDoor();
                                        }
                                    }
                                }
                                else if (rayHit.transform.gameObject.name == "Elevator_Door")
                                {
                                    if (m_interactions == null)
                                    {
                                        m_interactions = GetFloorPanelInteraction();

                                        // Unlike the "UP" branch this shows the prompt directly;
                                        // OnEnterRaycast below would also show it on the first hit
                                        // frame.
                                        CommonUI.ShowWorldInteractionInfo(m_interactions);
                                    }

                                    // Set ray state to hit but not clicked
                                    m_rayIsHit = true;

                                    SetFloorPanelHighlighted(true);

                                    if (PCBSInput.m_action.IsDown())
                                    {
                                        SetMode(LiftControllerMode.ENABLED);
                                        GameController.Get().SetCurrentState(new ITSupportLiftFloorState(m_setFloorCamera, this));
                                    }
                                }
                                else
                                {
                                    m_rayIsHit = false;

                                    m_interactions = null;

                                    OnExitRaycast();

                                    // The parking outline is never generated if m_carParkButton is
                                    // unset, and this line then throws.
                                    m_parkingButtonOutline.enabled = false;

                                    SetUpSummonButtonHighlighted(false);
                                    SetFloorPanelHighlighted(false);
                                }
                            }
                            else
                            {
                                m_rayIsHit = false;

                                m_interactions = null;

                                OnExitRaycast();

                                m_parkingButtonOutline.enabled = false;

                                SetUpSummonButtonHighlighted(false);
                                SetFloorPanelHighlighted(false);
                            }

                            // Runs after any hit, including the clearing branches, but only shows
                            // info while m_rayIsHit is true.
                            OnEnterRaycast();
                        }
                        else
                        {
                            m_rayIsHit = false;

                            m_interactions = null;

                            OnExitRaycast();

                            m_parkingButtonOutline.enabled = false;

                            SetUpSummonButtonHighlighted(false);
                            SetFloorPanelHighlighted(false);
                        }
                    }

                    // Set tick process for all of the interactible buttons.
                    foreach (GameObject t in m_setFloorSelectables)
                    {
                        // Every set-floor selectable must have ITSupportLiftButton, or this throws
                        // and is wrapped as LiftCriticalException.
                        t.GetComponent<ITSupportLiftButton>().Tick();
                    }
                }
            }
            catch (NullReferenceException e)
            {
                // Any failure in the per-frame logic is rethrown as LiftCriticalException, keeping
                // only the message and losing the original stack.
                throw new LiftCriticalException("ITSupportSummonLiftController: " + e.Message);
            }
            catch (Exception e)
            {
                throw new LiftCriticalException("ITSupportSummonLiftController: " + e.Message);
            }
        }
    }
}
