/*
 * Holds at most one post-it and offers the in-world actions for it. A player can pick a note up
 * from a board slot, place a carried one where CanDrop allows, or take and return blank auction
 * notes at the pad. From Start until OnDestroy it listens to the workshop controller's pick-up and
 * drop events to show or hide its drop indicator.
 */
using System.Collections.Generic;
using UnityEngine;

// A place for one post-it: on the whiteboard, on a bench (m_benchSlot, which handles it) or the PC
// bay pad (m_isAuctionSlot), which hands out blank auction notes.
public class PostItSlot : MonoInteractable
{
    public BenchSlot m_benchSlot;
    public bool m_isAuctionSlot;
    // Shown while the carried post-it could be dropped here.
    public GameObject m_dropIndicator;
    /// <summary>
    /// The note now on this slot, or null when it is empty; AddPostIt replaces it and Clear
    /// destroys it.
    /// </summary>
    private PostIt m_postIt;

    void Start()
    {
        WorkshopController ctrl = WorkshopController.Get();
        if (ctrl)
        {
            // Subscribed here and removed in OnDestroy, so the controller does not call back into
            // a destroyed slot.
            ctrl.OnPickUpPostIt += ShowDrop;
            ctrl.OnDropPostIt += ShowDrop;
        }
        // Starts with the indicator hidden, as if nothing were carried.
        ShowDrop(null);
    }

    void OnDestroy()
    {
        WorkshopController ctrl = WorkshopController.Get();
        if (ctrl)
        {
            ctrl.OnPickUpPostIt -= ShowDrop;
            ctrl.OnDropPostIt -= ShowDrop;
        }
    }

    private void ShowDrop(PostIt carried)
    {
        if (m_dropIndicator)
        {
            // Unity's implicit bool on the PostIt makes a null or destroyed note hide the
            // indicator.
            m_dropIndicator.SetActive(carried && CanDrop(carried));
        }
    }

    public void AddPostIt(PostIt postIt, bool playSound = false)
    {
        // Clear destroys any note already here, so adding never leaves two notes parented to one
        // slot.
        Clear();
        m_postIt = postIt;
        postIt.transform.SetParent(transform, false);
        postIt.transform.localPosition = Vector3.zero;
        postIt.transform.localRotation = Quaternion.identity;
        if (playSound && SoundPlayer.Get())
        {
            SoundPlayer.Get().PlaySoundAtSource(SoundPlayer.Get().m_plasticClipSounds, transform);
        }
    }

    // A job note goes on a free board slot or on a bench without a job; an auction note only on a
    // bench holding a PC of the player's own.
    public bool CanDrop(PostIt postIt)
    {
        // An occupied slot takes nothing, and the auction pad never accepts a dropped note.
        if (m_postIt || m_isAuctionSlot)
        {
            return false;
        }
        if (postIt.IsAuction())
        {
            // Example: an auction note over a bench with a case and jobID 0 passes, an empty bench
            // or one with a job fails, and a board slot without a bench fails.
            return m_benchSlot && m_benchSlot.GetCaseInSlot() && m_benchSlot.m_status.jobID == 0;
        }
        return !m_benchSlot || m_benchSlot.m_status.jobID == 0;
    }

    public void Clear()
    {
        if (m_postIt)
        {
            Destroy(m_postIt.gameObject);
        }
        m_postIt = null;
    }

    public int GetJobId()
    {
        // Auction notes and notes without a job give 0, the same value as an empty slot.
        return m_postIt && !m_postIt.IsAuction() && m_postIt.GetJob() != null ? m_postIt.GetJob().GetId() : 0;
    }

    public override List<WorldInteraction> GetInteractions()
    {
        List<WorldInteraction> interactions = new List<WorldInteraction>();
        WorkshopController ctrl = WorkshopController.Get();
        PostIt carried = ctrl.GetCarriedPostIt();
        // Bench-slot notes get no actions from here.
        if (m_benchSlot)
        {
            return interactions;
        }
        if (m_isAuctionSlot)
        {
            // With empty hands and the PC bay unlocked the player gets a fresh blank note;
            // otherwise a carried auction note can be put back.
            if (ctrl.AreHandsFree() && CareerStatus.Get().UnlockedPCBay())
            {
                interactions.Add(new WorldInteraction("InWorldActions/PICK_UP_AUCTION".Localized(), WorldInteraction.Control.DEFAULT, () => ctrl.PickUpPostIt(ctrl.m_postItPrefab.InstantiateAuction(null))));
            }
            else if (carried && carried.IsAuction())
            {
                interactions.Add(new WorldInteraction("InWorldActions/PUT_BACK_AUCTION".Localized(), WorldInteraction.Control.DEFAULT, () =>
                {
                    ctrl.DropPostIt(this);
                    // Putting a note back discards it, since the pad keeps no notes.
                    Destroy(carried.gameObject);
                }));
            }
        }
        else if (m_postIt && ctrl.AreHandsFree())
        {
            interactions.Add(new WorldInteraction("InWorldActions/PICK_UP_POST_IT".Localized(), WorldInteraction.Control.DEFAULT, () =>
            {
                // The slot lets go of the note before handing it over, so a later Clear cannot
                // destroy the note now in hand.
                PostIt postIt = m_postIt;
                m_postIt = null;
                ctrl.PickUpPostIt(postIt);
            }));
        }
        else if (carried && CanDrop(carried))
        {
            interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.PLACE_POST_IT, WorldInteraction.Control.DEFAULT, () =>
            {
                ctrl.DropPostIt(this);
                AddPostIt(carried, true);
            }));
        }
        return interactions;
    }
}
