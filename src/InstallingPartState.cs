/*
 * Animates a component into or out of its slot, then updates the build and returns to the previous
 * state. The public constructor installs. UninstallState builds the reverse run for a component
 * already in place. OnStateEnter sets the start and end poses once. HandleInput advances the timer
 * each frame and calls Move. At the end it clears the installing flags, runs FinishInstall or
 * FinishUninstall exactly once and calls ctrl.GoToPreviousState. Combos are chained across runs
 * through state on ctrl: LastComponentInstalled, selectedItem, UninstalledSlots and
 * NextComponentToUninstall.
 */
using System.Linq;
using UnityEngine;

// A part moving into its slot (or out of it): the part slides along the slot's install path, then the
// build, the inventory and the combo bookkeeping are updated and the bench state comes back.
public class InstallingPartState : WorkingOnComputerStateBase
{
    /// <summary>
    /// Animation length in seconds. ForceFastWork sets the timer to this value, so the first Move
    /// already puts the part at its end pose and the next frame finishes.
    /// </summary>
    private const float m_duration = 0.4f;

    private readonly PartInstance m_part;
    private readonly Slot m_slot;
    /// <summary>
    /// Set only by the uninstall constructor; whether it is set decides the removal path in
    /// OnStateEnter, HandleInput and the finish step.
    /// </summary>
    private readonly ComponentPC m_removing;
    /// <summary>
    /// The moving component: the one being removed, or the one the slot creates on enter. It stays
    /// null if creation fails.
    /// </summary>
    private ComponentPC m_component;
    private Vector3 m_from;
    private Vector3 m_to;
    private Vector3 m_fromAngles;
    private Vector3 m_toAngles;
    private float m_time;
    /// <summary>
    /// Stops the finish step from running twice and stops a later OnStateEnter from restarting the
    /// slide.
    /// </summary>
    private bool m_done;

    public InstallingPartState(Case caseC, Camera camera, PartInstance part, Slot slot)
        : base(caseC, camera)
    {
        m_part = part;
        m_slot = slot;
    }

    private InstallingPartState(Case caseC, Camera camera, ComponentPC comp)
        : base(caseC, camera)
    {
        m_removing = comp;
        m_part = comp.GetPartInstance();
        m_slot = comp.GetComponentInParent<Slot>();
    }

    public static State UninstallState(Case caseC, Camera camera, ComponentPC comp)
    {
        return new InstallingPartState(caseC, camera, comp);
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        // A second OnStateEnter must not spawn another copy or reset the start and end poses.
        if (m_component || m_done)
        {
            return;
        }
        // Only slots with a rotating install turn the part; for other slots the start and end
        // angles are equal, so the angle Lerp changes nothing.
        bool hinge = m_slot && m_slot.RotatingInstall();
        if (m_removing)
        {
            m_component = m_removing;
            m_from = m_component.transform.position;
            // Without a slot the start and end positions coincide, so the part does not move.
            m_to = m_slot ? m_slot.GetUninstallPosition() : m_from;
            m_fromAngles = m_component.transform.localEulerAngles;
            m_toAngles = hinge ? m_slot.GetUninstallRotation() : m_fromAngles;
        }
        else
        {
            // The slot creates the part already seated, so its current pose is the end point and
            // the slot's uninstall pose is the start.
            m_component = m_slot.InstantiatePart(m_part);
            if (!m_component)
            {
                // m_component stays null here, so the first HandleInput skips the animation and
                // FinishInstall and just returns to the previous state.
                return;
            }
            m_to = m_component.transform.position;
            m_from = m_slot.GetUninstallPosition();
            m_toAngles = m_component.transform.localEulerAngles;
            m_fromAngles = hinge ? m_slot.GetUninstallRotation() : m_toAngles;
        }
        // Flags every IInstallingState child for the length of the slide; HandleInput clears the
        // flags before the bookkeeping runs.
        foreach (IInstallingState s in m_component.GetComponentsInChildren<IInstallingState>())
        {
            s.SetInstalling(true);
        }
        if (ctrl.ForceFastWork)
        {
            m_time = m_duration;
        }
        // Moves the new part to its start pose at once, so it never shows seated for a frame
        // before sliding.
        Move();
    }

