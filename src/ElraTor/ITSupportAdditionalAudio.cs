/*
 * Holds sound references for the IT support scenes and manages two extra pieces of audio state.
 * Awake inserts this component's extra tunes at the start of the MusicManager track list and
 * subscribes to SoundPlayer volume changes, and OnDestroy undoes both. PlayAmbientAudio keeps at
 * most one looping ambience source, which VolumeUpdated rescales when the global volume changes.
 */
using UnityEngine;

namespace ElraTor
{
	/// <summary>
	/// Additional audio that doesn't require modification of the _ITSupport sound bank (and therefore cpp releases).
	/// </summary>
	public class ITSupportAdditionalAudio : MonoBehaviour
	{
		[Header("Printer")]
		public Transform m_printerBash;
		public Transform m_printerButtonOn;
		public Transform m_printerButtonOff;
		public Transform m_printerCloseTray;
		public Transform m_printerOpenTray;
		public Transform m_printerTurnOn;

		[Header("Misc")]
		public Transform m_doorBell;

		[Header("Offsite")]
		public Transform m_carSound;

		[Header("Customisation")]
		public Transform m_customisationPlaceItem;
		public Transform m_customisationRemoveItem;

		[Header("Tikkit")]
		public Transform m_tikkitCardBlocked;
		public Transform m_tikkitMovingCard;

		[Header("Tablet")]
		public Transform m_tabletSelect;
		public Transform m_tabletCancel;

		[Header("Music")]
		public AudioClip[] m_additionalTunes;

		AudioSource m_ambientAudio;
		public float m_ambientVolume = 0.75f;

		public void Awake()
		{
			// Add to current track list (and play from start immediately).
			if(MusicManager.Get() != null)
			{
				bool addedAtFromStart = false;
				// Clips are handed to AddTrackStart from last to first; e.g. tunes A, B, C are
				// added in the order C, B, A.
				for(int i = m_additionalTunes.Length - 1; i >= 0; i--)
				{
					if(MusicManager.Get().AddTrackStart(m_additionalTunes[i]))
					{
						addedAtFromStart = true;
					}
				}

				// The playhead is reset only when at least one AddTrackStart call reported
				// success.
				if(addedAtFromStart)
				{
					MusicManager.Get().ResetPlayhead();
				}

				MusicManager.Get().RefreshMusic();
			}

			// Must be matched by the unsubscribe in OnDestroy, or the static event keeps calling
			// into a destroyed component.
			SoundPlayer.VolumeUpdatedTrigger += VolumeUpdated;
		}

		public void OnDestroy()
		{
			if(MusicManager.Get() != null)
			{
				foreach(AudioClip clip in m_additionalTunes)
				{
					MusicManager.Get().RemoveTrack(clip);
				}

				MusicManager.Get().RefreshMusic();
				MusicManager.Get().ResetPlayhead();
			}

			SoundPlayer.VolumeUpdatedTrigger -= VolumeUpdated;
		}

		/// <summary>
		/// Stops and replaces current ambience loop.
		/// </summary>
		public void PlayAmbientAudio(Transform _sound)
		{
			// The old loop is stopped first, so passing null just stops any ambience without
			// starting another.
			if(m_ambientAudio != null)
			{
				m_ambientAudio.Stop();
				m_ambientAudio = null;
			}

			if(_sound != null)
			{
				m_ambientAudio = SoundPlayer.Get().Play2DSound(_sound);
				m_ambientAudio.volume = m_ambientVolume;
				m_ambientAudio.loop = true;
			}
		}

		void VolumeUpdated(float _newVol)
		{
			if(m_ambientAudio != null)
			{
				// Scales the ambience by the global volume, e.g. 0.75 × 0.5 gives 0.375.
				m_ambientAudio.volume = m_ambientVolume * _newVol;
			}
		}
			
		public void PlayDoorbellSound()
		{
			// No doorbell while the player is offsite.
			if(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.CurrentlyOffsite())
			{
				return;
			}

			const float delay = 2;
			// Plays the m_doorBell of the story singleton's Audio instance rather than this
			// component's own field.
			SoundPlayer.Get().Play2DSoundDelayed(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_doorBell, delay);
		}
	}
}
