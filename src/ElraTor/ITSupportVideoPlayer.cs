/*
 * Plays a chosen video clip onto a 1920x1080 render texture shown by a RawImage. Awake creates the
 * texture, wires it to both the player and the image and hides the UI; PreparePlayback then loads
 * clip m_clipIndex from the low or normal quality array, and Show starts or stops playback
 * together with the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ElraTor
{
	public class ITSupportVideoPlayer : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_uiRoot;
		[SerializeField]
		private RawImage m_displayImage;
		[SerializeField]
		private VideoPlayer m_videoPlayer;

		public VideoClip[] m_videos;
		public VideoClip[] m_lowVideos;

		private RenderTexture m_videoTexture;
		private int m_clipIndex;
		private bool m_isShowing;

		private void Awake()
		{
			m_uiRoot.SetActive(false);
			m_videoTexture = new RenderTexture(1920, 1080, 0);
			m_videoTexture.Create();
			m_displayImage.texture = m_videoTexture;
			m_videoPlayer.playOnAwake = false;
			m_videoPlayer.targetTexture = m_videoTexture;
			m_videoPlayer.loopPointReached += OnVideoFinished;
			SetClipIndex(0);
		}

		public void SetClipIndex(int _index)
		{
			m_clipIndex = _index;
		}

		private void OnVideoFinished(VideoPlayer vp)
		{
		}

		public void PreparePlayback()
		{
			m_videoPlayer.clip = ThreedMarkApp.UseLowQualityVideo() ? m_lowVideos[m_clipIndex] : m_videos[m_clipIndex];
			m_videoPlayer.frame = 0L;
			m_videoPlayer.playbackSpeed = 1f;
			m_videoPlayer.Prepare();
		}

		public void Show(bool _show)
		{
			// Repeated calls with the same value do nothing, so playback is not restarted.
			if (m_isShowing == _show)
				return;

			if (_show)
			{
				m_uiRoot.SetActive(true);
				m_videoPlayer.Play();
			}
			else
			{
				m_uiRoot.SetActive(false);
				m_videoPlayer.Stop();
			}

			m_isShowing = _show;
		}
	}
}
