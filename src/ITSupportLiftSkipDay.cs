using System.Collections;

using PCBS;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Handles interface transitions for skipping a day while in the lift.
/// </summary>
public class ITSupportLiftSkipDay : MonoBehaviour
{
    /// <summary>
    /// A reference to the custom event for triggering day skip from player interaction from the button.
    /// </summary>
    public UnityAction m_liftSkipDay;

    /// <summary>
    /// A reference to the graphic object advancing.
    /// </summary>
    public GameObject m_advancing;

    /// <summary>
    /// The skip flag is passed through to AdvanceDay, but the subscribed handler always uses the
    /// default false.
    /// </summary>
    private IEnumerator DoAdvanceDay(bool skip = false)
    {
        PCBSInput.m_isInputEnabled = false;
        // Consumes the click that triggered this so it is not handled again once input is
        // restored.
        PCBSInput.m_action.ConsumeDown();

        m_advancing.SetActive(true);
        WorkshopController.Get().slsys.savingText.SetActive(true);
        CommonUI.backButton.gameObject.SetActive(false);

        // Input stays off and the back button hidden for the whole day advance.
        yield return CareerStatus.Get().AdvanceDay(skip);

        m_advancing.SetActive(false);
        WorkshopController.Get().slsys.savingText.SetActive(false);

        CommonUI.backButton.gameObject.SetActive(true);

        PCBSInput.m_isInputEnabled = true;
    }

    /// <summary>
    /// Adds method call to the skip day event.
    /// </summary>
    private void Start()
    {
        // Subscribed in Start, so invoking m_liftSkipDay before Start does nothing; there is no
        // unsubscribe.
        m_liftSkipDay += AdvanceDay;
    }

    /// <summary>
    /// Advances the day.
    /// </summary>
    private void AdvanceDay()
    {
        StartCoroutine(DoAdvanceDay());
    }
}
