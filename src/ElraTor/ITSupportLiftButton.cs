/*
 * A selectable lift button. Start adds a CustomOutline when the object has a MeshRenderer, and
 * SetSelected and SetHighlighted then toggle and recolour it; without a MeshRenderer m_outline
 * stays null and both methods would throw. Press lights the emission for 0.7 seconds and pushes
 * the button in and back out along local X, ignoring further presses while that animation runs.
 */
using UnityEngine;
using System.Collections;

using System;

namespace ElraTor
{

	public class ITSupportLiftButton : MonoBehaviour, ISelectable
	{
		public bool m_disableDefaultOutline = false;

		private cakeslice.CustomOutline m_outline = null;

		private bool m_animationRunning = false;
		private float m_animationSpeed = 10f;

		private bool m_selected = false;

		public bool m_disabled = false;




		/// <summary>
		/// Highlighted buttons use REMOVABLE, or OFF when the default outline is disabled;
		/// otherwise NOT_REMOVABLE.
		/// </summary>
		public void SetHighlighted(bool highlighted)
		{
			if(!m_disableDefaultOutline)
			{
				m_outline.color = highlighted ? cakeslice.CustomOutline.REMOVABLE : cakeslice.CustomOutline.NOT_REMOVABLE;
			}
			else
			{
				m_outline.color = highlighted ? cakeslice.CustomOutline.OFF : cakeslice.CustomOutline.NOT_REMOVABLE;
			}
		}

		/// <summary>
		/// The outline shows only when the button is selected and not disabled, and its colour
		/// resets to the unhighlighted value.
		/// </summary>
		public void SetSelected(bool selected, bool showBlockingState)
		{
			m_selected = selected;
			m_outline.enabled = selected && !m_disabled;
			
			if(!m_disableDefaultOutline)
			{
				m_outline.color = cakeslice.CustomOutline.NOT_REMOVABLE;
			}
			else
			{
				m_outline.color = cakeslice.CustomOutline.OFF;
			}
		}

		/// <summary>
		/// Reapplies m_disabled to the outline of a selected button.
		/// </summary>
		public void UpdateHighlightVisible()
		{
			if(m_outline && this.m_selected)
			{
				m_outline.enabled = !m_disabled;
			}
		}

		void Start()
		{
			MeshRenderer mr = this.transform.GetComponent<MeshRenderer>();
			if(mr != null)
			{
				m_outline = mr.gameObject.AddComponent<cakeslice.CustomOutline>();
				m_outline.enabled = false;

				if(!m_disableDefaultOutline)
				{
					m_outline.color = cakeslice.CustomOutline.NOT_REMOVABLE;
				}
			}
			else
			{
				Debug.LogError("ITSupportLiftButton: lift button object does not have a MeshRenderer");
			}
		}

		private void LightsOn()
		{
			this.gameObject.GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
		}

		public void LightsOff()
		{
			this.gameObject.GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
		}

		private IEnumerator TimerDisableLight()
		{
			LightsOn();
			yield return new WaitForSeconds(0.7f);
			LightsOff();
		}

		private void StartLightTimer()
		{
			StartCoroutine(TimerDisableLight());
		}

		/// <summary>
		/// Moves a fraction deltaTime × 10 of the remaining gap each frame, about 0.17 at 60 fps;
		/// Mathf.Lerp clamps, so a frame of 0.1 s or longer lands exactly on the target.
		/// </summary>
		private void AnimateTo(float targetValue)
		{
			float interpolate = Time.deltaTime * m_animationSpeed;
			Vector3 pos = transform.localPosition;
			var targetPos = Mathf.Lerp(pos.x, targetValue, interpolate);
			pos = new Vector3(targetPos, pos.y, pos.z);
			transform.localPosition = pos;
		}

		private IEnumerator PressAnimation()
		{
			m_animationRunning = true;

			Vector3 pos = transform.localPosition;
			float targetValue = pos.x - 0.004f;

			// Because Lerp only approaches the target, the loops compare values rounded to three
			// decimals. The button moves in 0.004, waits 0.5 s, then moves out 0.004 from wherever
			// it stopped.
			while(Math.Round(transform.localPosition.x, 3) > Math.Round(targetValue, 3))
			{
				AnimateTo(targetValue);
				yield return null;
			}

			yield return new WaitForSeconds(0.5f);

			pos = transform.localPosition;
			targetValue = pos.x + 0.004f;

			while(Math.Round(transform.localPosition.x, 3) < Math.Round(targetValue, 3))
			{
				AnimateTo(targetValue);
				yield return null;
			}

			m_animationRunning = false;
		}

		public void Press()
		{
			// The light timer starts only together with a new animation, so presses during an
			// animation change nothing.
			if(!m_animationRunning)
			{

				StartLightTimer();
				StartCoroutine(PressAnimation());
			}
		}

        public void Tick()
        {
        }
    }
}
