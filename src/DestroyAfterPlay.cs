using UnityEngine;

/// <summary>
/// Provides a way to destroy a game object after its audio source has finished playing.
/// </summary>
public class DestroyAfterPlay : MonoBehaviour
{
    /// <summary>
    /// Audio source to observe.
    /// </summary>
    private AudioSource m_source;

    /// <summary>
    /// Called by Unity. Used to grab a reference to the current source component.
    /// </summary>
    private void Awake()
    {
        m_source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Called by Unity. Used to destroy the containing game object when the source has finished playing.
    /// </summary>
    private void Update()
    {
        // Checks every frame. A source that has not started yet, or is paused, also counts as
        // finished and the object is destroyed.
        if (!m_source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
