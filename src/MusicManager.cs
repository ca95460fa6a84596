/*
 * Plays background music from one of three sources: built-in clips, MP3 files in a folder, or
 * streamed stations listed in a data file. It keeps the chosen source, volume, mute, shuffle, loop
 * and play head in PlayerPrefs. A single persistent instance sets everything up in Awake, then
 * Update polls whether audio is still playing and either replays the track or advances through
 * Next. Built-in clips go through an AudioSource, while files and stations go through a
 * RadioPlayer. Each source has its own enabled array, and m_enabled points at the active one, so
 * navigation and checks only see that source's flags.
 */
using Crosstales.Radio;
using Crosstales.Radio.Model;
using Crosstales.Radio.Model.Enum;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class MusicManager : MonoBehaviour 
{
    public enum MusicSource { SoundTrack, UserFiles, Internet }
    /// <summary>
    /// PlayerPrefs keys under which the settings below are stored and read back.
    /// </summary>
    public static string MusicSourcePref = "MusicSource";
    public static string VolumePref = "MusicVolume";
    public static string MutePref = "MusicMute";
    public static string EnableTrack = "EnableTrack";
    public static string EnableFile = "EnableFile";
    public static string EnableInternet = "EnableInternet";
    public static string Shuffle = "Shuffle";
    public static string Loop = "Loop";
    public static string PlayHead = "PlayHead";

    static public string UserPath = string.Empty;

    /// <summary>
    /// Raised when playback starts, with the play head and its display name, and with -1 and an
    /// empty name when playback stops because no track is enabled.
    /// </summary>
    public event System.Action<int, string> m_onPlay;
    public event System.Action m_onVolumeChange;
    /// <summary>
    /// Raised when built-in clips are added or removed.
    /// </summary>
    public event System.Action m_onTrackListChange;

    /// <summary>
    /// Single instance kept across scenes; Awake destroys any later copy.
    /// </summary>
    static private MusicManager s_instance;
    private AudioSource m_source;
    /// <summary>
    /// Built-in clips; m_enabledSoundTrack holds one flag per entry, kept in step by the add and
    /// remove methods.
    /// </summary>
    public AudioClip[] m_tunes;
    
    private RadioPlayer m_player;
	#region Public data
	public MusicSource m_musicSource { get; private set; }

    public string m_userPath { get; private set; }
    public string[] m_userFiles { get; private set; }

	public bool m_mute { get; private set; }
    public float m_volume { get; private set; }

    public RadioStation[] m_internetSources { get; private set; }
    #endregion

    /// <summary>
    /// Index of the current track within the active source's list, saved under PlayHead each time
    /// Play runs.
    /// </summary>
    private int m_playHead = 0;
    /// <summary>
    /// Seconds left before Update checks again whether audio is playing; Play sets it to give the
    /// player time to start, ten seconds for a stream and one otherwise.
    /// </summary>
    private float m_testDelay = 0f;

    /// <summary>
    /// Whether playback should continue; while true, Update restarts or advances once the source
    /// goes silent.
    /// </summary>
    private bool m_playing = true;
    private bool m_shuffle = false;
    private bool m_loop = false;
    private float m_fadeVolume = 1f;
    private float m_gameplayVolume = 1f;
    private bool[] m_enabledSoundTrack;
    private bool[] m_enabledFiles;
    private bool[] m_enabledInternet;
    /// <summary>
    /// Points at the flag array of the active source; any method that replaces that array must
    /// repoint it, because Array.Resize and ToArray create new arrays.
    /// </summary>
    private bool[] m_enabled;
    /// <summary>
    /// Product of user, fade and gameplay volumes, e.g. 0.8 * 0.5 * 1 = 0.4; mute replaces it with
    /// 0 when applied.
    /// </summary>
    private float CombinedVolume { get {
        return m_volume * m_fadeVolume * m_gameplayVolume;
    } }

    /// <summary>
    /// Length of the active source's list; an unknown enum value gives 0.
    /// </summary>
    private int m_numberTracks { get {
            switch (m_musicSource)
            {
                case MusicSource.SoundTrack:
                    return m_tunes.Length;
                case MusicSource.UserFiles:
                    return m_userFiles.Length;
                case MusicSource.Internet:
                    return m_internetSources.Length;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// False for an out-of-range index as well as for a disabled track.
    /// </summary>
    private bool IsEnabled(int trackId)
    {
        return trackId >= 0 && trackId < m_enabled.Length && m_enabled[trackId];
    }

    private bool AnyEnabled()
    {
        return m_enabled.Length > 0 && m_enabled.Any(x => x);
    }

    // Use this for instantiation
    void Awake()
    {
        // A second copy removes its own GameObject, so only the first instance manages music.
        if (s_instance)
        {
            Destroy(this.gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(this.gameObject);

        m_source = GetComponent<AudioSource>();
        m_mute = PlayerPrefs.GetInt(MutePref, 0) > 0;
        m_volume = PlayerPrefs.GetFloat(VolumePref, 1);
        m_source.volume = m_mute ? 0 : CombinedVolume;

        m_player = this.gameObject.AddComponent<RadioPlayer>();
        SetUserPath(PlayerPrefs.GetString(UserPath, string.Empty));
        LoadInternetSources();

        // The soundtrack array is built, all true, before it is handed to
        // UnityExt.Prefs_GetBoolArray along with the other two, and SetMusicSource runs afterwards
        // so m_enabled refers to these arrays.
        SetEnabledSountracks();

        UnityExt.Prefs_GetBoolArray(EnableTrack, m_enabledSoundTrack);
        UnityExt.Prefs_GetBoolArray(EnableFile, m_enabledFiles);
        UnityExt.Prefs_GetBoolArray(EnableInternet, m_enabledInternet);
        
        SetMusicSource((MusicSource)PlayerPrefs.GetInt(MusicSourcePref, 0));

        m_shuffle = PlayerPrefs.GetInt(Shuffle, 0) != 0;
        m_loop = PlayerPrefs.GetInt(Loop, 0) != 0;
        
        // The draw repeats until it lands on an enabled track, so it runs only when at least one
        // flag is set.
        if (AnyEnabled())
        {
            do
            {
                m_playHead = UnityEngine.Random.Range(0, m_numberTracks);
            } while (!IsEnabled(m_playHead));
        }
        
        SetInitialMusic();

        // Nothing starts when every track of the active source is disabled.
        if (AnyEnabled())
        {
            Play();
        }
    }

    /// <summary>
    /// Replaces the soundtrack flags with a fresh all-true array sized to m_tunes.
    /// </summary>
    private void SetEnabledSountracks()
    {
        m_enabledSoundTrack = new bool[m_tunes.Length];
        for (int i = 0; i < m_tunes.Length; i++)
        {
            m_enabledSoundTrack[i] = true;
        }
    }

    public static MusicManager Get() { return s_instance; }

    /// <summary>
    /// Rebuilds the soundtrack flags, reloads them from PlayerPrefs and recomputes the play head
    /// without starting playback.
    /// </summary>
    public void RefreshMusic()
    {
        SetEnabledSountracks();
        UnityExt.Prefs_GetBoolArray(EnableTrack, m_enabledSoundTrack);
        if (m_musicSource == MusicSource.SoundTrack)
        {
            // The array was just replaced, so m_enabled must be repointed.
            m_enabled = m_enabledSoundTrack;
        }
        SetInitialMusic();
    }

    private void SetInitialMusic()
    {
        // After an app version change, the saved play head is ignored and playback starts at the
        // first track.
        if (PlayerPrefs.GetString(GameController.s_AppVersionKey) != Application.version)
        {
            m_playHead = 0;
        }
        else
        {
            // Otherwise the saved index is wrapped into range, e.g. a saved 7 with 5 tracks gives
            // 2; with no tracks it stays 0.
            m_playHead = m_numberTracks <= 0 ? 0 : (PlayerPrefs.GetInt(PlayHead, m_playHead) % m_numberTracks);
        }
    }

    /// <summary>
    /// Switches the active source, persists it, points m_enabled at that source's flags and resets
    /// the play head to 0 without playing.
    /// </summary>
    public void SetMusicSource(MusicSource source)
    {
        m_musicSource = source;
        PlayerPrefs.SetInt(MusicSourcePref, (int)source);
        switch (source)
        {
            case MusicSource.SoundTrack:
                m_enabled = m_enabledSoundTrack;
                // The RadioPlayer is enabled only for files and streams.
                m_player.IsEnabled = false;
                break;
            case MusicSource.UserFiles:
                m_enabled = m_enabledFiles;
                m_player.IsEnabled = true;
                break;
            case MusicSource.Internet:
                m_enabled = m_enabledInternet;
                m_player.IsEnabled = true;
                break;
        }
        m_playHead = 0;
    }

    /// <summary>
    /// Built-in clips are checked on the AudioSource, and files and streams on the RadioPlayer.
    /// </summary>
    private bool IsSourcePlaying()
    {
        switch (m_musicSource)
        {
            case MusicSource.SoundTrack:
                return m_source.isPlaying;
            case MusicSource.UserFiles:
                return m_player.isAudioPlaying;
            case MusicSource.Internet:
                return m_player.isAudioPlaying;
            default:
                return false;
        }
    }

    void Update()
    {
        // While the delay runs, a source that has not started yet is not mistaken for one that has
        // finished.
        if (m_testDelay > 0)
        {
            m_testDelay -= Time.deltaTime;
        }
        else if (!AnyEnabled())
        {
            // With nothing enabled, any playing audio is stopped and listeners are told through
            // -1.
            if (IsSourcePlaying())
            {
                m_source.Stop();
                m_player.Stop();
                if (m_onPlay != null)
                {
                    m_onPlay(-1, string.Empty);
                }
            }
        }
        else if (m_playing && !IsSourcePlaying())
        {
            // Loop replays the same play head; otherwise Next moves on, honouring shuffle.
            if (m_loop)
            {
                Play();
            }
            else
            {
                Next();
            }
        }
    }

    /// <summary>
    /// The caller must pass an index valid for that source, since Play indexes its list directly.
    /// </summary>
    public void PlayTrack(MusicSource source, int index)
    {
        SetMusicSource(source);
        m_playHead = index;
        Play();
    }

    /// <summary>
    /// Appends a clip as enabled, even if it is already in the list, and raises
    /// m_onTrackListChange.
    /// </summary>
    public void AddTrackEnd( AudioClip clip)
    {
        int index = m_tunes.Length;
        Array.Resize(ref m_tunes, m_tunes.Length + 1);
        Array.Resize(ref m_enabledSoundTrack, m_enabledSoundTrack.Length + 1);
        m_enabledSoundTrack[index] = true;
        m_tunes[index] = clip;
        if (m_musicSource == MusicSource.SoundTrack)
        {
            m_enabled = m_enabledSoundTrack;
        }

        if (m_onTrackListChange != null)
        {
            m_onTrackListChange();
        }
    }

    /// <summary>
    /// Inserts a clip at the front and returns false, changing nothing, if it is already present.
    /// </summary>
    public bool AddTrackStart(AudioClip _clip)
    {

        int index = Array.IndexOf(m_tunes, _clip);
        if (index != -1)
        {
            return false;
        }

        List<AudioClip> newTracks = new List<AudioClip>(m_tunes);
        newTracks.Insert(0, _clip);
        m_tunes = newTracks.ToArray();

        List<bool> newEnabled = new List<bool>(m_enabledSoundTrack);
        newEnabled.Insert(0, true);
        m_enabledSoundTrack = newEnabled.ToArray();
        if (m_musicSource == MusicSource.SoundTrack)
        {
            m_enabled = m_enabledSoundTrack;
            // Every existing clip moved up by one, so the play head is moved too and keeps
            // pointing at the same clip; e.g. head 2 becomes 3.
            m_playHead++;
        }

        if (m_onTrackListChange != null)
        {
            m_onTrackListChange();
        }
        return true;

       
    }

    public void ResetPlayhead()
    {
        m_playHead = 0;
        Play();
    }

    /// <summary>
    /// Adds a clip if it is missing, then, when the soundtrack is active, plays it whether it was
    /// new or already listed.
    /// </summary>
    public void AddTrack(AudioClip clip)
    {
        // Don't want to resize if already bigger than clip index
        // Don't wants two of the same clip - it's just weird
        int index = Array.IndexOf(m_tunes, clip);
        if (index == -1)
        {
            index = m_tunes.Length;
            Array.Resize(ref m_tunes, m_tunes.Length + 1);
            // The flag array is grown only when it is shorter than m_tunes, so a flag already at
            // that index keeps its value.
            if (m_enabledSoundTrack.Length < m_tunes.Length)
            {
                Array.Resize(ref m_enabledSoundTrack, m_enabledSoundTrack.Length + 1);
                m_enabledSoundTrack[index] = true;
            }
            m_tunes[index] = clip;
            if (m_onTrackListChange != null)
            {
                m_onTrackListChange();
            }
        }

        if (m_musicSource == MusicSource.SoundTrack)
        {
            m_playHead = index;
            Play();
        }
    }

    /// <summary>
    /// Removes a clip and its flag at the same index; if it was the current soundtrack track,
    /// playback moves on.
    /// </summary>
    public void RemoveTrack(AudioClip clip)
    {
        int index = Array.IndexOf(m_tunes, clip);
        if (index == -1) return;
        CSharpExt.RemoveAt(ref m_tunes, index);
        CSharpExt.RemoveAt(ref m_enabledSoundTrack, index);
        if (m_onTrackListChange != null)
        {
            m_onTrackListChange();
        }

        if (m_playHead == index && m_musicSource == MusicSource.SoundTrack)
            Next();
    }

	/// <summary>
	/// Stops both players before starting the track at the play head on the active source, so only
	/// one output sounds at a time; it does not check the enabled flag or the index range.
	/// </summary>
	private void Play()
    {
		m_playing = true;

        PlayerPrefs.SetInt(PlayHead, m_playHead);
        m_source.Stop();
        m_player.Stop();
        switch (m_musicSource)
        {
            case MusicSource.SoundTrack:
                m_source.clip = m_tunes[m_playHead];
                m_source.Play();
                break;
            case MusicSource.UserFiles:
                PlayFile(m_userFiles[m_playHead]);
                break;
            case MusicSource.Internet:
                PlayStation(m_internetSources[m_playHead]);
                break;
        }
        m_testDelay = m_musicSource == MusicSource.Internet ? 10f : 1f;

        if (m_onPlay != null)
        {
            m_onPlay(m_playHead, GetTrackName(m_musicSource, m_playHead));
        }
    }

    /// <summary>
    /// Switches to the soundtrack and plays the given clip through the AudioSource, even when the
    /// clip is not in m_tunes.
    /// </summary>
    public void PlayMusicSourceTrack(AudioClip clip)
    {
        SetMusicSource(MusicSource.SoundTrack);
        // The play head is the clip's index in the sound track; a clip outside it has none to
        // save or report.
        int index = Array.IndexOf(m_tunes, clip);
        if (index != -1)
        {
            m_playHead = index;
            PlayerPrefs.SetInt(PlayHead, m_playHead);
        }

        m_playing = true;

        m_source.Stop();
        m_player.Stop();
        MusicSource source = m_musicSource;
        MusicSource _ms = source;

       
        switch (_ms)
        {
            case MusicSource.SoundTrack:
                m_source.clip = clip;
                m_source.Play();
                break;
        }
        m_source.clip = clip;
        m_source.Play();
        
          m_testDelay = m_musicSource == MusicSource.Internet ? 10f : 1f;

          if (m_onPlay != null && index != -1)
          {
              m_onPlay(m_playHead, GetTrackName(m_musicSource, m_playHead));
          }
    }



    #region FOR UI

    /// <summary>
    /// Soundtrack names come from localization keys built from the clip name plus Artist and Title,
    /// fitted into the SOUNDTRACK_NAME format; files use their name without extension, and stations
    /// their stored name.
    /// </summary>
    public string GetTrackName(MusicSource source, int index)
    {
        switch (source)
        {
            case MusicSource.SoundTrack:
                return string.Format(I2.Loc.ScriptLocalization.MusicPlayerApp.SOUNDTRACK_NAME, StringExt.Localized("MusicPlayerApp/" + m_tunes[index].name + "Artist", true), StringExt.Localized("MusicPlayerApp/" + m_tunes[index].name + "Title", true));
            case MusicSource.UserFiles:
                return Path.GetFileNameWithoutExtension(m_userFiles[index]);
            case MusicSource.Internet:
                return m_internetSources[index].Name;
        }
        return string.Empty;
    }
    #endregion

    private void PlayFile(string file)
    {
        PlayStation(new RadioStation(string.Empty, "file://" + file.Replace("\\", "/"), AudioFormat.MP3));
    }

    private void PlayStation(RadioStation station)
    {
        m_player.CurrentStation = station;
        m_player.Play();
    }

    /// <summary>
    /// Stores the user volume and unmutes, which applies the new combined volume to the
    /// AudioSource.
    /// </summary>
    public void SetVolume(float v)
    {
        m_volume = v;
        PlayerPrefs.SetFloat(VolumePref, v);
        SetMute(false);
        if (m_onVolumeChange != null)
        {
            m_onVolumeChange();
        }
    }

    /// <summary>
    /// Only the AudioSource volume changes, and nothing is applied while muted; SetMute picks up
    /// the new factor later.
    /// </summary>
    public void SetFadeVolume(float v)
    {
        m_fadeVolume = v;
        if (!m_mute)
        {
            m_source.volume = CombinedVolume;
        }
    }

    public void SetGameplayVolume(float v)
    {
        m_gameplayVolume = v;
        // The null check lets this run while m_source is not yet set.
        if (!m_mute && m_source != null)
        {
            m_source.volume = CombinedVolume;
        }
    }

    public int GetPlayhead()
    {
        return m_playHead;
    }

    public bool IsPlaying()
    {
        return m_playing;
    }

    /// <summary>
    /// Pauses or resumes only the AudioSource; the RadioPlayer is left as is, though Update stops
    /// advancing while the flag is false.
    /// </summary>
    public void SetPlaying(bool play)
    {
        m_playing = play;
        if (!m_playing && m_source.isPlaying)
        {
            m_source.Pause();
        }
        if (m_playing && m_source && !m_source.isPlaying)
        {
            m_source.Play();
        }
    }

	public void Next()
    {
        PlayOffset(1);
    }

    public void Prev()
    {
        PlayOffset(-1);
    }

    // To skip past tracks that are disabled by playerprefs
    private void PlayOffset(int offset)
    {
        // Does nothing when no track of the active source is enabled.
        if (AnyEnabled())
        {
            try
            {

                if (m_shuffle)
                {
                    do
                    {
                        m_playHead = UnityEngine.Random.Range(0, m_numberTracks);
                    } while (!m_enabled[m_playHead]);
                }
                else
                {

                    do
                    {
                        // Steps forward or back with wrap-around, skipping disabled tracks; adding
                        // the count keeps the sum non-negative, e.g. 5 tracks, head 0 and offset
                        // -1 give (0 + 5 - 1) % 5 = 4.
                        m_playHead = (m_playHead + m_numberTracks + offset) % m_numberTracks;
                    } while (!m_enabled[m_playHead]);
                }
            }
            catch(IndexOutOfRangeException e)
            {
                // A flag array shorter than the track list ends up here, and playback falls back
                // to the first track.
                Debug.LogWarning("MusicManager: Trying to access m_enabled index out of range, defaulting m_playHead to index 0... :" + e);
                m_playHead = 0;
            }
            Play();
        }
    }

    public bool IsShuffle()
    {
        return m_shuffle;
    }

    public bool IsLoop()
    {
        return m_loop;
    }

    public void SetShuffle(bool shuffle)
    {
        m_shuffle = shuffle;
        PlayerPrefs.SetInt(Shuffle, shuffle ? 1 : 0);
    }

    public void SetLoop(bool loop)
    {
        m_loop = loop;
        PlayerPrefs.SetInt(Loop, loop ? 1 : 0);
    }

    /// <summary>
    /// Persists mute and applies 0 or the combined volume to the AudioSource.
    /// </summary>
    public void SetMute(bool mute)
    {
        m_mute = mute;
        PlayerPrefs.SetInt(MutePref, mute ? 1 : 0);
        m_source.volume = m_mute ? 0 : CombinedVolume;
    }

    /// <summary>
    /// Sets and persists one flag of the given source; if that track is the current one of the
    /// active source, playback moves on with Next.
    /// </summary>
    public void SetTrackEnabled(MusicSource source, int i, bool enable)
    {
        switch (source)
        {
            case MusicSource.SoundTrack:
                m_enabledSoundTrack[i] = enable;
                UnityExt.Prefs_SetBoolArray(EnableTrack, m_enabledSoundTrack);
                break;
            case MusicSource.UserFiles:
                m_enabledFiles[i] = enable;
                UnityExt.Prefs_SetBoolArray(EnableFile, m_enabledFiles);
                break;
            case MusicSource.Internet:
                m_enabledInternet[i] = enable;
                UnityExt.Prefs_SetBoolArray(EnableInternet, m_enabledInternet);
                break;
        }
        if (source == m_musicSource && m_playHead == i)
            Next();
    }

    /// <summary>
    /// Reads the active source's flags.
    /// </summary>
    public bool IsTrackEnabled(int i)
    {
        return m_enabled[i];
    }

    public bool IsTrackEnabled(MusicSource source, int i)
    {
        switch (source)
        {
            case MusicSource.SoundTrack:
                return m_enabledSoundTrack[i];
            case MusicSource.UserFiles:
                return m_enabledFiles[i];
            case MusicSource.Internet:
                return m_enabledInternet[i];
        }
        return false;
    }

    /// <summary>
    /// Lists the MP3 files directly inside the folder, and a missing folder leaves an empty list;
    /// every file starts enabled and the path is persisted.
    /// </summary>
    public void SetUserPath(string path)
    {
        if (!Directory.Exists(path))
        {
            m_userPath = string.Empty;
            m_userFiles = new string[] { };
        }
        else
        {
            m_userPath = path;
            m_userFiles = Directory.GetFiles(m_userPath, "*.mp3");
        }

        m_enabledFiles = new bool[m_userFiles.Length];
        for (int i = 0; i < m_userFiles.Length; i++)
        {
            m_enabledFiles[i] = true;
        }
        PlayerPrefs.SetString(UserPath, m_userPath);
    }
    
    /// <summary>
    /// Reads one station per line from Data/radios.txt. It skips lines starting with # and lines
    /// with fewer than four semicolon-separated fields or whose fourth field is not MP3. The first
    /// field is looked up as a Radios/ localization key for the name, and the second is the stream
    /// URL.
    /// </summary>
    private void LoadInternetSources()
    {
        List<RadioStation> resourcesList = new List<RadioStation>();

        if (File.Exists("Data/radios.txt"))
        {
            string file = File.ReadAllText("Data/radios.txt");
            foreach (string line in file.Split('\n'))
            {
                if (line.StartsWith("#")) continue;
                string[] s = line.Split(';');
                if (s.Length < 4 || s[3] != "MP3")
                    continue;
                string name = ScriptLocalization.Get(string.Format("Radios/{0}",s[0]));
                RadioStation station = new RadioStation(name, s[1], AudioFormat.MP3);
                // Each station's buffer is doubled from its default.
                station.BufferSize *= 2;
                resourcesList.Add(station);
            }
        }
        else
            Debug.LogWarning("Can't find Data/radios.txt");
        // A missing file leaves an empty station list; every station starts enabled.
        m_internetSources = resourcesList.ToArray();
        m_enabledInternet = new bool[m_internetSources.Length];
        for (int i = 0; i < m_enabledInternet.Length; i++)
        {
            m_enabledInternet[i] = true;
        }
    }
}
