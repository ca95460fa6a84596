/*
 * Lets the player bash a printer. Start adds disabled outline components to each mesh under the
 * bash area and finds the parent workstation and a child animator. SmashPrinter plays a sound,
 * checks achievements and starts a coroutine. That coroutine shakes the bash area's parent for a
 * set time, puts it back and then calls the workstation's UpdateBashPrinter. While the coroutine
 * runs, m_animationRunning blocks Press and SmashPrinter, and TurnOffFist stops it early and
 * clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using cakeslice;
using UnityEngine;

namespace ElraTor
{
	public class ITSupportBash : MonoBehaviour, ISelectable
	{
		public Transform m_bashArea;

		public float m_animationSpeed;
		/// <summary>
		/// Stays set through the whole shake, including its trailing 0.1 second wait.
		/// </summary>
		bool m_animationRunning;

		public float m_bashAnimationLength = 2.0f;

		CustomOutline[] m_outline;
		ITSupportPrinterWorkstation m_owner;
		Animator m_fistBashAnimator;

		Coroutine m_bashCoroutine;

		/// <summary>
		/// Each axis offset is sin(Time.time * speed) * intensity, so speed sets how fast and
		/// intensity how far the printer moves on that axis, and zero intensity keeps it still.
		/// </summary>
		public float m_xShakeSpeed = 1.0f;
		public float m_xShakeIntensity = 1.0f;

		public float m_yShakeSpeed = 1.0f;
		public float m_yShakeIntensity = 1.0f;

		public float m_zShakeSpeed = 1.0f;
		public float m_zShakeIntensity = 1.0f;

		private void Start()
		{
			// Without a bash area no setup runs, so the outlines, owner and animator stay null.
			if (m_bashArea != null)
			{
				MeshRenderer[] children = m_bashArea.GetComponentsInChildren<MeshRenderer>();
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
					Debug.LogError("ITSupportBash: Assigned power switch object does not have a MeshRenderer");
				}

				m_owner = GetComponentInParent<ITSupportPrinterWorkstation>();
				if (m_owner == null)
				{
					Debug.LogError("ITSupportBash: Owner workstation is not assigned");
				}

				m_fistBashAnimator = gameObject.GetComponentInChildren<Animator>();
				if (m_fistBashAnimator == null)
				{
					Debug.LogError("ITSupportBash: Cannot find animator component");
				}

			}
		}

		public List<WorldInteraction> GetInteractions()
		{
			List<WorldInteraction> result;

			List<WorldInteraction> worldInteractions = new List<WorldInteraction>();
			worldInteractions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.BASH, WorldInteraction.Control.DEFAULT, null));
			result = worldInteractions;

			return result;
		}

		IEnumerator PressAnimation()
		{
			m_animationRunning = true;
			bool timerIsRunning = true;
			float remainingTime = m_bashAnimationLength;
			// Saved so the shake is an offset around the resting position and can be undone
			// exactly.
			Vector3 savedPrinterPos = m_bashArea.transform.parent.localPosition;
			while (timerIsRunning)
			{
				// The frame in which the timer reaches zero still shakes, and one more frame
				// follows, so the shake lasts slightly longer than m_bashAnimationLength.
				if (remainingTime > 0)
				{
					remainingTime -= Time.deltaTime;
				}
				else
				{
					timerIsRunning = false;
				}

				float shakeX = savedPrinterPos.x + Mathf.Sin(Time.time * m_xShakeSpeed) * m_xShakeIntensity;
				float shakeY = savedPrinterPos.y + Mathf.Sin(Time.time * m_yShakeSpeed) * m_yShakeIntensity;
				float shakeZ = savedPrinterPos.z + Mathf.Sin(Time.time * m_zShakeSpeed) * m_zShakeIntensity;

				m_bashArea.transform.parent.localPosition = new Vector3(shakeX, shakeY, shakeZ);

				yield return null;
			}

			m_bashArea.transform.parent.localPosition = savedPrinterPos;

			m_owner.UpdateBashPrinter();

			yield return new WaitForSeconds(0.1f);
			m_animationRunning = false;
			m_fistBashAnimator.SetInteger("State", 1);

			m_bashCoroutine = null;
		}

		public void SmashPrinter()
		{
			if (!m_animationRunning)
			{
				m_fistBashAnimator.SetInteger("State", 1);
				m_bashCoroutine = StartCoroutine(PressAnimation());
				
				SoundPlayer.Get().PlaySoundAtSource(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_printerBash , transform);
				ITSupportAchievements.CheckPrinterAchievements();
			}
		}

		public void Press()
		{
			// Only sets animator state 2; the shake starts when SmashPrinter is called, as
			// ITSupportInvokeBashAnimation does.
			if (!m_animationRunning)
			{
				m_fistBashAnimator.SetInteger("State", 2);
			}
		}

		public void SetHighlighted(bool highlighted)
		{
			// Only the colour changes here, so outlines show only while SetSelected has enabled
			// them.
			for (int i = 0; i < m_outline.Length; i++)
			{
				m_outline[i].color = (highlighted) ? CustomOutline.NOT_REMOVABLE : CustomOutline.REMOVABLE;
			}
		}

		public void SetSelected(bool selected, bool showBlockingState)
		{
			for (int i = 0; i < m_outline.Length; i++)
			{
				m_outline[i].enabled = selected;
				m_outline[i].color = CustomOutline.REMOVABLE;
			}
		}

		public void TurnOffFist()
		{
			m_fistBashAnimator.SetInteger("State", 0);
			m_fistBashAnimator.SetTrigger("ImmediateOff");

			// A shake stopped here does not put the printer back at its saved position and does
			// not call UpdateBashPrinter.
			if (m_bashCoroutine != null)
			{
				StopCoroutine(m_bashCoroutine);
				m_animationRunning = false;
				m_bashCoroutine = null;
			}
		}
	}
}
