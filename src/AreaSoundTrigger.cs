using UnityEngine;

/// <summary>
/// Defines the area that must be entered before an epicenter of sound emission changes.
/// </summary>
public class AreaSoundTrigger : MonoBehaviour
{
    /// <summary>
    /// How far the player must go inside the collider to reach full volume. Near zero (within 0.01)
    /// means full volume anywhere inside.
    /// </summary>
    public float m_falloffDistance;

    /// <summary>
    /// <see cref="AreaSound"/> that owns this trigger.
    /// </summary>
    AreaSound m_owningAreaSound;

    /// <summary>
    /// Actual collider of the trigger, as returned by the physics engine. This should not be null.
    /// </summary>
    Collider m_triggerCollider;

    /// <summary>
    /// Whether the player is currently inside the bounds of this trigger.
    /// </summary>
    bool m_playerInside;

    /// <summary>
    /// Called by Unity. Handles initializing components.
    /// </summary>
    public void Awake()
    {
        m_owningAreaSound = GetComponentInParent<AreaSound>();
        m_triggerCollider = GetComponent<Collider>();
    }

    /// <summary>
    /// Called by Unity. Handles reverting state when the trigger is disabled.
    /// </summary>
    public void OnDisable()
    {
        // Reporting the player as gone when disabled keeps the owner from keeping a trigger that
        // will never get an exit event.
        SetPlayerInside(false);
    }

    /// <summary>
    /// Changes the player inside state and informs <see cref="m_owningAreaSound"/> of the change.
    /// </summary>
    private void SetPlayerInside(bool playerInside)
    {
        if (playerInside != m_playerInside)
        {
            m_playerInside = playerInside;
            m_owningAreaSound.OnAreaSoundTriggerStateChanged(this, playerInside);
        }
    }

    /// <summary>
    /// Computes the proportion of full volume that should be provided by this trigger source,
    /// assuming the provided controller is inside the trigger.
    /// </summary>
    public float ComputeVolumeFactor(Collider listenerCollider)
    {
        if (AreaSound.AreEqual(m_falloffDistance, 0.0f, 0.01f))
        {
            return 1.0f;
        }
        Vector3 collisionVector;
        float penetrationDistance;
        // Colliders are passed with their current world rotations. Penetration
        // depth is turned into a volume, e.g. 0.5 deep with a falloff of 2 gives 0.25.
        if (Physics.ComputePenetration(listenerCollider, listenerCollider.transform.position, listenerCollider.transform.rotation,
            m_triggerCollider, m_triggerCollider.transform.position, m_triggerCollider.transform.rotation, out collisionVector, out penetrationDistance))
        {
            return Mathf.Clamp(penetrationDistance / m_falloffDistance, 0.0f, 1.0f);
        }

        return 0.0f;
    }

    // ---------------------------------------------
    // UNITY

    /// <summary>
    /// Called by Unity. Marks the player as inside the trigger.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        SetPlayerInside(true);
    }

    /// <summary>
    /// Called by Unity. Marks the player as no longer inside the trigger.
    /// </summary>
    public void OnTriggerExit(Collider other)
    {
        SetPlayerInside(false);
    }
}
