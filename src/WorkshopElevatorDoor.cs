/*
 * Interactable elevator door that teleports an empty-handed player to m_teleportPoint. The prompt
 * starts a coroutine that disables input, locks the player, opens the door and fades out. After
 * two seconds it moves the player, fades back in and restores control.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;

public class WorkshopElevatorDoor : MonoInteractable
{
    [SerializeField]
    private Transform   m_teleportPoint;

    [SerializeField]
    private Animator    m_doorAnimator;

    [SerializeField]
    private Transform   m_soundToPlay;
    
    private PlayerController    m_playerController;

    private SoundPlayer m_soundPlayer;

    // Use this for initialization
    void Start()
    {
        // Taken from the WorkshopController, whose Awake has to have run before this Start for the
        // reference to be set.
        m_playerController = WorkshopController.Get().PlayerController;
        m_soundPlayer = SoundPlayer.Get();
    }

    public override System.Collections.Generic.List<WorldInteraction> GetInteractions()
    {
        var interactions = new System.Collections.Generic.List<WorldInteraction>();

        if (WorkshopController.Get().AreHandsFree())
        {
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.GBA_ELEVATOR, WorldInteraction.Control.DEFAULT, () =>
            {
                m_soundPlayer.Play2DSound(m_soundPlayer.m_tactileButton);

                StartCoroutine(TeleportPlayer());
            }));
        }
        else
        {
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.DROP_TO_INTERACT,
                                                  WorldInteraction.Control.NONE, null));
        }

        return interactions;
    }

    /// <summary>
    /// Reports false while TeleportPlayer has input disabled, true otherwise.
    /// </summary>
    public override bool WhileSelected()
    {
        return PCBSInput.m_isInputEnabled == true;
    }

    IEnumerator TeleportPlayer()
    {
        PCBSInput.m_isInputEnabled = false;

        m_playerController.LockCameraAndMovement(true);
        m_doorAnimator.SetTrigger("Open");
        PCBS.Singleton<PCBS.ScreenFade>.Instance.FadeOut(1.0f);
        if (m_soundToPlay)
        {
            m_soundPlayer.PlaySoundAtSource(m_soundToPlay, transform);
        }
        // Two seconds outlasts the one-second fade, so the screen is dark before the player is
        // moved.
        yield return new WaitForSeconds(2.0f);

        // Teleport Player
        WorkshopController.Get().PlayerController.SetPosition(m_teleportPoint, true, true);

        PCBS.Singleton<PCBS.ScreenFade>.Instance.FadeIn(1.0f);

        // Unlocked in the reverse order of locking: player controller first, then global input.
        m_playerController.LockCameraAndMovement(false);
        PCBSInput.m_isInputEnabled = true;
        yield return null;
    }
}