    protected override void HandleInput()
    {
        if (m_done)
        {
            return;
        }
        if (m_component)
        {
            // Uses scaled time, so the slide pauses while Time.timeScale is zero.
            m_time += Time.deltaTime;
            Move();
            if (m_time < m_duration)
            {
                return;
            }
            foreach (IInstallingState s in m_component.GetComponentsInChildren<IInstallingState>())
            {
                s.SetInstalling(false);
            }
        }
        // Set before the finish calls so no later frame can repeat them.
        m_done = true;
        if (m_removing)
        {
            FinishUninstall();
        }
        else if (m_component)
        {
            FinishInstall();
        }
        ctrl.GoToPreviousState();
    }

    private void Move()
    {
        if (!m_component)
        {
            return;
        }
        // SmoothStep clamps its input and eases in and out. At m_time 0.1 of 0.4, t is 0.15625; at
        // 0.2, t is 0.5.
        float t = Mathf.SmoothStep(0f, 1f, m_time / m_duration);
        m_component.transform.position = Vector3.Lerp(m_from, m_to, t);
        m_component.transform.localEulerAngles = Vector3.Lerp(m_fromAngles, m_toAngles, t);
    }

    private void FinishInstall()
    {
        CareerStatus career = CareerStatus.Get();
        // The part is removed from the inventory only if it came from there.
        bool fromInventory = career && career.GetInventory().Contains(m_part);
        if (fromInventory)
        {
            career.RemoveItemFromInventory(m_part);
        }
        ComponentPC last = ctrl.LastComponentInstalled;
        // Links back to the previous component when that one named this part as the next in its
        // combo; uninstalling follows this link backward.
        if (last && last.NextPartIdInCombo == m_part.GetPartId())
        {
            m_component.PreviousComponentInCombo = last;
        }
        ctrl.LastComponentInstalled = m_component;
        if (!string.IsNullOrEmpty(m_component.NextPartIdInCombo))
        {
            ctrl.selectedItem = new PartInstance(m_component.NextPartIdInCombo);
        }
        else if (ctrl.selectedItem == m_part || (last && ctrl.selectedItem != null && last.NextPartIdInCombo == ctrl.selectedItem.GetPartId()))
        {
            // When the placed part, or the part the previous combo expected, was selected, this
            // selects another inventory copy with the same id. If there is no copy, or the part
            // did not come from the inventory, it selects nothing.
            ctrl.selectedItem = fromInventory ? career.GetInventory().FirstOrDefault(p => p.GetPartId() == m_part.GetPartId()) : null;
        }
        m_case.OnChangePart(m_component.gameObject);
        m_case.UpdateGameStatus();
        if (SoundPlayer.Get())
        {
            SoundPlayer.Get().PlaySoundAtSource(SoundPlayer.Get().m_screwSounds, m_component.transform);
        }
    }

    // Parts that stay attached to the case are left hanging in their removed pose as placeholders.
    private void FinishUninstall()
    {
        // Pushes the emptied slot, so the most recent slot is on top.
        ctrl.UninstalledSlots.Push(m_slot);
        // Inside a combo, the next removal is the part installed before this one, so a combo is
        // taken apart in reverse order.
        ctrl.NextComponentToUninstall = m_removing.IsInCombo ? m_removing.PreviousComponentInCombo : null;
        if (ctrl.LastComponentInstalled == m_removing)
        {
            // Prevents a later install from linking to a removed component.
            ctrl.LastComponentInstalled = null;
        }
        PartDesc desc = m_part.GetPart();
        if (m_slot && m_slot.leaveAttachedWhenRemoved)
        {
            // The component stays in the hierarchy as a placeholder; Motherboard.HasPower, for
            // one, treats a placeholder PSU as missing.
            m_removing.m_isPlaceholder = true;
        }
        else
        {
            // Only a standalone part or the first part of a combo goes back to the inventory, and
            // only if it is neither a sub-part nor a proxy. Later combo parts add nothing.
            if (m_removing.PreviousComponentInCombo == null && desc.m_subPart == null && !m_removing.m_isProxy && CareerStatus.Get())
            {
                CareerStatus.Get().AddItemToInventory(m_part);
            }
            // Destroyed at once rather than at frame end, so OnDestroyComponent and
            // UpdateGameStatus run on the build without the part.
            Object.DestroyImmediate(m_removing.gameObject);
            if (m_slot)
            {
                m_slot.OnDestroyComponent();
            }
        }
        m_case.UpdateGameStatus();
    }
}
