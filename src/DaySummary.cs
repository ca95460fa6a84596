using System.Collections;
using System.Linq;
using ElraTor;
using UnityEngine;
using UnityEngine.UI;

// The end-of-day screen: today's date, cash and level, and what tomorrow brings; its button starts the next day.
public class DaySummary : MonoBehaviour
{
    public Text m_date;
    public Text m_cash;
    public Text m_level;
    public Text m_tomorrow;
    private bool m_advancing;

    public void Activate()
    {
        if (IsShown())
        {
            return;
        }
        CareerStatus cs = CareerStatus.Get();
        Calendar cal = cs.GetCalendar();
        int today = cs.GetToday();
        m_date.text = cal.GetLongDateString(today);
        m_cash.text = cs.GetCash().ToCash();
        m_level.text = LevelProgression.GetLevel(cs.GetKudos()).ToString();
        m_tomorrow.text = string.Join("\n", cal.GetEventsOnDay(today + 1).Where(x => x.IsVisible()).Select(x => x.GetDescription()));
        GameController.Get().SetCurrentState(new UIState(gameObject));
        Tutorial.OnDaySummary();
    }

    // Button: in the IT-support story the day ends only once its end-of-day dialogs allow it; they then call AdvanceDay.
    public void OnNextDay()
    {
        if (!GameController.IsITSupportDLC() || ITSupportStoryDLC.Instance.CheckDayAdvanceAllowed(false))
        {
            AdvanceDay(false);
        }
    }

    public void AdvanceDay(bool skip)
    {
        if (!m_advancing)
        {
            // Run on the career, which stays active while pop-ups hide this screen during the advance.
            CareerStatus.Get().StartCoroutine(DoAdvanceDay(skip));
        }
    }

    private IEnumerator DoAdvanceDay(bool skip)
    {
        m_advancing = true;
        if (GameController.IsITSupportDLC())
        {
            ITSupportStoryDLC.Instance.EndDay();
        }
        yield return CareerStatus.Get().AdvanceDay(skip);
        m_advancing = false;
        // A tutorial pop-up that the new day brought up covers this screen: it closes once the pop-up is read.
        while (GameController.Get().GetCurrentStateForOneSpecificInstanceWhereINeedItDontUseThisGenerically() is OnboardingUIState)
        {
            yield return null;
        }
        if (IsShown())
        {
            GameController.Get().GoToPreviousState();
        }
    }

    private bool IsShown()
    {
        return GameController.Get().GetCurrentStateForOneSpecificInstanceWhereINeedItDontUseThisGenerically() is UIState ui && ui.GetUIGameObject() == gameObject;
    }
}
