/*
 * Scene component carrying start-up and test settings, with inspector fields grouped into shops,
 * apps, jobs, progression and misc. Every public getter returns a constant (false, null, true or
 * 0) and does not read its serialized field, so inspector values have no effect through these
 * properties. The two setters only write their backing fields.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace ElraTor
{
    public class ITSupportSceneConfig : MonoBehaviour
    {
        /// <summary>
        /// When set, Awake returns at once; Awake does nothing else either way.
        /// </summary>
        [SerializeField]
        private bool m_disableConfigForTestScenes;

        [Header("Shops")]
        [SerializeField]
        private bool m_startWithFullInventory;

        [SerializeField]
        private bool m_startWithAllMothership;

        [SerializeField]
        private bool m_startWithFullShops;

        [SerializeField]
        private bool m_startWithUncleTimTermsAccepted;

        [SerializeField]
        private bool m_shopAppsUnlockedImmediately;

        [SerializeField]
        private bool m_customisationUnlocked;

        [SerializeField]
        private bool m_startWithAllSlotsFilled;

        [SerializeField]
        private string m_immediatelyDeliverItemLookUp;

        [Header("Apps")]
        [SerializeField]
        private bool m_fastApps;

        [SerializeField]
        private bool m_ignoreAppRequirements = false;

        [SerializeField]
        private bool m_useFastFades;

        [SerializeField]
        private bool m_allWorkshopsUnlocked;

        [SerializeField]
        private bool m_startWithTablet;

        [Header("Jobs")]
        [SerializeField]
        private string m_forceStoryJobID;

        [SerializeField]
        private string m_forceStoryline;

        [SerializeField]
        private string m_forceRandomJobID;

        [SerializeField]
        private string m_spawnPrebuildInSellSlot;

        [Header("Progression")]
        [SerializeField]
        private int m_initialXP;

        /// <summary>
        /// Defaults to true for newly added components, as m_showOnboarding does; no property reads
        /// either field.
        /// </summary>
        [SerializeField]
        private bool m_startInFastWork = true;

        [Header("Misc")]
        [SerializeField]
        private bool m_showOnboarding = true;

        /// <summary>
        /// Returns true whatever m_showOnboarding holds.
        /// </summary>
        public bool ShowOnboarding
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Like the other shop, app, workshop and tablet flags below, returns false whatever is set
        /// in the inspector.
        /// </summary>
        public bool StartWithFullInventory
        {
            get
            {
                return false;
            }
        }

        public bool StartWithAllMothership
        {
            get
            {
                return false;
            }
        }

        public bool StartWithFullShops
        {
            get
            {
                return false;
            }
        }

        public bool ShopAppsUnlocked
        {
            get
            {
                return false;
            }
        }

        public bool CustomisationUnlocked
        {
            get
            {
                return false;
            }
        }

        public bool StartWithAllSlotsFilled
        {
            get
            {
                return false;
            }
        }

        public bool UncleTimTermsAccepted
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The setter stores the value in m_immediatelyDeliverItemLookUp, but the getter still
        /// returns null, so a value set here cannot be read back through this property.
        /// </summary>
        public string ImmediatelyDeliveryItem
        {
            get
            {
                return null;
            }
            set
            {
                m_immediatelyDeliverItemLookUp = value;
            }
        }

        public bool UseFastFades
        {
            get
            {
                return false;
            }
        }

        public bool FastApps
        {
            get
            {
                return false;
            }
        }

        public bool AllWorkshopsUnlocked
        {
            get
            {
                return false;
            }
        }

        public bool TabletUnlocked
        {
            get
            {
                return false;
            }
        }

        public bool IgnoreProgramRequirements
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as ImmediatelyDeliveryItem: the setter writes m_forceStoryJobID
        /// while the getter returns null.
        /// </summary>
        public string ForcedStoryJobID
        {
            get
            {
                return null;
            }
            set
            {
                m_forceStoryJobID = value;
            }
        }

        /// <summary>
        /// ForcedStoryline, ForcedRandomJobID and PreBuildToSpawn all return null, so callers see
        /// no forced value from this component.
        /// </summary>
        public string ForcedStoryline
        {
            get
            {
                return null;
            }
        }

        public string ForcedRandomJobID
        {
            get
            {
                return null;
            }
        }

        public string PreBuildToSpawn
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Always 0, independent of m_initialXP.
        /// </summary>
        public int InitialXP
        {
            get
            {
                return 0;
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            if (m_disableConfigForTestScenes)
            {
                return;
            }
        }
    }
}
