/*
 * Career-mode exit door: it waits for the game mode, stays active only in career or an ElraTor
 * DLC, and offers either an end-of-day action or, while something is carried, an inactive prompt
 * to drop it.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using System.Collections;

public class WorkshopDoor : MonoInteractable
{
    public Transform m_entryPoint;

    private SoundPlayer m_soundPlayer;

    void Start()
    {
        m_soundPlayer = SoundPlayer.Get();
        StartCoroutine(DisableInFreebuild());
    }
    
    IEnumerator DisableInFreebuild()
    {
        // Also waits for the GameController itself to exist, not just for the mode to be set.
        while (!GameController.Get() || GameController.Get().m_gameMode == GameMode.NOT_SET)
        {
            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(GameController.Get().m_gameMode == GameMode.CAREER || GameController.IsElraTorDLC());
    }

    public override List<WorldInteraction> GetInteractions()
    {
        var interactions = new List<WorldInteraction>();

        if (WorkshopController.Get().AreHandsFree())
        {
            // Opens the day summary and plays a door sound at this door's position.
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.DOOR, WorldInteraction.Control.DEFAULT, () =>
            {
                WorkshopUI.m_daySummary.Activate();
                m_soundPlayer.PlaySoundAtSource(m_soundPlayer.m_doorOpenSounds, transform);
            }));
        }
        else
        {
            // Control.NONE with a null action, so the prompt only tells the player to put down
            // what they carry.
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.DROP_TO_INTERACT,
                                                  WorldInteraction.Control.NONE, null));
        }

        return interactions;
    }
}
