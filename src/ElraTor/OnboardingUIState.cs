/*
 * Game state pushed for a tutorial pop-up. It reports DLC_UI_Onboarding and is an overlay only in
 * the IT support DLC.
 */
using UnityEngine;

namespace ElraTor {
public class OnboardingUIState : UIState {
  public OnboardingUIState(GameObject ui, System.Action backAction = null)
      : base(ui, backAction) {}

  public override PCBS.GameState GetState() {
    return PCBS.GameState.DLC_UI_Onboarding;
  }

  public override bool HandleExit() {
    return true;
  }

  public override bool IsOverlayState() {
    return GameController.IsITSupportDLC();
  }
}
}
