/*
 * Handles input while the player faces the lift call panel. On entry it switches the game camera
 * to the given camera, shows the cursor and outlines every call button. Each Tick ray-casts from
 * the cursor to track a hovered button named "UP" in m_selected, with its highlight and prompt; on
 * the action input it opens the lift door if it is closed and presses the button. On exit it
 * undoes all of this and sets the owner's mode to DISABLED. Any exception raised during input
 * handling is rethrown as LiftCriticalException.
 */
using UnityEngine;

namespace ElraTor {

	public class ITSupportCallLiftState : State
	{

		private const float m_maxRaycastDistance = 2.0f;
		/// <summary>
		/// Only bit 8 is set, so the ray hits colliders on layer index 8 alone.
		/// </summary>
		private const int m_raycastLayerMask = 256;
		private readonly GameObject m_camera = null;
		private readonly GameObject[] m_selectables = null;
		private readonly ITSupportLiftController m_owner = null;

		private ISelectable m_selected = null;

		public ITSupportCallLiftState(GameObject camera, ITSupportLiftController owner)
		{
			m_owner = owner;

			m_camera = camera;

			// Copies the owner's array reference once, at construction.
			m_selectables = m_owner.m_callLiftSelectables;
		}

		/// <summary>
		/// Reads the elevator data again from the scene singleton on every access.
		/// </summary>
		private ITSupportStoryDLC.ITSupportProgression.ElevatorData Data => SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetElevatorData();

		public override PCBS.GameState GetState()
		{
			return PCBS.GameState.None;
		}

		private System.Collections.Generic.List<WorldInteraction> GetSummonButtonInteraction()
		{
			var interactions = new System.Collections.Generic.List<WorldInteraction>();
			interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.BUTTON_CALL, WorldInteraction.Control.DEFAULT, null));
			return interactions;
		}

		/// <summary>
		/// Accepts only ITSupportLiftButton instances and, as a side effect, shows the call prompt.
		/// </summary>
		private bool FilterSelectable(ISelectable selectable)
		{
			if(selectable == null || selectable as ITSupportLiftButton == null)
			{
				return false;
			}

			var interactions = this.GetSummonButtonInteraction();
			if(interactions == null)
			{
				Debug.LogError("ITSupportCallLiftState: No interaction object set for summon panel");
			}

			CommonUI.ShowWorldInteractionInfo(interactions);

			return true;
		}

		private void HandleInput()
		{
			try
			{
				Ray ray = m_camera.GetComponent<Camera>().ScreenPointToRay(InputModule.GetLocalCursorPos());

				RaycastHit hit;
				// A ray that misses clears the selection, the highlight and the prompt, so a button
				// that is no longer hovered cannot be pressed.
				if(Physics.Raycast(ray, out hit, m_maxRaycastDistance, m_raycastLayerMask))
				{
					if(hit.collider)
					{
						ISelectable selected = hit.collider.GetComponent<ISelectable>();

						// Only a collider named "UP" changes the selection; hits on other
						// colliders in the layer leave the current selection and highlight as they
						// are.
						if(hit.collider.transform.name.Equals("UP"))
						{
							if(m_selected != null)
							{
								// The same button is still hovered, so it keeps its highlight and
								// the method returns without showing the prompt again.
								if(m_selected == selected)
								{
									m_selected.SetHighlighted(true);
									return;
								}
								else
								{
									m_selected.SetHighlighted(false);
								}
							}
							m_selected = null;

							if(selected != null && FilterSelectable(selected))
							{
								m_selected = selected;
							}
							else
							{
								CommonUI.ShowWorldInteractionInfo(null);
							}
						}
					}
				}
				else
				{
					if(m_selected != null)
					{
						m_selected.SetHighlighted(false);
						m_selected = null;
					}
					CommonUI.ShowWorldInteractionInfo(null);
				}
			}
			catch(System.NullReferenceException e)
			{
				// Both handlers turn any failure into LiftCriticalException carrying the original
				// message.
				throw new LiftCriticalException("ITSupportCallLiftState: " + e.Message);
			}
			catch(System.Exception e)
			{
				throw new LiftCriticalException("ITSupportCallLiftState: " + e.Message);
			}
		}

		public override void OnStateEnter()
		{
			
			Camera camera = m_camera.GetComponent<Camera>();
			if(camera == null)
			{
				throw new LiftCriticalException("ITSupportCallLiftState: No camera provided");
			}

			GameController.Get().SetCamera(camera);

			InputModule.SetCursorVisible(true);
			
			// SetSelected(true, false) enables the outline only on buttons that are not disabled.
			foreach(var btn in m_selectables)
			{
				btn.GetComponent<ITSupportLiftButton>().SetSelected(true, false);
			}
		}

		public override void OnStateExit()
		{
			base.OnStateExit();

			InputModule.SetCursorVisible(false);

			CommonUI.ShowWorldInteractionInfo(null);

			if(m_selected != null)
			{
				m_selected.SetHighlighted(false);
			}
			foreach(var btnObject in m_selectables)
			{
				btnObject.GetComponent<ITSupportLiftButton>().SetSelected(false, false);
			}

			// Leaving the state always puts the owning controller into DISABLED mode.
			m_owner.SetMode(ITSupportLiftController.LiftControllerMode.DISABLED);
		}

		private void OnButtonTick()
		{
			var button = m_selected as ITSupportLiftButton;

			// Disabled buttons ignore the action input. The door is opened before the press only
			// when it is CLOSED.
			if(PCBSInput.m_action.IsDown() && !button.m_disabled)
			{

				if(Data.m_doorState == DoorState.CLOSED)
				{
					this.m_owner.OpenLiftDoor();
				}
				
				button.Press();
				
			}
		}

		public override void Tick()
		{
			this.HandleInput();
			// This check makes the cast in OnButtonTick non-null before that method runs.
			if(m_selected as ITSupportLiftButton != null)
			{
				this.OnButtonTick();
			}
		}
	}
}
