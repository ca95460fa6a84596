/*
 * Plays sound effects and scales every tracked sound by one global volume. Each sound field is a
 * group Transform whose children carry AudioSource variants. A play call picks one child at
 * random, clones it under a source transform, and records the clone with its base volume so
 * SetVolume can rescale it. Update drops entries whose AudioSource has been destroyed, and
 * external sources can be tracked and untracked in the same list. The first instance to run Awake
 * is the one Get returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoundPlayer : MonoBehaviour
{
    static SoundPlayer instance;
    
    [Header("Common SFX")]
    [Space(10f)]
    public Transform m_screwSounds;
    public Transform m_outsideSounds;
    public Transform m_cupboardOpenSounds;
    public Transform m_doorOpenSounds;
    public Transform m_caseAttachMetalSounds;
    public Transform m_caseAttachNonMetalSounds;
    public Transform m_caseRemoveMetalSounds;
    public Transform m_caseRemoveNonMetalSounds;
    public Transform m_fanLowSounds;
    public Transform m_fanMedSounds;
    public Transform m_fanHighSounds;
    public Transform m_motherboardSlotSounds;
    public Transform m_mouseClickSounds;
    public Transform m_plasticClipSounds;
    public Transform m_buttonPushSounds;
    public Transform m_switchFlickSounds;
    public Transform m_lightSwitchSounds;
    public Transform m_leftFootstepSounds;
    public Transform m_rightFootstepSounds;
    public Transform m_grassFootstepSounds;
    public Transform m_woodFootstepSounds;
    public Transform m_osStartSound;
    public Transform m_osShutdownSound;
    public Transform m_newEmailSound;
    public Transform m_compressedAirSound;
    public Transform m_purchaseItemSound;
    public Transform m_sellItemSound;
    public Transform m_collectSound;
    public Transform m_buildFurnitureSound;
    public Transform m_slidingDoorOpenSound;
    public Transform m_slidingDoorCloseSound;
    public Transform m_slidingDoorHitSound;
    public Transform m_fireplaceSound;
    public Transform m_FD_relaxModeMusic;
    public Transform m_slideSound;

    [Space(10f)]
    [Header("GBA Workshop Scene")]
    [Header("3D SFX")]
    public Transform m_droneMovement;
    public Transform m_mechaMovementStart;
    public Transform m_mechaMovementEnd;
    public Transform m_mechaPlatformButton;
    public Transform m_elevatorDoorsUp;
    public Transform m_elevatorDoorsDown;

    [Header("2D SFX")]
    public Transform m_tactileButton;

    public Transform m_VrOn;
    public Transform m_VrOff;
    public Transform m_VrAmbience;

    public float m_volume;

    public static string Pref = "SoundVolume";

    struct Sound
	{
		public AudioSource audioSource;
		public float baseVolume;
	}

	/// <summary>
	/// Keyed by the source transform given to the play call; one transform can appear more than
	/// once.
	/// </summary>
	List<KeyValuePair<Transform, Sound>> m_currentSounds = new List<KeyValuePair<Transform, Sound>>();

	/// <summary>
	/// Returns null until some SoundPlayer has run Awake.
	/// </summary>
	public static SoundPlayer Get()
	{
		return instance;
	}

	public float Volume
	{
		get { return m_volume; }
	}

	public static event Action<float> VolumeUpdatedTrigger;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	void Start()
	{
		// Defaults to 1 when the preference key has never been stored.
		m_volume = PlayerPrefs.GetFloat(Pref, 1.0f);
	}

	public void Update()
	{
		// Removal shifts later items down, so the index only advances when an entry is kept.
		int i = 0;
		while (i < m_currentSounds.Count)
		{
			// remove sounds which have been destroyed
			if (m_currentSounds[i].Value.audioSource == null)
			{
				m_currentSounds.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

	public AudioSource Play2DSoundAtVolume(Transform sound, float volume = 1.0f)
	{
		// The chosen child's own volume is overwritten, so that value becomes the base volume that
		// gets multiplied by the global volume. Here 2D means the clone is parented to this
		// object's transform.
		var newSound = sound.GetChild(UnityEngine.Random.Range(0, sound.childCount)).GetComponent<AudioSource>();
		newSound.volume = volume;

		AudioSource result = PlaySoundAtSource(newSound, this.transform);
		return result;
	}

	public AudioSource Play2DSound(Transform sound)
	{
		return PlaySoundAtSource(sound, this.transform);
	}

	public AudioSource PlaySoundAtSource(Transform sound, Transform source)
	{
		// Random.Range with ints excludes the upper bound, so any child can be picked; a group
		// with no children throws.
		return PlaySoundAtSource(sound.GetChild(UnityEngine.Random.Range(0, sound.childCount)).GetComponent<AudioSource>(), source);
	}

	/// <summary>
	/// Plays a sound, but if the sound is already playing for the specified transform (destroyed by another scene or otherwise) and the underlying audio source is still playing the sound
	/// then return the previously played sounds audio source.
	/// </summary>
	public AudioSource PlaySoundContinouslyAtSource(Transform sound, Transform source)
	{
		AudioSource audioSource = null;

		// Matches on source only. Any live tracked AudioSource under that transform is returned,
		// whatever group it came from, and then nothing new plays.
		foreach(KeyValuePair<Transform,Sound> kvp in m_currentSounds)
		{
			if(kvp.Key == source)
			{
				var snd = kvp.Value;
				if(snd.audioSource != null)
				{
					audioSource = kvp.Value.audioSource;
					break;
				}
			}
		}

		if(audioSource == null)
		{
		    audioSource = PlaySoundAtSource(sound, source);
		}

		return audioSource;
	}

	private AudioSource PlaySoundAtSource(AudioSource sound, Transform source)
	{
		Sound new_snd;
		// The unscaled volume is kept so that SetVolume always rescales from it rather than from
		// an already scaled value.
		new_snd.baseVolume = sound.volume;
		new_snd.audioSource = Instantiate(sound, source);

		new_snd.audioSource.volume = new_snd.baseVolume * m_volume;
		new_snd.audioSource.Play();

		// Add component to the instance to clean up sounds when finished.
		new_snd.audioSource.gameObject.AddComponent<DestroyAfterPlay>();

		// The entry stays listed until Update finds its AudioSource destroyed.
		m_currentSounds.Add(new KeyValuePair<Transform, Sound>(source, new_snd));

		return new_snd.audioSource;
	}

	/// <summary>
	/// Start tracking sound from an external source.
	/// Useful for VideoPlayers which play sound.
	/// </summary>
	public AudioSource TrackExternalSound(AudioSource externalSound, Transform source)
	{
		Sound new_snd;
		new_snd.baseVolume = externalSound.volume;
		new_snd.audioSource = externalSound;

		new_snd.audioSource.volume = new_snd.baseVolume * m_volume;

		m_currentSounds.Add(new KeyValuePair<Transform, Sound>(source, new_snd));

		return new_snd.audioSource;
	}

	/// <summary>
	/// Stop tracking a sound, but do not destroy the audio source.
	/// </summary>
	public void UntrackExternalSound(AudioSource externalSound, Transform source)
	{
		// Only the first matching entry is removed, and its saved base volume is put back on the
		// source.
		int index = m_currentSounds.FindIndex((x) => x.Key == source && x.Value.audioSource == externalSound);
		if (index != -1)
		{
			externalSound.volume = m_currentSounds[index].Value.baseVolume;
			m_currentSounds.RemoveAt(index);
		}
	}

	public void SetVolume(float v)
	{
		m_volume = v;

		foreach (KeyValuePair<Transform, Sound> sound in m_currentSounds)
		{
			var snd = sound.Value;
			if(snd.audioSource == null)
			{
				continue;
			}
			// Sound is a struct, but the copy still refers to the same AudioSource, so the volume
			// change reaches it.
			var baseSound = sound.Value;
			baseSound.audioSource.volume = sound.Value.baseVolume * m_volume;
		}

		if (VolumeUpdatedTrigger != null)
		{
			VolumeUpdatedTrigger.Invoke(m_volume);
		}
	}

	public void Play2DSoundDelayed(Transform _sound, float _delay)
	{
		StartCoroutine(Play2DSoundDelayed_Internal(_sound, _delay));
	}

	private IEnumerator Play2DSoundDelayed_Internal(Transform _sound, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		Play2DSound(_sound);
	}

	public void StopSoundWithFadeOut(Transform sound, float fadeOutDuration)
	{
		StartCoroutine(CoStopSoundWithFadeOut(sound, fadeOutDuration));
	}

	private IEnumerator CoStopSoundWithFadeOut(Transform sound, float fadeOutDuration)
	{
		// The AudioSource must be on sound itself, such as the object of an AudioSource returned
		// by a play call, not on a group Transform.
		AudioSource audioSource = sound.GetComponent<AudioSource>();
		float originalVolume = audioSource.volume;

		// Volume falls linearly from its starting value to zero; with a 2 second fade it is halved
		// after 1 second. A zero duration skips the loop and stops at once, and the loop also ends
		// early if the transform is destroyed.
		for (float timer = 0; sound != null && timer < fadeOutDuration; timer += Time.deltaTime)
		{
            audioSource.volume = originalVolume * Mathf.Lerp(1, 0, timer / fadeOutDuration);
			yield return null;
		}

		audioSource.Stop();
	}
}
