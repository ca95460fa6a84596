/*
 * Gives the offsite exit door its single in-world action: with free hands the player can return to
 * the office, otherwise they are told to drop what they are holding.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class ITSupportOffsiteDoor : MonoInteractable
    {
        private SoundPlayer m_soundPlayer;

        void Start()
        {
            // Cached once so that the interaction callback can play the door sound.
            m_soundPlayer = SoundPlayer.Get();
        }

        public override List<WorldInteraction> GetInteractions()
        {
            List<WorldInteraction> ret = new List<WorldInteraction>();

            if (WorkshopController.Get().AreHandsFree() == true)
            {
                ret.Add(new WorldInteraction("InWorldActions/RETURN_TO_OFFICE".Localized(), WorldInteraction.Control.DEFAULT, () =>
                {
                    // A null job makes ITSupportGoOffsiteState take the player back to the office.
                    GameController.Get().SetCurrentStateAndClearPrevious(new ITSupportGoOffsiteState(null));
                    m_soundPlayer.PlaySoundAtSource(m_soundPlayer.m_doorOpenSounds, transform);

                }));
            }
            else
            {
                // Control.NONE with no callback shows the prompt without offering any action.
                ret.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.DROP_TO_INTERACT, WorldInteraction.Control.NONE, null));
            }

            return ret;
        }
    }
}
