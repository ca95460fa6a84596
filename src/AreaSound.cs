using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represents an area from which sound can be emitted. In many cases, this area is just a point, but it's sometimes useful to be able to emit
/// sounds from entire volumes.
/// 
/// In order to make sound emit from the listener's perspective, use an <see cref="AreaSoundTrigger"/>. These will cause the sound
/// to play as it the listener enters their bounds, and to fade out as they go away.
/// </summary>
public class AreaSound : MonoBehaviour
{
    [SerializeField] public AudioSource m_audioSource;

    [SerializeField, Tooltip("How long it takes to go from silence to full volume, in seconds.")]
    float m_fadeDuration;

    [SerializeField, Tooltip("Mute the music while this sound is playing. If not playing at full volume, the music is faded out in the same proportion.")]
    bool m_muteMusic = true;

    /// <summary>
    /// Below this distance from zero the volume counts as silent and the source is stopped.
    /// </summary>
    private static float VolumeFactorEpsilon = 0.0001f;

    /// <summary>
    /// Triggers which currently lead to this sound being audible.
    /// </summary>
    HashSet<AreaSoundTrigger> m_touchedTriggers;

    /// <summary>
    /// Volume at which this sound would play if it were to play at full volume.
    /// </summary>
    float m_fullVolume;

    /// <summary>
    /// Current volume as a proportion of <see cref="m_fullVolume"/>.
    /// </summary>
    float m_currentVolumeFactor;

    /// <summary>
    /// Called by Unity. Handles initializing components.
    /// </summary>
    public void Awake()
    {
        m_touchedTriggers = new HashSet<AreaSoundTrigger>();
        m_fullVolume = m_audioSource.volume;
    }

    /// <summary>
    /// Called by Unity. Handles computing current audio volume and updating it.
    /// </summary>
    public void Update()
    {
        float targetVolumeFactor = DetermineTargetVolumeFactor();
        float volumeFactorDelta = targetVolumeFactor - m_currentVolumeFactor;

        // Both kinds of input (up and down) are conveniently globally constant, so we only need to do
        // a simple difference to figure out by how much we need to go up or down.
        // Also, we clamp our speed going up or down towards the target volume to the fade duration set.
        float volumeFactorAddend = Mathf.Sign(volumeFactorDelta) * Mathf.Min(Mathf.Abs(targetVolumeFactor - m_currentVolumeFactor), Time.deltaTime / m_fadeDuration);
        m_currentVolumeFactor += volumeFactorAddend;

        float currentVolume = m_fullVolume * m_currentVolumeFactor;
        m_audioSource.volume = currentVolume * SoundPlayer.Get().Volume;
        // Music is ducked only while the volume is changing, and by the unscaled volume. At full
        // volume 1 the music is set to 0.
        if (m_muteMusic && (MusicManager.Get() != null) && (!Mathf.Approximately(volumeFactorAddend, 0.0f)))
        {
            MusicManager.Get().SetGameplayVolume(1 - currentVolume);
        }

        if (AreEqual(m_currentVolumeFactor, 0.0f, VolumeFactorEpsilon))
        {
            if (m_audioSource.isPlaying)
            {
                m_audioSource.Stop();
            }
        }
        else if (!m_audioSource.isPlaying)
        {
            m_audioSource.Play();
        }
    }

    /// <summary>
    /// Determines the target volume factor based on the triggers currently touched.
    /// </summary>
    float DetermineTargetVolumeFactor()
    {
        // Note: this would be cheaper if we had a dirty flag. However, it's a value that
        // we'd need to recompute on player collider move or on trigger change on both sides,
        // and due to the overlapping regions, we'd end up having to recompute many multiple times
        // before settling on an answer.

        float maxTriggerVolumeFactor = 0.0f;
        // The loudest trigger wins; overlapping triggers do not add together.
        CharacterController playerController = WorkshopController.Get().PlayerController.CharacterController;
        foreach (AreaSoundTrigger trigger in m_touchedTriggers)
        {
            float triggerVolumeFactor = trigger.ComputeVolumeFactor(playerController);
            if (triggerVolumeFactor > maxTriggerVolumeFactor)
            {
                maxTriggerVolumeFactor = triggerVolumeFactor;
            }
        }
        return maxTriggerVolumeFactor;
    }

    public static bool AreEqual(float a, float b, float epsilon)
    {
        return Mathf.Abs(a - b) < epsilon;
    }

    /// <summary>
    /// Called whenever an area sound trigger's state changes.
    /// </summary>
    public void OnAreaSoundTriggerStateChanged(AreaSoundTrigger areaSoundTrigger, bool playerInside)
    {
        if (playerInside)
        {
            m_touchedTriggers.Add(areaSoundTrigger);
        }
        else
        {
            m_touchedTriggers.Remove(areaSoundTrigger);
        }
    }
}
