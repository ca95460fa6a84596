/*
 * Binds the PC music screen's toggles, path field, buttons and track list to the shared
 * MusicManager. Awake hooks the toggles and path field once. OnEnable copies the manager's current
 * state into the controls and subscribes to its play and track-list events, and OnDisable drops
 * them, so a hidden panel gets no updates. Tracks rebuilds one row per track of the current source
 * from a prefab whenever the source, user path or list changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The music program of the in-game PC: drives the game's music (source, track list, play controls).
public class MusicPlayerApp : MonoBehaviour
{
    public Text m_nowPlaying;
    public Toggle m_shuffle;
    public Toggle m_loop;
    public Toggle m_mute;
    public InputField m_userPath;
    public Button m_trackPrefab;
    public Transform m_trackList;

    private readonly List<Button> m_tracks = new List<Button>();
    private MusicManager m_music;

    private void Awake()
    {
        m_music = MusicManager.Get();
        m_shuffle.onValueChanged.AddListener(m_music.SetShuffle);
        m_loop.onValueChanged.AddListener(m_music.SetLoop);
        m_mute.onValueChanged.AddListener(m_music.SetMute);
        m_userPath.onEndEdit.AddListener(OnUserPath);
    }

    private void OnEnable()
    {
        m_shuffle.isOn = m_music.IsShuffle();
        m_loop.isOn = m_music.IsLoop();
        m_mute.isOn = m_music.m_mute;
        m_userPath.text = m_music.m_userPath;
        m_music.m_onPlay += OnPlay;
        m_music.m_onTrackListChange += Tracks;
        // A track name is requested only when the current source has tracks, using the playhead as
        // the index; an empty source shows blank text.
        m_nowPlaying.text = Count(m_music.m_musicSource) > 0 ? m_music.GetTrackName(m_music.m_musicSource, m_music.GetPlayhead()) : string.Empty;
        Tracks();
    }

    private void OnDisable()
    {
        m_music.m_onPlay -= OnPlay;
        m_music.m_onTrackListChange -= Tracks;
    }

    private void OnPlay(int _index, string _name)
    {
        m_nowPlaying.text = _name;
    }

    private void OnUserPath(string _path)
    {
        m_music.SetUserPath(_path);
        Tracks();
    }

    public void OnPlayPause()
    {
        m_music.SetPlaying(!m_music.IsPlaying());
    }

    public void OnNext()
    {
        m_music.Next();
    }

    public void OnPrev()
    {
        m_music.Prev();
    }

    // 0 the soundtrack, 1 the user's folder, 2 the radio.
    public void OnSource(int _source)
    {
        MusicManager.MusicSource source = (MusicManager.MusicSource)_source;
        // A source with tracks starts at its first track; an empty one is only selected, so
        // nothing starts playing.
        if (Count(source) > 0)
        {
            m_music.PlayTrack(source, 0);
        }
        else
        {
            m_music.SetMusicSource(source);
        }
        Tracks();
    }

    private int Count(MusicManager.MusicSource _source)
    {
        // Any value other than SoundTrack or UserFiles counts the internet sources, so the radio
        // is the fallback branch.
        return _source == MusicManager.MusicSource.SoundTrack ? m_music.m_tunes.Length : _source == MusicManager.MusicSource.UserFiles ? m_music.m_userFiles.Length : m_music.m_internetSources.Length;
    }

    // A row a track: clicking it plays it, its toggle keeps it in the play list.
    private void Tracks()
    {
        m_tracks.ForEach(x => Destroy(x.gameObject));
        m_tracks.Clear();
        MusicManager.MusicSource source = m_music.m_musicSource;
        for (int i = 0; i < Count(source); i++)
        {
            // Copies the loop variable so each row's listeners capture their own index rather than
            // the final count.
            int index = i;
            Button row = Instantiate(m_trackPrefab, m_trackList);
            row.name = m_music.GetTrackName(source, i);
            row.GetComponentInChildren<Text>().text = row.name;
            row.onClick.AddListener(() => m_music.PlayTrack(source, index));
            Toggle enabled = row.GetComponentInChildren<Toggle>();
            enabled.isOn = m_music.IsTrackEnabled(source, i);
            enabled.onValueChanged.AddListener(on => m_music.SetTrackEnabled(source, index, on));
            m_tracks.Add(row);
        }
    }
}
