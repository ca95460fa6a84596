/*
 * Keeps an assigned group of sounds playing at this object's position: each frame it asks the
 * shared SoundPlayer to play them at its transform, and does nothing while none is assigned.
 */
using UnityEngine;

public class SceneSound : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Any GameObject that contains one or more child GameObject with AudioSource components attached to them; e.g. any of the objects referenced by SoundPlayer.")]
    private Transform m_sound;

    private SoundPlayer m_player;

	void Start () 
    {
        m_player = SoundPlayer.Get();
	}
	
	void Update ()
    {
        if (m_sound != null)
        {
            m_player.PlaySoundContinouslyAtSource(m_sound, transform);
        }
	}
}
