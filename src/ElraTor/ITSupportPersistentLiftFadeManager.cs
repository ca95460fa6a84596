using System.Collections;

using PCBS;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	/// <summary>
	/// Handles the persistent behaviour of the fade black panel.
	/// </summary>
	public class ITSupportPersistentLiftFadeManager : Singleton<ITSupportPersistentLiftFadeManager>
	{
		/// <summary>
		/// A reference to the full screen background image.
		/// </summary>
		public Image m_background;

		/// <summary>
		/// The time that it takes for the image to fade between states.
		/// </summary>
		private const float TRANSITION_DURATION = 1.5f;

		/// <summary>
		/// A reference to the transform parent of the background image, which is the 'root' of the UI.
		/// </summary>
		GameObject m_backgroundUiRoot;

		/// <summary>
		/// Sets up the singleton and finds the background root.
		/// </summary>
		protected override void Awake()
		{
			// Kept across scene loads so the black panel stays up through the level reload.
			m_nonPersistent = false;
			base.Awake();

			m_backgroundUiRoot = m_background.transform.parent.gameObject;
		}

		/// <summary>
		/// Sets image to specified alpha.
		/// </summary>
		private void SetImageAlpha(Image image, float a)
		{
			Color c = image.color;
			c.a = a;
			image.color = c;
		}

		/// <summary>
		/// Set the alpha value of an image.
		/// </summary>
		private void SetAlpha(float a, bool fadeUp)
		{
			// Always writes black with alpha a, replacing any tint set on the image.
			Color c = new Color(0, 0, 0, a);

			m_background.color = c;

			if (!fadeUp)
			{
				// Writes the same alpha as the line above, so both branches end with the same
				// color.
				SetImageAlpha(m_background, a);
			}
		}

		/// <summary>
		/// Fade image.
		/// </summary>
		public IEnumerator FadeImage(float from, float to)
		{
			SetAlpha(from, to > from);
			float t = 0.0f;
			while (t < 1f)
			{
				// Steps after rendering and uses unscaled time, so the fade still runs if
				// timeScale is 0; 1.5 seconds at 60 fps takes about 90 steps.
				yield return new WaitForEndOfFrame();
				t += Time.unscaledDeltaTime / TRANSITION_DURATION;
				SetAlpha(from + t * (to - from), to > from);
			}

			// The last step can overshoot 1, so the exact target alpha is set at the end.
			SetAlpha(to, to > from);
		}

		/// <summary>
		/// Changes the active state of the visibility of the black background image between visible and hidden.
		/// </summary>
		public void SetFadeBackgroundEnabled(bool isEnabled)
		{
			// Change the active status of the image's parent, which is the 'root'
			m_backgroundUiRoot.SetActive(isEnabled);
		}

		/// <summary>
		/// Sets only alpha and keeps the image color; used to force full black around reloads.
		/// </summary>
		public void SetImageAlpha(float alpha)
		{
			SetImageAlpha(m_background, alpha);
		}
	}
}
