/*
 * HUD showing cash, a happiness icon derived from the star rating, a level progress bar and an
 * easy-mode marker. Update polls CareerStatus every frame and rewrites a UI element only when its
 * value differs from the cached one. The caches start at -1 or UNSET, so the first frame always
 * writes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class ITSupportUIScoring : MonoBehaviour
    {
        [SerializeField]
        private Image m_influencerBar;
        [SerializeField]
        private Text m_influencerText;
        [SerializeField]
        private RawImage m_happinessIcon;
        [SerializeField]
        private Text m_moneyAmount;
        [SerializeField]
        private GameObject m_easyIndicator;
        private CareerStatus m_careerStatus;
        private int m_setCash = -1;
        private ITSupportScoring.HappinessLevel m_setHappiness = ITSupportScoring.HappinessLevel.UNSET;
        private int m_setInfluencerAmount = -1;
        private ITSupportScoring m_scoring;
        private ITSupportStoryDLC.ITSupportProgression m_progression;

        /// <summary>
        /// Floors the rating and maps 1 to 5 stars; e.g. 3.7 gives HAPPY and 5.0 gives ECSTATIC. A
        /// value below 1, or 6 and above, logs an error and returns UNSET.
        /// </summary>
        public static ITSupportScoring.HappinessLevel GetHappinessFromStarRating(float _stars)
        {
            int wholeStars = (int) Mathf.Floor(_stars);
            ITSupportScoring.HappinessLevel happinessLevel = ITSupportScoring.HappinessLevel.UNSET;
            switch (wholeStars)
            {
                case 1:
                    happinessLevel = ITSupportScoring.HappinessLevel.UNHAPPY;
                    break;
                case 2:
                    happinessLevel = ITSupportScoring.HappinessLevel.OK;
                    break;
                case 3:
                    happinessLevel = ITSupportScoring.HappinessLevel.HAPPY;
                    break;
                case 4:
                    happinessLevel = ITSupportScoring.HappinessLevel.VERY_HAPPY;
                    break;
                case 5:
                    happinessLevel = ITSupportScoring.HappinessLevel.ECSTATIC;
                    break;
                default:
                    Debug.LogError("ITSupportUIScoring:Unable to convert stars to happiness: " + _stars);
                    break;
            }
            return happinessLevel;
        }

        private void Update()
        {
            // Looked up once and cached; the later star and kudos reads call CareerStatus.Get()
            // directly.
            if (m_careerStatus == null)
                m_careerStatus = CareerStatus.Get();

            int cash = m_careerStatus.GetCash();
            if (m_setCash != cash)
            {
                m_setCash = cash;
                m_moneyAmount.text = "$" + PlayerStatus.ToString(cash);
            }
            ITSupportScoring.HappinessLevel happinessFromStarRating = GetHappinessFromStarRating(CareerStatus.Get().GetStarRating());
            if (m_setHappiness != happinessFromStarRating)
            {
                m_setHappiness = happinessFromStarRating;
                m_happinessIcon.texture = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Scoring.GetHappinessSprite(happinessFromStarRating).texture;
            }
            int kudos = CareerStatus.Get().GetKudos();
            if (kudos != m_setInfluencerAmount)
            {
                m_setInfluencerAmount = kudos;
                int zeroIndexedLevel = LevelProgression.GetZeroIndexedLevel(kudos);
                // The bar's floor is the previous level's threshold, or 0 on the first level.
                int levelFloor = zeroIndexedLevel <= 0 ? 0 : LevelProgression.s_levelKudosThreshold[zeroIndexedLevel - 1];
                // E.g. with level index 1 and thresholds 100 and 250 at indices 0 and 1, kudos 175
                // fills (175-100)/(250-100) = 0.5 and the label reads level 2. Min caps the bar at
                // full.
                m_influencerBar.fillAmount = Mathf.Min(1f, (float) (kudos - levelFloor) / (float) (LevelProgression.s_levelKudosThreshold[zeroIndexedLevel] - levelFloor));
                m_influencerText.text = StringExt.Localized("HUD/LEVEL", true) + ": " + (zeroIndexedLevel + 1).ToString();
            }
            // Set every frame, with no change check.
            m_easyIndicator.SetActive(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.EasyModeData.CashInjection);
        }
    }
}
