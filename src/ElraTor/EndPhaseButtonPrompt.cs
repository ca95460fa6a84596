/*
 * Builds input-glyph prompts beside up to three HUD buttons: phone (or tablet), end phase and the
 * customisation toggle. RefreshKeyDisplay destroys the previous glyphs, creates new ones for the
 * current device, places each first in its layout row, and sizes rows and root by keyboard or
 * joystick mode. It runs at Start, on every control-redefine event (the subscription is dropped in
 * OnDestroy), and whenever Update sees the input mode change. Update also shows or hides the
 * end-phase row for the esports DLC and the customisation row for the IT support DLC.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor {
public class EndPhaseButtonPrompt : MonoBehaviour {
  [SerializeField] private RectTransform m_rootTransform;

  [SerializeField] private GameObject m_endPhaseButtonRoot;
  [SerializeField] private HorizontalLayoutGroup m_endPhaseLayoutGroup;
  private GameObject m_endPhasePrompt;
  [SerializeField] private Text m_endPhaseText;

  [SerializeField] private GameObject m_usePhoneButtonRoot;
  [SerializeField] private HorizontalLayoutGroup m_usePhoneLayoutGroup;
  private GameObject m_usePhonePrompt;

  [SerializeField] private float m_keyboardRootX = 500f;
  [SerializeField] private float m_joypadRootX = 700f;
  [SerializeField] private float m_keyboardButtonScale = 3f;
  [SerializeField] private float m_joypadButtonScale = 4f;

  [SerializeField] private float m_keyboardButtonLayoutSpacing = 75f;
  /// <summary>
  /// No default in code, so joystick spacing is 0 unless it is set in the inspector.
  /// </summary>
  [SerializeField] private float m_joypadButtonLayoutSpacing;

  [Header("IT Support")]
  [SerializeField] private GameObject m_toggleCustomiseRoot;
  [SerializeField] private HorizontalLayoutGroup m_toggleCustomiseLayoutGroup;
  private GameObject m_toggleCustomisePrompt;

  /// <summary>
  /// Starts at the enum's default value, so the first Update refreshes the glyphs if the current
  /// mode differs from it.
  /// </summary>
  private PCBSInput.Mode m_currMode;

  public void Start() {
    RefreshKeyDisplay();

    PCBSInput.m_onControlRedefineAction += RefreshKeyDisplay;
  }

  public void RefreshKeyDisplay() {
    InputIcon inputIcon = CommonUI.inputIcon;
    // With no icon source, the method returns before touching anything, and the existing glyphs
    // stay as they were.
    if (inputIcon == null) {
      return;
    }

    // Old glyphs are destroyed before new ones are made, so repeated refreshes do not stack icons
    // in the rows.
    if (m_usePhonePrompt != null) {
      Destroy(m_usePhonePrompt);
      m_usePhonePrompt = null;
    }

    if (m_endPhasePrompt != null) {
      Destroy(m_endPhasePrompt);
      m_endPhasePrompt = null;
    }

    if (m_toggleCustomisePrompt != null) {
      Destroy(m_toggleCustomisePrompt);
      m_toggleCustomisePrompt = null;
    }

    // With the field defaults, keyboard uses scale 3, spacing 75 and root X 500; joystick uses
    // scale 4, the joypad spacing and root X 700.
    float buttonScale = m_keyboardButtonScale;
    float spacing = m_keyboardButtonLayoutSpacing;
    float rootX = m_keyboardRootX;

    if ( PCBSInput.m_inputMode == PCBSInput.Mode.JOYSTICK ) {
      buttonScale = m_joypadButtonScale;
      spacing = m_joypadButtonLayoutSpacing;
      rootX = m_joypadRootX;
    }

    // Move UI to account for button size changes
    var anchor = m_rootTransform.anchoredPosition;
    anchor.x = rootX;
    m_rootTransform.anchoredPosition = anchor;

    // The IT support DLC swaps the phone action for the tablet action; the same glyph slot is used
    // for both.
    var phoneButton = PCBSInput.m_dlcUsePhone;
    if (GameController.IsITSupportDLC())
    {
      phoneButton = PCBSInput.m_dlc2UseTablet;
    }
    m_usePhonePrompt = inputIcon.CreateForCurrent(phoneButton, m_usePhoneButtonRoot.transform);
    if (m_usePhonePrompt != null) {
      // First sibling puts the glyph before the label inside the horizontal layout.
      m_usePhonePrompt.transform.SetAsFirstSibling();
      m_usePhonePrompt.transform.localScale = Vector3.one * buttonScale;
      m_usePhoneLayoutGroup.spacing = spacing;
    }

    // The end-phase and customisation rows are optional and are skipped when their roots are not
    // assigned.
    if (m_endPhaseButtonRoot != null) {
      m_endPhasePrompt = inputIcon.CreateForCurrent(PCBSInput.m_dlcEndPhase, m_endPhaseButtonRoot.transform);
      m_endPhasePrompt.transform.SetAsFirstSibling();
      m_endPhasePrompt.transform.localScale = Vector3.one * buttonScale;
      m_endPhaseLayoutGroup.spacing = spacing;
    }

    if (m_toggleCustomiseRoot != null) {
      m_toggleCustomisePrompt = inputIcon.CreateForCurrent(
          PCBSInput.m_dlc2ToggleCustomisation, m_toggleCustomiseRoot.transform);
      m_toggleCustomisePrompt.transform.SetAsFirstSibling();
      m_toggleCustomisePrompt.transform.localScale = Vector3.one * buttonScale;
      m_toggleCustomiseLayoutGroup.spacing = spacing;
    }
  }

  public void Update() {
    if (GameController.IsEsportsDLC())
    {
      var dlc = SceneOnlySingleton<EsportsStoryDLC>.Instance;
      bool show = false;
      // Shown only in the arena scene: outside the arena game state it reads "end phase"; inside
      // it, it reads "end day" only when no team change is needed; otherwise it is hidden.
      if (dlc.IsCurrentSceneTheArena()) {
        if (GameController.instance.GetCurrentGameState() !=
            PCBS.GameState.DLC_ArenaState) {
          show = true;
          m_endPhaseText.text = "UI/PROMPT_END_PHASE".Localized();
        } else if (!dlc.NeedToChangeTeam()) {
          show = true;
          m_endPhaseText.text = "UI/PROMPT_END_DAY".Localized();
        }
      }

      m_endPhaseButtonRoot.SetActive(show);
    }
    else if (GameController.IsITSupportDLC())
    {
      ITSupportStoryDLC dlc = SceneOnlySingleton<ITSupportStoryDLC>.Instance;
      bool show = dlc.UI.AllowedToSeeCustomisation();
      m_toggleCustomiseRoot.SetActive(show);
    }

    // Catches switches between keyboard and joypad that raise no redefine event.
    if (PCBSInput.m_inputMode != m_currMode) {
      m_currMode = PCBSInput.m_inputMode;
      RefreshKeyDisplay();
    }
  }

  /// <summary>
  /// Unsubscribes from the static event so it keeps no reference to this destroyed component.
  /// </summary>
  private void OnDestroy() {
    PCBSInput.m_onControlRedefineAction -= RefreshKeyDisplay;
  }
}
}
