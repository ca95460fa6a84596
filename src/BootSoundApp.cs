using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The boot sound program of the in-game PC: picks the sound the OS plays as it starts (the first variant of the
// sound player's OS start sound), which the boot sound objective reads.
public class BootSoundApp : MonoBehaviour
{
    public AudioClip[] m_sounds;
    public Dropdown m_choice;

    private void OnEnable()
    {
        m_choice.ClearOptions();
        m_choice.AddOptions(m_sounds.Select(x => x.name).ToList());
        m_choice.value = Mathf.Max(0, System.Array.IndexOf(m_sounds, Source().clip));
    }

    public void OnApply()
    {
        Source().clip = m_sounds[m_choice.value];
        WorkStation.RecheckSlotOf(this);
    }

    private static AudioSource Source()
    {
        return SoundPlayer.Get().m_osStartSound.GetComponentInChildren<AudioSource>();
    }
}
