// Stand-in for Unity's AudioSource, AudioClip, VideoPlayer and VideoClip: playing is only a state that ends with the clip's length; no sound or picture.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Clips here hold no audio data, so length can be set and defaults to 3 s, unlike Unity,
        /// where AudioClip.length is read-only and comes from the clip.
        /// </summary>
        public float length { get; set; } = 3f;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool m_playing;
        [NonSerialized] private float m_start;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return m_playing && isActiveAndEnabled && clip != null && (loop || Time.time - m_start < clip.length); }
        }

        public void Play()
        {
            m_playing = true;
            m_start = Time.time;
        }

        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; } = 3.0;
    }

    public class VideoPlayer : Behaviour
    {
        /// <summary>
        /// Frames are counted at a fixed 30 per second whatever the clip, unlike Unity, where frame
        /// follows the clip's own frame rate.
        /// </summary>
        private const float c_frameRate = 30f;

        public delegate void EventHandler(VideoPlayer _source);

        [NonSerialized] private bool m_playing;
        [NonSerialized] private double m_time;

        [field: NonSerialized] public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public RenderTexture targetTexture { get; set; }

        public long frame
        {
            get { return (long)(m_time * c_frameRate); }
            set { m_time = value / c_frameRate; }
        }

        // Nothing to decode ahead.
        public void Prepare() { }

        public void Play()
        {
            if (!m_playing && clip != null)
            {
                m_playing = true;
                Engine.FrameUpdate += Tick;
            }
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0.0;
            Engine.FrameUpdate -= Tick;
        }

        private void Tick()
        {
            if (!this || clip == null)
            {
                Stop();
                return;
            }
            if (!isActiveAndEnabled)
            {
                return;
            }
            m_time += Time.deltaTime * playbackSpeed;
            if (m_time >= clip.length)
            {
                Stop();
                loopPointReached?.Invoke(this);
            }
        }
    }
}
