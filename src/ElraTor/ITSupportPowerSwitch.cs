/*
 * Turns the printer off and on with a switch the player presses. Press starts a coroutine that
 * rotates the switch 20 degrees about its local x axis. When the rotation ends, the coroutine
 * calls SetPrinterOff or SetPrinterOn on the parent workstation and plays a sound for each.
 * m_animationRunning blocks another press until the coroutine ends. Start adds disabled outline
 * components to the switch meshes, which the selection and highlight methods enable and recolour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using cakeslice;
using UnityEngine;

namespace ElraTor
{
	public class ITSupportPowerSwitch : MonoBehaviour, ISelectable
	{
		public Transform m_powerSwitch;

		public bool m_powerOn = true;

		public float m_animationSpeed = 20.0f;
		bool m_animationRunning;

		CustomOutline[] m_outline;
		ITSupportPrinterWorkstation m_owner;

		private void Start()
		{
			if (m_powerSwitch != null)
			{
				MeshRenderer[] children = m_powerSwitch.GetComponentsInChildren<MeshRenderer>();
				if (children != null)
				{
					m_outline = new CustomOutline[children.Length];
					for (int i = 0; i < children.Length; i++)
					{
						m_outline[i] = children[i].gameObject.AddComponent<CustomOutline>();
						m_outline[i].enabled = false;
						m_outline[i].color = CustomOutline.NOT_REMOVABLE;
					}
				}
				else
				{
					Debug.LogError("ITSupportPowerSwitch: Assigned power switch object does not have a MeshRenderer");
				}

				m_owner = GetComponentInParent<ITSupportPrinterWorkstation>();
				if (m_owner == null)
				{
					Debug.LogError("ITSupportPowerSwitch: Owner workstation is not assigned");
				}
			}
		}

		public List<WorldInteraction> GetInteractions()
		{
			List<WorldInteraction> result;

			List<WorldInteraction> worldInteractions = new List<WorldInteraction>();
			worldInteractions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.POWER, WorldInteraction.Control.DEFAULT, null));
			result = worldInteractions;

			return result;
		}

		void AnimateTo(float targetValue)
		{
			// Each frame covers deltaTime * speed of the remaining gap, which is a third of it at
			// speed 20 and 60 fps, so x closes in on the target; y and z are reset to zero.
			float t = Time.deltaTime * m_animationSpeed;
			float x = Mathf.Lerp(m_powerSwitch.transform.localEulerAngles.x, targetValue, t);
			m_powerSwitch.transform.localEulerAngles = new Vector3(x, 0f, 0f);
		}

		IEnumerator PressAnimation()
		{
			m_animationRunning = true;
			if (m_powerOn)
			{
				float target = m_powerSwitch.transform.localEulerAngles.x + 20.0f;
				// Angles are rounded to two decimals before the comparison, so the loop ends once
				// the lerp brings x to the target at that precision.
				while (Math.Round(m_powerSwitch.transform.localEulerAngles.x, 2) < Math.Round(target, 2))
				{
					AnimateTo(target);
					yield return null;
				}
				m_owner.SetPrinterOff();
				yield return null;
				// The off sound plays a frame after the workstation is told, while the on sound
				// plays before the switch starts moving.
				SoundPlayer.Get().PlaySoundAtSource(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_printerButtonOff, m_powerSwitch);
			}
			else
			{
				float target = m_powerSwitch.transform.localEulerAngles.x - 20.0f;
				SoundPlayer.Get().PlaySoundAtSource(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_printerButtonOn, m_powerSwitch);
				while (Math.Round(m_powerSwitch.transform.localEulerAngles.x, 2) > Math.Round(target, 2))
				{

					AnimateTo(target);
					yield return null;
				}
				m_owner.SetPrinterOn(true);
				yield return null;
			}
			m_animationRunning = false;
		}

		public void Press()
		{
			if (!m_animationRunning)
			{
				StartCoroutine(PressAnimation());
				// StartCoroutine has already run the coroutine up to its first yield, so the
				// coroutine chose its direction from m_powerOn before this flip.
				m_powerOn = !m_powerOn;
			}
		}

#pragma warning disable 672
		public void SetSelected(bool selected, bool showBlockingState)
		{
			for (int i = 0; i < m_outline.Length; i++)
			{
				m_outline[i].enabled = selected;
				m_outline[i].color = CustomOutline.REMOVABLE;
			}
		}
#pragma warning restore 672

		public void SetHighlighted(bool highlighted)
		{
			for (int i = 0; i < m_outline.Length; i++)
			{
				m_outline[i].color = (highlighted) ? CustomOutline.REMOVABLE : CustomOutline.NOT_REMOVABLE;
				m_outline[i].enabled = true;
			}
		}

		public void EnableHighlights(bool _enabled)
		{
			// Both outlines end up enabled with the NOT_REMOVABLE colour, because SetHighlighted
			// runs last.
			SetSelected(false, false);
			SetHighlighted(false);
		}
	}
}
