/*
 * Updates the cash and league-likes labels each frame, rewriting a label only when its value
 * differs from the cached one. A rise in likes plays the "NewLikes" animation, and also a sound
 * unless the phone is muted. Rises in the first 30 frames after Awake do not animate. The easy and
 * normal budget roots are swapped every frame from the ExtraBudget flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor {
public class LikesAndMoney : MonoBehaviour {
  [SerializeField] private Text m_cash;
  [SerializeField] private Text m_likes;
  /// <summary>
  /// -1 guarantees the first Update writes both labels.
  /// </summary>
  private int m_setCash = -1;
  private int m_setLikes = -1;

  [SerializeField] private Animator m_likeAnimator;

  [SerializeField] private GameObject m_easyRoot;
  [SerializeField] private GameObject m_normalRoot;

  /// <summary>
  /// Example: with Awake at frame 100, frame 131 is the first to animate, because 131 - 100 = 31
  /// &gt; 30.
  /// </summary>
  private const float c_dontPlayAnimFrameCount = 30f;
  private int m_hackAwakeTime;

  private void Awake() {
    m_hackAwakeTime = Time.frameCount;
    UpdateEasyBudget();
  }

  private void UpdateEasyBudget() {
    bool easyBudget = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression
                                 .EasyModeData.ExtraBudget;
    m_normalRoot.SetActive(!easyBudget);
    m_easyRoot.SetActive(easyBudget);
  }

  private void Update() {
    CareerStatus careerStatus = CareerStatus.Get();
    int cash = careerStatus.GetCash();
    if (m_setCash != cash) {
      m_setCash = cash;
      m_cash.text = PlayerStatus.ToString(cash);
    }

    EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
    int league_likes = story.Progression.LeagueLikes;

    if (m_setLikes != league_likes) {
      // Any positive first value exceeds the -1 sentinel, so without the frame window the initial
      // load would count as new likes.
      if (league_likes > 0 && league_likes > m_setLikes && Time.frameCount -
          m_hackAwakeTime > c_dontPlayAnimFrameCount) {
        m_likeAnimator.SetTrigger("NewLikes");
        if (!SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression
                 .EasyModeData.m_phoneMuted) {
          SoundPlayer.Get().Play2DSound(
              SceneOnlySingleton<EsportsStoryDLC>.Instance.Audio.m_newLike);
        }
      }

      m_setLikes = league_likes;
      // Negative likes display as 0, while the cache keeps the raw value for the next comparison.
      int displayed_likes = Mathf.Max(0, league_likes);
      m_likes.text = displayed_likes.ToString();
    }
    UpdateEasyBudget();
  }
}
}
