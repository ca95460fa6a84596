/*
 * Switches this object's post-processing profile between a lights-on and a lights-off profile,
 * following the game controller's light state and re-evaluated whenever any light switch is
 * clicked. Current profiles start as the inspector defaults. ApplyLightProfiles can override them,
 * where a null argument keeps the existing profile, and ResetLightProfiles restores the defaults.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

namespace PCBS
{
    public class CheckWorkshopLights : MonoBehaviour
    {
        public PostProcessingProfile m_fxProfileLightsOn;
        public PostProcessingProfile m_fxProfileLightsOff;

        PostProcessingProfile m_currentLightsOnPF = null;
        PostProcessingProfile m_currentLightsOffPF = null;
        PostProcessingBehaviour m_postpro = null;

        GameController m_gameCtrl = null;

        void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so a disabled object gets no callbacks;
            // the direct call syncs the profile on enable.
            LightSwitch.OnClickedLightSwitch += OnClickedLightSwitch;

            if (m_gameCtrl == null)
            {
                m_gameCtrl = GameController.Get();
            }

            if (m_postpro == null)
            {
                m_postpro = GetComponent<PostProcessingBehaviour>();
            }

            OnClickedLightSwitch();
        }

        void Awake()
        {
            if (m_currentLightsOnPF == null)
            {
                m_currentLightsOnPF = m_fxProfileLightsOn;
            }

            if (m_currentLightsOffPF == null)
            {
                m_currentLightsOffPF = m_fxProfileLightsOff;
            }
        }

        void OnDisable()
        {
            LightSwitch.OnClickedLightSwitch -= OnClickedLightSwitch;
        }

        void OnClickedLightSwitch()
        {
            UpdateLights();
        }

        public void UpdateLights()
        {
            // The check covers the inspector defaults, not the current overrides, which can differ
            // after ApplyLightProfiles.
            if (m_gameCtrl != null
             && m_postpro != null
             && m_fxProfileLightsOn != null
             && m_fxProfileLightsOff != null)
            {
                m_postpro.profile = m_gameCtrl.IsLightsOn ? m_currentLightsOnPF : m_currentLightsOffPF;
            }
        }

        public void ApplyLightProfiles(PostProcessingProfile lightsOn, PostProcessingProfile lightsOff)
        {
            SetLightsOn(lightsOn);
            SetLightsOff(lightsOff);
            UpdateLights();
        }

        public void ResetLightProfiles()
        {
            ApplyLightProfiles(m_fxProfileLightsOn, m_fxProfileLightsOff);
        }

        private void SetLightsOn(PostProcessingProfile lightsOn)
        {
            // A null or destroyed profile converts to false, keeping the current one.
            if (lightsOn)
            {
                m_currentLightsOnPF = lightsOn;
            }

        }

        private void SetLightsOff(PostProcessingProfile lightsOff)
        {
            if (lightsOff)
            {
                m_currentLightsOffPF = lightsOff;
            }
        }
    }

}
