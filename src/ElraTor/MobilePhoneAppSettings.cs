/*
 * Settings app that shows two toggles bound to the esports easy-mode settings. A toggle that is on
 * means the feature is enabled, so each stored flag is the inverse of its toggle. OnStartShowing
 * copies the stored flags into the toggles with m_initialising set, so OnMuteChange or
 * OnVibrateChange, if invoked during that copy, skip their sounds. User changes play the cancel
 * sound when disabling a feature, and otherwise a confirming sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class MobilePhoneAppSettings : MobilePhoneAppBase
    {
        public Toggle m_phoneMuteToggle;
        public Toggle m_phoneVibrateToggle;
        EsportsStoryDLC.EsportsProgression.EasyModeSettings m_settings;
        bool m_initialising = false;

        public override void OnStartShowing()
        {
            base.OnStartShowing();

            m_initialising = true;

            // Fetched on first showing and reused afterwards.
            if (m_settings == null)
            {
                m_settings = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EasyModeData;
            }

            m_phoneMuteToggle.isOn = !m_settings.m_phoneMuted;
            m_phoneVibrateToggle.isOn = !m_settings.m_phoneVibrateDisabled;

            m_initialising = false;
        }

        public override bool ShouldShowBackButton()
        {
            return false;
        }

        public override void OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            m_mobilePhone.OnHomeButtonPressed();
        }

        public void OnMuteChange(bool _newValue)
        {
            // For example, turning the toggle off passes false, which stores m_phoneMuted as true
            // and plays the cancel sound.
            m_settings.m_phoneMuted = !_newValue;

            if(!m_initialising)
            {
                if (m_settings.m_phoneMuted)
                {
                    MobilePhone.PlayCancelSound();
                }
                else
                {
                    // Unmuting plays the new-message sound as a preview.
                    SceneOnlySingleton<EsportsStoryDLC>.Instance.PlayNewPhoneMessageSound();
                }
            }
        }

        public void OnVibrateChange(bool _newValue)
        {
            m_settings.m_phoneVibrateDisabled = !_newValue;

            if (!m_initialising)
            {
                if (m_settings.m_phoneVibrateDisabled)
                {
                    MobilePhone.PlayCancelSound();
                }
                else
                {
                    MobilePhone.PlaySelectSound();
                }
            }
        }
    }
}
