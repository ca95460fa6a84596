/*
 * Each frame it reads the career status and stops if there is none. Otherwise it writes cash, the
 * zero-based level plus one, and the level progress and star rating when those optional elements
 * are set.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The career HUD: cash, level with the progress through it, and the star rating.
public class PlayerStatus : MonoBehaviour
{
    public Text m_cash;
    public Text m_level;
    public Image m_levelProgress;
    public StarRating m_starRating;

    // A whole number with thousands separators, e.g. 12345 gives "12,345".
    public static string ToString(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    void Update()
    {
        CareerStatus cs = CareerStatus.Get();
        if (!cs)
        {
            return;
        }
        int kudos = cs.GetKudos();
        int level = LevelProgression.GetZeroIndexedLevel(kudos);
        m_cash.text = "$" + ToString(cs.GetCash());
        m_level.text = (level + 1).ToString();
        if (m_levelProgress)
        {
            int start = LevelProgression.GetThreshold(level);
            int end = LevelProgression.GetThreshold(level + 1);
            // Progress is the kudos past this level's threshold over the span to the next one. For
            // example, start 100, end 300 and kudos 150 give 0.25. A zero or backwards span shows
            // a full bar.
            m_levelProgress.fillAmount = end > start ? Mathf.Clamp01((kudos - start) / (float)(end - start)) : 1f;
        }
        if (m_starRating)
        {
            m_starRating.SetRating(cs.GetStarRating());
        }
    }
}
