/*
 * Shows the esports phase countdown. Each frame it reads PhaseTimer from the progression given by
 * Initialise. It shows the formatted time when the timer is zero or more and hides the root when
 * it is negative. It then swaps the normal and frozen visuals according to whether the owner has
 * frozen timers for easy mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor {
public class JobTimer : MonoBehaviour {
  public JobTimer() {
  }

  [SerializeField] private GameObject m_uiRoot;
  [SerializeField] private Text m_timerText;

  [SerializeField] private GameObject m_normalRoot;
  [SerializeField] private GameObject m_frozenRoot;

  private EsportsStoryDLC m_owner;
  private EsportsStoryDLC.EsportsProgression m_progression;

  public void Initialise(EsportsStoryDLC _owner) {
    m_owner = _owner;
    m_progression = m_owner.Progression;
  }

  private void Awake() {
    Show(false);
  }

  /// <summary>
  /// Re-reads Progression from the owner every time once Initialise has given one; Awake may run
  /// before that.
  /// </summary>
  private void Show(bool _show) {
    m_uiRoot.SetActive(_show);

    if (m_owner != null) {
      m_progression = m_owner.Progression;
    }
  }

  private void UpdateTimeDisplay() {
    float timer = m_progression.PhaseTimer;

    // Zero still shows ("0" time); only negative values hide the timer.
    if (timer >= 0) {
      Show(true);
      m_timerText.text = UtilityTime.LocaliseTimeShort(timer);
    } else {
      Show(false);
    }

    // This runs whether or not the timer is shown, so the frozen and normal roots track easy mode
    // independently.
    bool easyMode = m_owner.TimerFrozenForEasyMode();
    m_normalRoot.SetActive(!easyMode);
    m_frozenRoot.SetActive(easyMode);
  }

  public void Update() {
    UpdateTimeDisplay();
  }
}
}
