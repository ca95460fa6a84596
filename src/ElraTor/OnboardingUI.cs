/*
 * Shows one tutorial message as a series of pages. Init builds the base key "Tutorial/" plus the
 * enum name, sets the title from "_TITLE", and shows page "_1". Each Dismiss moves to the next
 * page. When the next key has no translation, it marks the message seen in the active DLC's
 * progression, clears the manager's current message, and returns to the previous state. For
 * example, a message with "_1" and "_2" terms finishes on the second Dismiss.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor {
public class OnboardingUI : MonoBehaviour {
  public Text m_title;
  public Text m_body;

  private OnboardingManager.OnboardingMessages m_messageID;
  private string m_baseLookUp;
  private int m_currPage;

  private OnboardingManager m_owner;

  public void Init(
      OnboardingManager _owner,
      OnboardingManager.OnboardingMessages _messageID) {
    m_messageID = _messageID;
    m_owner = _owner;

    string baseString = "Tutorial/";
    m_baseLookUp = baseString + _messageID.ToString();
    m_title.text = (m_baseLookUp + "_TITLE").Localized();

    m_currPage = 0;
    ShowPage(m_currPage);
  }

  private bool ShowPage(int _index) {
    string lookup = m_baseLookUp + "_" + (_index + 1).ToString();
    // A missing term ends the sequence, so the page count is set by which numbered terms exist in
    // the localisation data.
    if (!I2.Loc.LocalizationManager.TryGetTermTranslation(
            lookup, out var unused)) {
      m_body.text = string.Empty;
      return false;
    }

    m_body.text = lookup.Localized();
    return true;
  }

  public void Dismiss() {
    ++m_currPage;
    if (!ShowPage(m_currPage)) {
      if (GameController.IsEsportsDLC())
      {
        SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression
          .SetOnboardingMessage(m_messageID);
      } else {
        SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression
            .GetOnboardingData().SetOnboardingMessage(m_messageID);

        // Finishing the customisation-complete tutorial also forces the customisation email to
        // show.
        if (m_messageID == OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_CUSTOMISATION_COMPLETE)
        {
          ITSupportMothershipCustomisationState.ForceShowCustomisationEmail();
        }
      }
      m_owner.ClearCurrentMessage();
      GameController.Get().GoToPreviousState();
    }
  }
}
}
