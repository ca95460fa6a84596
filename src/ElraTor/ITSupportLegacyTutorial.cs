/*
 * Routes base-game tutorial prompts to their IT Support DLC onboarding messages and shows them
 * only while the easy-mode ShowLegacyTutorial option is on. While that option is off, Show records
 * a message as seen instead of showing it. MarkDone records a message as seen without showing it.
 * Outside the IT Support DLC, Show and MarkDone both return at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class ITSupportLegacyTutorial
    {
        /// <summary>
        /// Maps a base-game tutorial id to the DLC message shown in its place. Any tutorial without
        /// an entry is ignored.
        /// </summary>
        private static Dictionary<PCBS.GameTutorial, OnboardingManager.OnboardingMessages> m_passThrough = new Dictionary<PCBS.GameTutorial, OnboardingManager.OnboardingMessages>()
        {
            { PCBS.GameTutorial.COLLECT_REWARD,       OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_COLLECT_REWARD        },
            { PCBS.GameTutorial.JOB_COMPLETE,         OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_JOB_COMPLETE          },
            { PCBS.GameTutorial.TIME_DELIVERY,        OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_TIME_DELIVERY         },
            { PCBS.GameTutorial.END_DAY,              OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_END_DAY               },
            { PCBS.GameTutorial.BUY_COMPONENTS,       OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_BUY_COMPONENTS        },
            { PCBS.GameTutorial.PARTS_ARRIVED,        OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_PARTS_ARRIVED         },
            { PCBS.GameTutorial.HIDDEN_TASKS,         OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_HIDDEN_OBJECTIVES     },
            { PCBS.GameTutorial.DIAGNOSTIC_ACCEPT,    OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_DIAGNOSTIC_ACCEPT     },
            { PCBS.GameTutorial.DIAGNOSTIC_STATE,     OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_DIAGNOSTIC_STATE      },
        };

        public static void Show(PCBS.GameTutorial tutorial)
        {
            OnboardingManager.OnboardingMessages message;
            // TryGetValue lets a tutorial that has no DLC equivalent fall through silently, with
            // no exception.
            if (m_passThrough.TryGetValue(tutorial, out message))
            {
                Show(message);
            }
        }

        public static void Show(OnboardingManager.OnboardingMessages message)
        {
            // Outside the IT Support DLC this method neither shows nor records anything.
            if (!GameController.IsITSupportDLC())
            {
                return;
            }

            ITSupportStoryDLC.ITSupportProgression m_progression = ITSupportStoryDLC.Instance.Progression;
            // The setting is read from progression on every call, so changing the toggle takes
            // effect for the next prompt.
            if (m_progression.EasyModeData.ShowLegacyTutorial)
            {
                ITSupportStoryDLC.Instance.Onboarding.TriggerMessage(message);
            }
            else
            {
                // mark message so we don't show it again if the hidden tutorial option is turned off
                if (!m_progression.GetOnboardingData().HasOnboardingMessageBeenSeen(message))
                {
                    m_progression.GetOnboardingData().SetOnboardingMessage(message);
                }
            }
        }

        /// <summary>
        /// Records the message as seen whatever ShowLegacyTutorial is set to. The seen check stops
        /// the flag from being set a second time.
        /// </summary>
        public static void MarkDone(OnboardingManager.OnboardingMessages message)
        {
            if (!GameController.IsITSupportDLC())
            {
                return;
            }

            ITSupportStoryDLC.ITSupportProgression m_progression = ITSupportStoryDLC.Instance.Progression;
            if (!m_progression.GetOnboardingData().HasOnboardingMessageBeenSeen(message))
            {
                m_progression.GetOnboardingData().SetOnboardingMessage(message);
            }
        }
    }
}
