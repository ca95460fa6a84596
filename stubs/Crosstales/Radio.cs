// Stand-in for Crosstales' radio player: no network, playing a station is only a state.
using Crosstales.Radio.Model;
using UnityEngine;

namespace Crosstales.Radio.Model.Enum
{
    public enum AudioFormat { MP3 }
}

namespace Crosstales.Radio.Model
{
    public class RadioStation
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public int BufferSize { get; set; } = 48 * 1024;

        /// <summary>
        /// The format argument is ignored in this stub, which keeps no format; Crosstales'
        /// RadioStation stores it as its Format.
        /// </summary>
        public RadioStation(string _name, string _url, Enum.AudioFormat _format)
        {
            Name = _name;
            Url = _url;
        }
    }
}

namespace Crosstales.Radio
{
    public class RadioPlayer : MonoBehaviour
    {
        private bool m_enabled = true;

        public RadioStation CurrentStation { get; set; }
        public bool isAudioPlaying { get; private set; }

        // Disabling the player stops it.
        public bool IsEnabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                isAudioPlaying &= value;
            }
        }

        public void Play()
        {
            isAudioPlaying = m_enabled && CurrentStation != null;
            if (isAudioPlaying)
            {
                Debug.Log("Radio: playing " + CurrentStation.Name + " (" + CurrentStation.Url + ")");
            }
        }

        public void Stop() { isAudioPlaying = false; }
    }
}
