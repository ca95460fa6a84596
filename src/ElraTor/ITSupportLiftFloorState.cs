namespace ElraTor
{
    using System;
    using System.Collections.Generic;
    using I2.Loc;
    using PCBS;
    using UnityEngine;

    /// <summary>
    /// Input state while the player looks at the floor panel camera; it drives hover, prompts and
    /// floor selection on the lift buttons.
    /// </summary>
    public class ITSupportLiftFloorState : State
    {
        /// <summary>
        /// Current object selected.
        /// </summary>
        private ISelectable m_selected;

        /// <summary>
        /// Maximum raycast length.
        /// </summary>
        const float m_maxRaycastDistance = 2f;

        /// <summary>
        /// Raycast layer bitmask - BenchSlot.
        /// </summary>
        private const int m_raycastLayerMask = 1 << 8;

        /// <summary>
        /// Camera to display the floor panel.
        /// </summary>
        private readonly GameObject m_camera;

        /// <summary>
        /// The associated elevator button game objects.
        /// </summary>
        private readonly GameObject[] m_selectables;

        private readonly ITSupportLiftController m_owner;

        /// <summary>
        /// Constructor for floor state.
        /// </summary>
        public ITSupportLiftFloorState(GameObject camera, ITSupportLiftController owner)
        {
            m_owner = owner;
            m_camera = camera;
            // Takes the controller's array reference, so it must be filled before this state is
            // built.
            m_selectables = m_owner.m_setFloorSelectables;
        }

        /// <summary>
        /// Called when state is entered.
        /// </summary>
        public override void OnStateEnter()
        {
            // Gets the camera component from the game object, necessary to change camera
            Camera retrievedCameraComponent = m_camera.GetComponent<Camera>();

            // A camera object without a Camera component is treated as fatal, since the state
            // cannot switch views.
            if (retrievedCameraComponent == null)
            {
                throw new LiftCriticalException("ITSupportLiftFloorState: No camera provided");
            }

            GameController.Get().SetCamera(retrievedCameraComponent);

            // Allow player to see mouse
            InputModule.SetCursorVisible(true);

            // Set each as selectable
            foreach (GameObject t in m_selectables)
            {
                t.GetComponent<ITSupportLiftButton>().SetSelected(true, false);
            }
        }

        /// <summary>
        /// Called when state is exited.
        /// </summary>
        public override void OnStateExit()
        {
            base.OnStateExit();

            InputModule.SetCursorVisible(false);

            if (m_selected != null)
            {
                m_selected.SetHighlighted(false);
            }

            foreach (GameObject t in m_selectables)
            {
                t.GetComponent<ITSupportLiftButton>().SetSelected(false, false);
            }

            // Hands control back to the controller's raycast in Update.
            m_owner.SetMode(ITSupportLiftController.LiftControllerMode.DISABLED);
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public override GameState GetState()
        {
            return GameState.None;
        }

        /// <summary>
        /// Gets the interaction for the floor buttons.
        /// </summary>
        /// <returns>A list of world interactions.</returns>
        private List<WorldInteraction> GetFloorButtonInteraction()
        {
            List<WorldInteraction> interactions = new List<WorldInteraction>();

            interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.BUTTON_FLOOR, WorldInteraction.Control.DEFAULT));

            return interactions;
        }

        /// <summary>
        /// Gets the interaction for the parking button.
        /// </summary>
        /// <returns>A list of world interactions.</returns>
        private List<WorldInteraction> GetParkingButtonInteraction()
        {
            List<WorldInteraction> interactions = new List<WorldInteraction>();

            interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.PARKING, WorldInteraction.Control.DEFAULT));

            return interactions;
        }

        /// <summary>
        /// Handle input.
        /// </summary>
        private void HandleInput()
        {
            try
            {
                // Ray cast to find the next button in the set to show whether its hovered over.
                Ray ray = m_camera.GetComponent<Camera>().ScreenPointToRay(InputModule.GetLocalCursorPos());
                if (Physics.Raycast(ray, out RaycastHit rayhit, m_maxRaycastDistance, m_raycastLayerMask))
                {
                    if (rayhit.collider)
                    {
                        ISelectable selectable = rayhit.collider.GetComponent<ISelectable>();

                        ITSupportLiftButton liftButton = selectable as ITSupportLiftButton;
                        if (m_selected != null)
                        {
                            // Compares the hit button's own name with the hit transform's name;
                            // this is true only when the collider sits on a different object than
                            // the transform.
                            if (liftButton != null && liftButton.gameObject.name != rayhit.transform.name)
                            {
                                liftButton.SetSelected(false, false);
                                liftButton.SetHighlighted(false);
                            }

                            // Buttons are the same
                            if (m_selected == selectable)
                            {
                                // liftButton is null when the selected object is some other
                                // ISelectable, and this line then throws a NullReferenceException.
                                if (!liftButton.m_disabled)
                                {
                                    // "P.001" is the parking button, which exits the lift instead
                                    // of changing floor.
                                    if (liftButton.name != "P.001")
                                    {
                                        List<WorldInteraction> interactions = GetFloorButtonInteraction();

                                        CommonUI.ShowWorldInteractionInfo(interactions);
                                    }
                                    else
                                    {
                                        List<WorldInteraction> interactions = GetParkingButtonInteraction();

                                        CommonUI.ShowWorldInteractionInfo(interactions);
                                    }
                                }

                                m_selected.SetHighlighted(true);

                                // Returning keeps m_selected set so Tick can run OnButtonTick for
                                // a click this frame.
                                return; // Allow processing in Tick function
                            }

                            m_selected.SetHighlighted(false);
                        }

                        // A new hover target becomes selected here but is highlighted only from
                        // the next frame, on the same-button path.
                        m_selected = null;

                        if (selectable != null)
                        {
                            m_selected = selectable;
                        }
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
                        m_selected.SetHighlighted(false);

                        m_selected = null;
                    }

                    CommonUI.ShowWorldInteractionInfo(null);
                }
            }

            catch (NullReferenceException e)
            {
                throw new LiftCriticalException("ITSupportLiftFloorState: " + e.Message);
            }
            catch (Exception e)
            {
                throw new LiftCriticalException("ITSupportLiftFloorState: " + e.Message);
            }
        }

        /// <summary>
        /// Code that runs when tick in the lift floor state. Will only execute if an ITSupportLiftButton is selected.
        /// </summary>
        private void OnButtonTick()
        {
            ITSupportLiftButton liftButton = m_selected as ITSupportLiftButton;

            // Callers must ensure m_selected is an ITSupportLiftButton; Tick checks this before
            // calling.
            if (PCBSInput.m_action.IsDown() && !liftButton.m_disabled)
            {
                // Parking leaves the lift with no floor change or load.
                if (liftButton.gameObject.name == "P.001")
                {
                    m_owner.ExitLiftControllerState();
                }
                else
                {
                    // Close the lift door
                    m_owner.CloseLiftDoor();

                    // Move to new floor
                    m_owner.MoveToNewFloor(liftButton.name);

                    // Set the light for the room we are on.
                    liftButton.Press();
                }
            }
        }

        /// <summary>
        /// Call to update the state each frame.
        /// </summary>
        public override void Tick()
        {
            HandleInput();

            if ((m_selected as ITSupportLiftButton) != null)
            {
                OnButtonTick();
            }
        }
    }
}
