/*
 * Runs one fade of a CanvasGroup's alpha at a time. StartFade records the type and duration,
 * Update advances the fade with unscaled time and maps progress through an animation curve, and a
 * coroutine can wait until the fade ends.
 */
using UnityEngine;
using System.Collections;

namespace ElraTor
{
    public class ScreenFadeManager : MonoBehaviour
    {
        public enum FadeType
        {
            FadeToBlack = 0,
            FadeFromBlack
        }

        class SingleFade
        {
            public FadeType m_type = FadeType.FadeToBlack;
            public float m_totalTime = -1.0f;
            /// <summary>
            /// -1 means no fade is running; StartFade sets it to 0, and Update sets it back to -1
            /// once time reaches the total.
            /// </summary>
            public float m_currTime = -1.0f;

            public bool IsFadeComplete() { return m_currTime == -1.0f; }
        }

        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [SerializeField]
        private AnimationCurve m_fadeCurve;

        private SingleFade m_currFade = new SingleFade();

        /// <summary>
        /// Calling this during a fade replaces that fade and restarts from zero.
        /// </summary>
        public void StartFade(FadeType _type, float _time)
        {
            m_currFade.m_type = _type;
            m_currFade.m_totalTime = _time;
            m_currFade.m_currTime = 0.0f;
        }

        public IEnumerator StartFadeAndWaitForCompletion(FadeType _type, float _time)
        {
            StartFade(_type, _time);
            while (!m_currFade.IsFadeComplete())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        public bool IsFading()
        {
            // Reads the visible alpha, not the fade state, so it reports whether the overlay
            // shows, which can still hold after a fade has ended.
            return m_canvasGroup.alpha > 0.01f;
        }

        void Update()
        {
            if (!m_currFade.IsFadeComplete())
            {
                //Determine Progress
                m_currFade.m_currTime = m_currFade.m_currTime + Time.unscaledDeltaTime;
                m_currFade.m_currTime = Mathf.Clamp(m_currFade.m_currTime, 0, m_currFade.m_totalTime);
                // Example: 0.5 s into a 2 s fade, progress is 0.25; FadeFromBlack flips it to 0.75
                // before the curve.
                float alphaValue = m_currFade.m_currTime / m_currFade.m_totalTime;

                //Reverse if fading out.
                if (m_currFade.m_type == FadeType.FadeFromBlack)
                {
                    alphaValue = 1.0f - alphaValue;
                }

                m_canvasGroup.alpha = m_fadeCurve.Evaluate(alphaValue);

                if (m_currFade.m_currTime >= m_currFade.m_totalTime)
                {
                    m_currFade.m_currTime = -1.0f;
                }
            }
        }
    }
}
