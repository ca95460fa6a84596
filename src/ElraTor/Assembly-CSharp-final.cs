/*
 * Prices and sells built PCs through an in-game email offer, defines the family of IT support
 * emails, registers the story's senders, maps an extended workstation to its save data and loads
 * floor and desk layouts from a table asset. The sell email keeps the offered ComputerSave
 * objects, and the row component prices them with the same static helpers that the accept action
 * uses, so the displayed offer and the cash paid come from one calculation. Accepting adds the
 * cash, then destroys the matching computer in a DLC_IT_SELL bench slot. Most emails build
 * localization keys from stored IDs. Sprites, progression and the entity manager all come from the
 * scene singleton ITSupportStoryDLC, which must exist whenever these methods run.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace ElraTor
{
    #region File: ITSupportEmailRowSinglePC.cs

    /// <summary>
    /// Fills one PC row of a sell offer from a ComputerSave. Its static helpers turn the benchmark
    /// score into an offer and then subtract any penalty for a broken or unstable build.
    /// </summary>
    public class ITSupportEmailRowSinglePC : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Text m_pcName;
        [SerializeField]
        private UnityEngine.UI.Text m_costToBuild;
        [SerializeField]
        private UnityEngine.UI.Text m_offer;
        [SerializeField]
        private UnityEngine.UI.Text m_penaltyTitle;
        [SerializeField]
        private UnityEngine.UI.Text m_penalty;
        [SerializeField]
        private UnityEngine.UI.Text m_profit;
        [SerializeField]
        private UnityEngine.UI.Image m_thumbnail;
        [SerializeField]
        private JobStatusPartsPane m_partsPane;
        [SerializeField]
        private UnityEngine.UI.Text m_benchmark;
        [SerializeField]
        private UnityEngine.UI.Image m_benchmarkBacking;
        [SerializeField]
        private UnityEngine.UI.Button m_sellButton;

        /// <summary>
        /// Save shown by the last ShowComputer call. It is replaced on each call.
        /// </summary>
        private ComputerSave m_computerSave;
        /// <summary>
        /// Day the offer email was sent. Update compares it with the career day to lock the sell
        /// button.
        /// </summary>
        private int m_emailDay;

        /// <summary>
        /// Offer before penalties: a percentage of the 3DMark-style score, rounded up to a whole
        /// hundred.
        /// </summary>
        private static int GetMaxSellPrice(ComputerSave _save)
        {
            int benchmarkScore = _save.Get3dMarkScore();
            // Dividing by 100.0f keeps this in float, so a percentage below 100 doesn't truncate
            // to zero.
            float fPrice = benchmarkScore * (ITSupportPCSellingConstants.PercentageOfBenchmark / 100.0f);
            //round up to nearest 100
            fPrice = Mathf.Ceil(fPrice / 100.0f) * 100.0f;

            return (int)fPrice;
        }

        /// <summary>
        /// Maps the PC's penalty type to a localization key and a percentage of _price. The reason
        /// comes back null only for NONE, and callers use that to tell whether any penalty applies.
        /// </summary>
        public static void GetBrokenPCPenalty(ComputerSave _save, int _price, out int _penalty, out string _reasonLookUp)
        {
            int percentage = 0;
            switch (ITSupportSelling.CheckPCPenalty(_save))
            {
                case ITSupportSelling.PenaltyType.NONE:
                    _reasonLookUp = null;
                    percentage = 0;
                    break;
                case ITSupportSelling.PenaltyType.NO_OS:
                    _reasonLookUp = "Sell/PenaltyReason_NoOS";
                    percentage = ITSupportPCSellingConstants.NoOSPenaltyPercentage;
                    break;
                case ITSupportSelling.PenaltyType.CPU_OVERCLOCKED_TOO_FAR:
                case ITSupportSelling.PenaltyType.GPU_OVERCLOCKED_TOO_FAR:
                    _reasonLookUp = "Sell/PenaltyReason_NotStable";
                    percentage = ITSupportPCSellingConstants.NotStablePenaltyPercentage;
                    break;
                // Penalty types not listed above are still priced with the no-OS percentage, but
                // they get their own reason key, so the sale can go ahead.
                default:
                    Debug.LogError("Trying to sell a PC that has an unuspported issue.");
                    _reasonLookUp = "Sell/PenaltyReason_Other";
                    percentage = ITSupportPCSellingConstants.NoOSPenaltyPercentage;
                    break;
            }

            // The cast truncates. A price of 1299 and a 15 percent penalty give 194.85, stored as
            // 194.
            if (percentage > 0)
            {
                _penalty = (int)(_price * (percentage / 100.0f));
            }
            else
            {
                _penalty = 0;
            }
        }

        /// <summary>
        /// Price actually paid on acceptance, which is the offer minus the penalty. ShowComputer
        /// repeats these steps inline so that it can also show the parts.
        /// </summary>
        public static int GetFinalSellPrice(ComputerSave _save)
        {
            int maxSellPrice = GetMaxSellPrice(_save);
            string reason;
            int penalty;
            GetBrokenPCPenalty(_save, maxSellPrice, out penalty, out reason);

            int finalSellPrice = maxSellPrice - penalty;
            return finalSellPrice;
        }

        /// <summary>
        /// Fills every label from the save. Cost to build is what was paid for the parts, and
        /// profit is final price minus that cost, so it can be negative.
        /// </summary>
        public void ShowComputer(ComputerSave _save, int _emailDay)
        {
            m_computerSave = _save;
            m_pcName.text = m_computerSave.caseID.GetPart().m_uiName;

            int paid = m_computerSave.DLC2GetValuePaidForParts();
            int maxSell = GetMaxSellPrice(m_computerSave);
            int penalty;
            string reason;
            GetBrokenPCPenalty(m_computerSave, maxSell, out penalty, out reason);
            int finalSell = maxSell - penalty;
            int profitLoss = finalSell - paid;

            m_costToBuild.text = paid.ToCash();
            m_offer.text = maxSell.ToCash();
            // Penalty rows are shown only when a penalty applies. Whenever the penalty is above
            // zero the reason is non-null, so localizing it here can't hit a null.
            if (penalty > 0)
            {
                m_penaltyTitle.gameObject.SetActive(true);
                m_penalty.gameObject.SetActive(true);
                m_penaltyTitle.text = string.Format("Sell/PenaltyHeader".Localized(), reason.Localized());
                // Negated so the penalty reads as a deduction, for example 260 shows as -260.
                m_penalty.text = (-penalty).ToCash();
            }
            else
            {
                m_penaltyTitle.gameObject.SetActive(false);
                m_penalty.gameObject.SetActive(false);
            }

            m_profit.text = profitLoss.ToCash();

            m_thumbnail.sprite = PartsDatabase.GetProductIcon(m_computerSave.caseID.GetPart());

            m_partsPane.Init(_save, JobStatusPart.PriceMode.Invoice);

            int score = _save.Get3dMarkScore();

            // A score of zero or less counts as not benchmarked, so the label is blanked and its
            // backing hidden rather than showing 0.
            m_benchmark.text = (score <= 0) ? string.Empty : score.ToString();

            m_benchmarkBacking.gameObject.SetActive((score > 0));
            m_benchmarkBacking.color = Color.white;
            
            m_emailDay = _emailDay;
        }

        /// <summary>
        /// Locks the sell button once the career day moves past the email's day. Nothing in this
        /// class turns it back on.
        /// </summary>
        public void Update()
        {
            if (m_emailDay != CareerStatus.Get().GetToday())
            {
                m_sellButton.interactable = false;
            }
        }
    }
    #endregion

    #region File: ITSupportEmails.cs
    public class ITSupportEmails
    {

    };

    #region ITSupportEmailBase

    /// <summary>
    /// Shared base for IT support emails. It stores the sender as an ID string and resolves the
    /// sender entity only when it is first needed.
    /// </summary>
    [System.Serializable]
    public class ITSupportEmailBase : Email
    {
        /// <summary>
        /// Not serialized, so after loading it is null until FromEntity looks it up again from
        /// m_fromID.
        /// </summary>
        [System.NonSerialized]
        private ITSupportEntityBase m_fromEntity;

        /// <summary>
        /// Sender ID for the entity manager. Subclasses set it in their constructors.
        /// </summary>
        protected string m_fromID;

        public ITSupportEmailBase(int day) : base(day)
        {
        }

        /// <summary>
        /// Fetches the entity from the scene singleton's manager on first access and caches it.
        /// GetEntity returns null for a null or unknown ID.
        /// </summary>
        protected ITSupportEntityBase FromEntity
        {
            get
            {
                if (m_fromEntity == null)
                {
                    m_fromEntity = SceneOnlySingleton<ITSupportStoryDLC>.Instance.EntityManager.GetEntity(m_fromID);
                }

                return m_fromEntity;
            }
        }

        public override string GetFrom()
        {
            return FromEntity.GetEmailLookUp().Localized();
        }

        public override string GetSubject()
        {
            return "GetSubject not implemented";
        }

        public override string GetBody()
        {
            return "GetBody not implemented";
        }
    };
    #endregion

    #region ITSupportNewWeekIntroMessage
    /// <summary>
    /// Weekly email whose subject and body are raw localization keys held in the email. The sender
    /// ID is copied from the given entity.
    /// </summary>
    [System.Serializable]
    public class ITSupportNewWeekEmail : ITSupportEmailBase
    {
        private string m_body;
        private string m_subject;
        private int m_budget;

        /// <summary>
        /// Format arguments for the body. The first is always the single param, even when it is
        /// null, followed by any extras in order.
        /// </summary>
        protected List<string> m_params = new List<string>();

        public ITSupportNewWeekEmail(string body, string subject, ITSupportEntityBase fromEntity,  string param, int day, int budget, List<string> m_extraParams = null) : base(day)
        {
            m_body = body;
            m_fromID = fromEntity.ID;
            m_subject = subject;
            m_budget = budget;

            m_params.Add(param);
            if (m_extraParams != null)
            {
                m_params.AddRange(m_extraParams);
            }
        }

        public override string GetSubject()
        {
            return m_subject.Localized();
        }

        public override string GetBody()
        {
            // Format runs first, and only then is the literal [BUDGET] token replaced. A budget of
            // 500 turns "[BUDGET]" into "500" whatever the arguments were.
            string body = string.Format(m_body.Localized(), m_params.ToArray());
            body = body.Replace("[BUDGET]", m_budget.ToString());
            return body;
        }
    };
    #endregion

    #region ITSupportEmailMessage
    /// <summary>
    /// Email whose subject and body keys come from one ID. The sender ID picks the icon, the button
    /// label and the shop the button opens.
    /// </summary>
    [System.Serializable]
    public class ITSupportEmailMessage : ITSupportEmailBase
    {
        private string m_id;
        private string m_rewardID;

        protected List<string> m_params = new List<string>();

        public ITSupportEmailMessage(string id, string fromId, string param, int day, List<string> m_extraParams = null) : base(day)
        {
            m_id = id;
            m_fromID = fromId;

            m_params.Add(param);
            if (m_extraParams != null)
            {
                m_params.AddRange(m_extraParams);
            }
        }

        public override string GetSubject()
        {
            // An ID of "X" gives the key "Email/X_SUBJECT". GetBody uses "_BODY" in the same way.
            string key = "Email/" + m_id + "_SUBJECT";
            return key.Localized();
        }

        public override string GetBody()
        {
            string key = "Email/" + m_id + "_BODY";

            return string.Format(key.Localized(), m_params.ToArray());
        }

        /// <summary>
        /// Only the three sender IDs listed get their own sprite. Any other sender falls back to
        /// the base icon.
        /// </summary>
        public override Sprite GetIcon()
        {
            Sprite sprite = null;
            switch (m_fromID)
            {
                case "MOTHERSHIP":
                    sprite = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetMothershipEmailSprite();
                    break;

                case "UNCLE_TIM":
                    sprite = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetUncleTimEmailSprite();
                    break;

                case "BUYER_DAVE":
                    sprite = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetSellingPCEmailSprite();
                    break;

                default:
                    sprite = base.GetIcon();
                    break;
            }

            return sprite;
        }

        /// <summary>
        /// The first param doubles as a reward ID. It is granted only while IsUnread still reports
        /// true, and that check runs before base.OnRead is called. A null or empty first param
        /// grants nothing.
        /// </summary>
        public override void OnRead()
        {
            if (IsUnread())
            {
                if (m_params != null && m_params.Count > 0)
                {
                    string param = m_params[0];
                    if (!string.IsNullOrEmpty(param))
                    {
                        ITSupportJob.GiveReward(param, "ITSupportEmailMessage");
                    }
                }
            }

            base.OnRead();
        }

        /// <summary>
        /// MOTHERSHIP emails always offer the shop button. UNCLE_TIM emails offer it only for the
        /// shop-unlock email, and every other case uses the base label.
        /// </summary>
        public override string GetPositiveAction()
        {
            switch(m_fromID)
            {
                case "MOTHERSHIP":
                    return ITSupportShopEmailMessage.GetGoToShopText();

                case "UNCLE_TIM":
                    if (m_id == "UNCLE_TIM_EMAIL_SHOPUNLOCK")
                    {
                        return ITSupportShopEmailMessage.GetGoToShopText();
                    }
                    break;

                default:
                    break;
            }

            return base.GetPositiveAction();
        }

        /// <summary>
        /// Calls the base action first, then opens the shop for MOTHERSHIP or UNCLE_TIM senders.
        /// HandleGoToShopAction does nothing while the tablet is locked.
        /// </summary>
        public override void OnPositiveAction()
        {
            base.OnPositiveAction();

            switch (m_fromID)
            {
                case "MOTHERSHIP":
                    ITSupportShopEmailMessage.HandleGoToShopAction(ITSupportShopEmailMessage.ShopType.MOTHERSHIP);
                    break;

                case "UNCLE_TIM":
                    ITSupportShopEmailMessage.HandleGoToShopAction(ITSupportShopEmailMessage.ShopType.UNCLE_TIM);
                    break;

                default:
                    break;
            }
        }
    };
    #endregion

    #region ITSupportEmailMessageExplicitIDs
    /// <summary>
    /// Email that stores full localization keys for subject, body and sender rather than building
    /// them. GetFrom is overridden, so the sender entity is never looked up.
    /// </summary>
    [System.Serializable]
    public class ITSupportEmailMessageExplicitIDs : ITSupportEmailBase
    {
        private string m_bodyLookup;
        private string m_subjectLookup;
        private string m_fromLookup;
        private string m_associatedJobID;

        protected List<string> m_params = new List<string>();

        public ITSupportEmailMessageExplicitIDs(string bodyId, string subjectId, string fromId, string param, int day, string _associatedJobID, List<string> m_extraParams = null) : base(day)
        {
            m_bodyLookup = bodyId;
            m_subjectLookup = subjectId;
            m_fromLookup = fromId;

            m_associatedJobID = _associatedJobID;

            m_params.Add(param);
            if (m_extraParams != null)
            {
                m_params.AddRange(m_extraParams);
            }
        }

        public override string GetSubject()
        {
            return m_subjectLookup.Localized();
        }

        public override string GetBody()
        {
            return string.Format(m_bodyLookup.Localized(), m_params.ToArray());
        }

        public override string GetFrom()
        {
            return m_fromLookup.Localized();
        }

        /// <summary>
        /// On the first read, gives the reward of the associated job. An ID that finds no job only
        /// logs an error, and an empty ID skips the reward.
        /// </summary>
        public override void OnRead()
        {
            if (IsUnread())
            {
                if (!string.IsNullOrEmpty(m_associatedJobID))
                {
                    JobDesc jobDesc = CareerDesc.GetJobDesc(m_associatedJobID);
                    if( jobDesc != null )
                    {
                        ITSupportJob.GiveReward(jobDesc);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("ITSupportEmailMessageExplicitIDs:Unable to find job for associated ID: " + m_associatedJobID);
                    }
                }
            }

            base.OnRead();
        }
    };
    #endregion

    #region ITSupportBudgetSummaryEmailMessage
    /// <summary>
    /// Budget summary email. Its keys are built from the ID exactly as in ITSupportEmailMessage,
    /// but it has no reward, icon or action behaviour.
    /// </summary>
    [System.Serializable]
    public class ITSupportBudgetSummaryEmailMessage : ITSupportEmailBase
    {
        private string m_id;

        protected List<string> m_params = new List<string>();

        public ITSupportBudgetSummaryEmailMessage(string id, string fromId, string param, int day, List<string> m_extraParams = null) : base (day)
        {
            m_id = id;
            m_fromID = fromId;

            m_params.Add(param);
            if (m_extraParams != null)
            {
                m_params.AddRange(m_extraParams);
            }
        }

        public override string GetSubject()
        {
            string key = "Email/" + m_id + "_SUBJECT";
            return key.Localized();
        }

        public override string GetBody()
        {
            string key = "Email/" + m_id + "_BODY";

            return string.Format(key.Localized(), m_params.ToArray());
        }
    };
    #endregion

    #region ITSupportAppraisalEmailMessage
    [System.Serializable]
    public class ITSupportAppraisalEmailMessage : ITSupportEmailBase
    {
        protected List<string> m_params = new List<string>();

        public ITSupportAppraisalEmailMessage(string id, string fromId, string param, int day, List<string> m_extraParams = null) : base(day)
        {
            m_fromID = fromId;

            m_params.Add(param);
            if (m_extraParams != null)
            {
                m_params.AddRange(m_extraParams);
            }
        }

        public override string GetSubject()
        {
            return "TODO:APPRAISAL SUBJECT";
        }

        public override string GetBody()
        {
            return "TODO:APPRAISAL BODY";
        }
    };
    #endregion

    #region ITSupportShopEmailMessage
    /// <summary>
    /// Shop notice whose keys come from the shop type and the message type. A MOTHERSHIP new-items
    /// notice also picks one of several numbered text variants.
    /// </summary>
    [System.Serializable]
    public class ITSupportShopEmailMessage : ITSupportEmailBase
    {
        public enum ShopType { UNCLE_TIM, MOTHERSHIP };
        public enum MessageType { NEW_ITEMS, LAST_CHANCE, LATE };

        private ShopType m_shopType;
        private MessageType m_messageType;

        private int m_mothershipRandomIndex;

        protected List<string> m_shopItems = new List<string>();

        /// <summary>
        /// The variant count is found by probing the new-items subject keys _1, _2, … until one is
        /// missing. If _1 to _3 exist, the loop stops at 4 and Random.Range(1, 4) picks 1, 2 or 3.
        /// </summary>
        public ITSupportShopEmailMessage(ShopType _shopType, MessageType _messageType, int day, List<string> _shopItems) : base (day)
        {
            m_shopType = _shopType;
            m_messageType = _messageType;

            // Keeps the caller's list itself rather than a copy, so GetItems returns that same
            // list.
            m_shopItems = _shopItems;

            string key = "Email/MOTHERSHIP_EMAIL_NEW_ITEMS_SUBJECT_";
            int randMax = 1;
           
            string res;
            while (LocalizationManager.TryGetTermTranslation(key + randMax, out res))
            {
                randMax += 1;
            }

            // Picked once at construction, so subject and body always use the same variant. It is
            // used only when GetPostFix applies.
            m_mothershipRandomIndex = Random.Range(1, randMax);
        }

        public List<string> GetItems()
        {
            return m_shopItems;
        }

        public ShopType GetShopType()
        {
            return m_shopType;
        }

        public MessageType GetMessageType()
        {
            return m_messageType;
        }

        public override Sprite GetIcon()
        {
            Sprite sprite = null;
            switch(m_shopType)
            {
                case ShopType.MOTHERSHIP:
                    sprite = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetMothershipEmailSprite();
                    break;

                case ShopType.UNCLE_TIM:
                    sprite = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetUncleTimEmailSprite();
                    break;
            }

            return sprite;
        }

        /// <summary>
        /// Builds the shared key stem. For example UNCLE_TIM with LATE gives
        /// "UNCLE_TIM_EMAIL_LATE_ITEMS".
        /// </summary>
        private string GetLookUpPrefix()
        {
            string lookUpTerm = string.Empty;
            switch (m_shopType)
            {
                case ShopType.MOTHERSHIP:
                    lookUpTerm = "MOTHERSHIP_EMAIL";
                    break;

                case ShopType.UNCLE_TIM:
                    lookUpTerm = "UNCLE_TIM_EMAIL";
                    break;

            }

            switch (m_messageType)
            {
                case MessageType.NEW_ITEMS:
                    lookUpTerm += "_NEW_ITEMS";
                    break;

                case MessageType.LAST_CHANCE:
                    lookUpTerm += "_LAST_CHANCE";
                    break;

                case MessageType.LATE:
                    lookUpTerm += "_LATE_ITEMS";
                    break;
            }

            return lookUpTerm;
        }

        /// <summary>
        /// Only MOTHERSHIP new-items notices get a variant suffix. With index 2 the body key
        /// becomes "Email/MOTHERSHIP_EMAIL_NEW_ITEMS_BODY_2".
        /// </summary>
        private string GetPostFix()
        {
            if (m_shopType == ShopType.MOTHERSHIP && m_messageType == MessageType.NEW_ITEMS)
            {
                return "_" + m_mothershipRandomIndex;
            }

            return string.Empty;
        }

        public override string GetSubject()
        {
            string key = GetLookUpPrefix() + "_SUBJECT" + GetPostFix();

            return ("Email/" + key).Localized();
        }

        public override string GetBody()
        {
            string key = GetLookUpPrefix() + "_BODY" + GetPostFix();
            string bodyString = ("Email/" + key).Localized();
            return bodyString;
        }

        public override string GetFrom()
        {
            string from = "NOT_FOUND";
            switch (m_shopType)
            {
                case ShopType.MOTHERSHIP:
                    from = "MOTHERSHIP_EMAIL";
                    break;

                case ShopType.UNCLE_TIM:
                    from = "UNCLE_TIM_EMAIL";
                    break;

            }

            return ("Staff/" + from).Localized();
        }

        /// <summary>
        /// Returns an empty label until the tablet is unlocked. The shared helper lets
        /// ITSupportEmailMessage show the same label.
        /// </summary>
        public static string GetGoToShopText()
        {
            if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().TabletUnlocked)
            {
                return string.Empty;
            }
            
            return "UI/GO_TO_SHOP".Localized();
        }

        public override string GetPositiveAction()
        {
            return GetGoToShopText();
        }

        /// <summary>
        /// Guarded by the same tablet unlock as the label. It first replaces the state with a
        /// WalkingState and clears earlier states, then enters a PhoneState on the tablet
        /// controller before opening the app.
        /// </summary>
        public static void HandleGoToShopAction(ShopType _shopType)
        {
            if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().TabletUnlocked)
            {
                return;
            }

            GameController.instance.SetCurrentStateAndClearPrevious(new WalkingState());
            GameController.instance.SetCurrentState(new PhoneState(SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController));
            switch (_shopType)
            {
                case ShopType.MOTHERSHIP:
                    // MOTHERSHIP opens the tablet app with index 0 and UNCLE_TIM opens it with
                    // index 1.
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.Phone.OpenAppAndShowData(0, null, true);
                    break;

                case ShopType.UNCLE_TIM:
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.Phone.OpenAppAndShowData(1, null, true);
                    break;
            }
        }

        public override void OnPositiveAction()
        {
            base.OnPositiveAction();

            HandleGoToShopAction(m_shopType);
        }
    };
    #endregion

    #region ITSupportSellEmailMessage
    /// <summary>
    /// Purchase offer for the PCs on the sell bench. It can be accepted or rejected once, and only
    /// on a sell day.
    /// </summary>
    [System.Serializable]
    public class ITSupportSellEmailMessage : ITSupportEmailBase
    {
        [SerializeField]
        private List<ComputerSave> m_sellComputers;
        /// <summary>
        /// Serialized, so a finished offer stays closed after the game is saved and loaded.
        /// </summary>
        [SerializeField]
        private bool m_offerAcceptedOrRejected;

        protected List<string> m_params = new List<string>();

        public ITSupportSellEmailMessage(List<ComputerSave> _sellComputers, string param, int day, List<string> m_extraParams = null) : base(day)
        {
            m_params.Add(param);
            if (m_extraParams != null)
            {
                m_params.AddRange(m_extraParams);
            }

            m_sellComputers = _sellComputers;
        }

        public override string GetSubject()
        {
            return ("Email/SELL_SUBJECT").Localized();
        }

        /// <summary>
        /// Price 0 is passed because only the reason is needed: a non-null reason means the first
        /// PC has a penalty, and that selects the penalty wording.
        /// </summary>
        public override string GetBody()
        {
            string reason;
            int penalty;
            ITSupportEmailRowSinglePC.GetBrokenPCPenalty(m_sellComputers[0], 0, out penalty, out reason);
            if (reason != null)
            {
                return ("Email/SELL_PENALTY_BODY").Localized();
            }

            return ("Email/SELL_BODY").Localized();
        }

        public override string GetFrom()
        {
            return GetFromAsString();
        }

        public static string GetFromAsString()
        {
            return ("Staff/BUYER_DAVE_EMAIL").Localized();
        }

        public List<ComputerSave> GetPCsForSale()
        {
            return m_sellComputers;
        }

        /// <summary>
        /// The offer can be acted on only while it is undecided and the story reports a sell day.
        /// The button labels and both actions all go through this check.
        /// </summary>
        private bool AllowedToSellPCs()
        {
            // Check if we have already accepted or rejected the offer. 
            if (m_offerAcceptedOrRejected)
            {
                return false;
            }

            // Check if it is the correct day to sell PCs.
            if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.IsSellDay())
            {
                return false;
            }

            return true;
        }

        public override string GetPositiveAction()
        {
            if (AllowedToSellPCs())
            {
                return ("UI/SELL_ACCEPT_OFFER").Localized();
            }
            
            return string.Empty;
        }

        /// <summary>
        /// When the offer can no longer be acted on, the negative button becomes a discard, and
        /// OnNegativeAction then removes the email.
        /// </summary>
        public override string GetNegativeAction()
        {
            if (AllowedToSellPCs() == false)
            {
                return "Email/DISCARD".Localized();
            }

            return ("UI/SELL_REJECT_OFFER").Localized();
        }

        /// <summary>
        /// Only the first PC in the list is priced and sold. Cash is added before the bench search,
        /// so a PC not found in any DLC_IT_SELL slot still pays out, logs an error and closes the
        /// offer.
        /// </summary>
        public override void OnPositiveAction()
        {
            if (AllowedToSellPCs())
            {
                ComputerSave save = m_sellComputers[0];
                int sellPrice = ITSupportEmailRowSinglePC.GetFinalSellPrice(save);

                CareerStatus.Get().AddCash(sellPrice);
                SoundPlayer.Get().Play2DSound(SoundPlayer.Get().m_sellItemSound);
                ITSupportAchievements.CheckPCSellingAchievements();

                bool found = false;
                SaveLoadSystem slsys = WorkshopController.Get().slsys;
                foreach (BenchSlot slot in slsys.benchSlots)
                {
                    if (slot.m_type == BenchSlot.Type.DLC_IT_SELL)
                    {
                        // The slot's computer is compared with the offered save using ==, and the
                        // search stops at the first match.
                        if (slot.GetComputerButDontDoAnythingElseWithIt() == save)
                        {
                            slot.DestroyComputer();
                            found = true;
                            break;
                        }
                    }
                }

                if (!found)
                {
                    Debug.LogError("ITSupportEmailRowSinglePC:OnSellButtonPress:Unable to find this PC for selling");
                }

                m_offerAcceptedOrRejected = true;
            }
        }

        /// <summary>
        /// A reject only marks the offer as decided and keeps the email. Once the offer can't be
        /// acted on, the same button removes the email.
        /// </summary>
        public override void OnNegativeAction()
        {
            if (AllowedToSellPCs())
            {
                m_offerAcceptedOrRejected = true;
            }
            else
            {
                Remove();
            }
        }

        public override Sprite GetIcon()
        {
            return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetSellingPCEmailSprite();
        }
    };
    #endregion

    #region ITSupportSellReminderEmailMessage
    /// <summary>
    /// Sell reminder from the same buyer as the offer, using fixed keys.
    /// </summary>
    [System.Serializable]
    public class ITSupportSellReminderEmailMessage : ITSupportEmailBase
    {
        public ITSupportSellReminderEmailMessage(int day) : base(day)
        {
        }

        public override string GetSubject()
        {
            return "Email/SELL_EMAIL_REMINDER_SUBJECT".Localized();
        }

        public override string GetBody()
        {
            return "Email/SELL_EMAIL_REMINDER_BODY".Localized();
        }

        public override string GetFrom()
        {
            return ITSupportSellEmailMessage.GetFromAsString();
        }

        public override Sprite GetIcon()
        {
            return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetSellingPCEmailSprite();
        }
    };
    #endregion

    #region ITSupportSellNoPCsMessage
    /// <summary>
    /// Sent when no PC is there to sell. It uses fixed keys and the buyer's sender name and icon.
    /// </summary>
    [System.Serializable]
    public class ITSupportSellNoPCsMessage : ITSupportEmailBase
    {
        public ITSupportSellNoPCsMessage(int day) : base(day)
        {
        }

        public override string GetSubject()
        {
            string key = "Email/SELL_EMAIL_NO_PC_SUBJECT";
            return key.Localized();
        }

        public override string GetBody()
        {
            string key = "Email/SELL_EMAIL_NO_PC_BODY";
            return key.Localized();
        }

        public override string GetFrom()
        {
            return ITSupportSellEmailMessage.GetFromAsString();
        }

        public override Sprite GetIcon()
        {
            return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetSellingPCEmailSprite();
        }
    };
    #endregion

    #region ITSupportSellRejectedMessage
    /// <summary>
    /// Rejection notice whose wording depends on how many PCs remain. Subject and body each pick
    /// one of five numbered variants.
    /// </summary>
    [System.Serializable]
    public class ITSupportSellRejectedMessage : ITSupportEmailBase
    {
        [SerializeField]
        private int m_quantityRemaining;
        private int m_subjectIndex;
        private int m_bodyIndex;

        public ITSupportSellRejectedMessage(int _quantityRemaining, int day) : base(day)
        {
            m_quantityRemaining = _quantityRemaining;
        }

        public override string GetSubject()
        {
            string key = "Email/SELL_REJECT_SINGLE_SUBJECT_";
            // A count of 1 or less uses the single wording, and 2 or more uses the multiple
            // wording.
            if (m_quantityRemaining > 1)
            {
                key = "Email/SELL_REJECT_MULTIPLE_SUBJECT_";
            }

            //choose subject at random
            if (m_subjectIndex == 0)
            {
                m_subjectIndex = Random.Range(1, 6);
            }
            key += m_subjectIndex;

            return key.Localized();
        }

        public override string GetBody()
        {
            string key = "Email/SELL_REJECT_SINGLE_BODY_";
            if (m_quantityRemaining > 1)
            {
                key = "Email/SELL_REJECT_MULTIPLE_BODY_";
            }

            //choose body at random
            if (m_bodyIndex == 0)
            {
                m_bodyIndex = Random.Range(1, 6);
            }
            key += m_bodyIndex;

            return key.Localized();
        }

        public override string GetFrom()
        {
            return ITSupportSellEmailMessage.GetFromAsString();
        }

        public override Sprite GetIcon()
        {
            return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.GetSellingPCEmailSprite();
        }
    };
    #endregion
    #endregion

    #region File: ITSupportEntityManager.cs
    //General stuff
    //Person definitions
    public abstract class ITSupportEntityBase
    {
        /// <summary>
        /// Key in ITSupportEntityManager. RegisterEntity rejects a null or empty ID.
        /// </summary>
        protected string m_id;

        //public methods
        public abstract string GetEmailLookUp();
        public abstract string GetDisplayNameLocalised();

        public string ID
        {
            get { return m_id; }
        }

        /// <summary>
        /// Adds this entity to the scene singleton's manager. The returned success flag is
        /// discarded.
        /// </summary>
        public void RegisterEntity()
        {
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.EntityManager.RegisterEntity(this);
        }
    };

    /// <summary>
    /// Registry of story entities keyed by ID, used by emails to resolve their sender from a stored
    /// ID.
    /// </summary>
    public class ITSupportEntityManager
    {
        private Dictionary<string, ITSupportEntityBase> m_entities = new Dictionary<string, ITSupportEntityBase>();

        /// <summary>
        /// Rejects an empty ID or a repeated ID with an error and returns false. For a repeat the
        /// first entity stays registered.
        /// </summary>
        public bool RegisterEntity(ITSupportEntityBase _entity)
        {
            if (string.IsNullOrEmpty(_entity.ID))
            {
                Debug.LogError("ITSupportEntityManager:Unable to register entity without an ID");
                return false;
            }

            if (m_entities.ContainsKey(_entity.ID))
            {
                Debug.LogError("ITSupportEntityManager:An entity with this name already exists: " + _entity.ID);
                return false;
            }

            m_entities[_entity.ID] = _entity;
            return true;
        }

        /// <summary>
        /// Returns null, with an error, for a null ID or an ID that was never registered. Callers
        /// must cope with null.
        /// </summary>
        public ITSupportEntityBase GetEntity(string _id)
        {
            if (_id == null)
            {
                Debug.LogError("ITSupportEntityManager:GetEntity:NULL id passed in, returning null");
                return null;
            }

            if (!m_entities.ContainsKey(_id))
            {
                Debug.LogError("ITSupportEntityManager:GetEntity:No entity found with this ID: " + _id);
                return null;
            }

            return m_entities[_id];
        }
    };
    #endregion

    #region File: ITSupportExtendedWorkstation.cs
    /// <summary>
    /// Workstation that reads its extended data from the IT support progression, using an index
    /// taken from its bench ID.
    /// </summary>
    public class ITSupportExtendedWorkstation : ExtendedWorkStationBase
    {
        [SerializeField]
        private ITSupportOffsiteArea m_offsiteArea;

        public ITSupportOffsiteArea OffsiteArea
        {
            get { return m_offsiteArea; }
        }

        protected override EsportsStoryDLC.EsportsProgression.ExtendedWorkStationData Data
        {
            get { return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetWorkStationData().GetExtendedWorkStationData(GetOffsiteSaveIndex()); }
        }

        /// <summary>
        /// Subtracts 11 from the bench ID, so a bench ID of 13 maps to save index 2.
        /// </summary>
        private int GetOffsiteSaveIndex()
        {
            int Index = (int)m_benchID - 11;

            return Index;
        }
    };
    #endregion

    #region File: ITSupportFloors.cs
    /// <summary>
    /// One floor row from the floor table, with its staff, management and printer desks and a score
    /// category from 0 to 5.
    /// </summary>
    public class ITSupportFloorDesc : HTMLTableReadable
    {
        private string m_id;
        private string m_printerDesk;
        private int m_scoreCategory;

        List<string> m_staffDesks = new List<string>();
        List<string> m_managementDesks = new List<string>();

        public string ID
        {
            get { return m_id; }
        }

        public int ScoreCategory
        {
            get { return m_scoreCategory; }
        }

        /// <summary>
        /// Splits a comma list and appends the trimmed IDs. "A1,,B2" gives A1 and B2, because empty
        /// entries are dropped. A whitespace-only entry trims to empty, logs a warning and stops
        /// the parse, keeping only the IDs before it.
        /// </summary>
        private void ParseDeskType(string source, ref List<string> desks)
        {
            string[] delimeter = new string[] { ",", };
            string[] splitData = source.Split(delimeter, System.StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < splitData.Length; ++i)
            {
                string split = splitData[i].Trim();
                if (!string.IsNullOrEmpty(split))
                {
                    desks.Add(split);
                }
                else
                {
                    Debug.LogWarningFormat("ITSupportFloorDesc: Unable to parse Desk: {0} ", splitData[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Takes one column name and cell value and returns true when the column is known. Desk
        /// columns append to their lists, so importing the same row twice duplicates the desks.
        /// </summary>
        public bool ImportProp(string name, string value, GetString errorStack)
        {
            switch (name)
            {
                case "Staff Desk":
                    ParseDeskType(value, ref m_staffDesks);
                    return true;

                case "Management Desk":
                    ParseDeskType(value, ref m_managementDesks);
                    return true;

                case "Printer Desk":
                    m_printerDesk = value.Trim();
                    return true;

                case "Score Category":
                    {
                        // Text that is not an integer fails the import. A number outside 0 to 5 is
                        // logged and reset to 0, but the import still succeeds, so "7" becomes 0.
                        if (!int.TryParse(value, out m_scoreCategory))
                        {
                            Debug.LogError("ITSupportFloorDesc:Unable to parse the Score Category: " + value);
                            return false;
                        }

                        if (m_scoreCategory < 0 || m_scoreCategory >= 6)
                        {
                            Debug.LogError("ITSupportFloorDesc:Score Category is out of range, setting to 0: " + m_scoreCategory);
                            m_scoreCategory = 0;
                        }
                    }
                    return true;
            }

            return false;
        }

        public List<string> GetAllStaffDesks()
        {
            return m_staffDesks;
        }

        public List<string> GetAllManagementDesks()
        {
            return m_managementDesks;
        }

        public void Initialise(string id)
        {
            m_id = id;
        }

        /// <summary>
        /// Desk IDs match regardless of case. The printer desk is checked first, then the
        /// management desks, then the staff desks.
        /// </summary>
        public bool HasThisDesk(string _deskID)
        {
            if (string.Equals(_deskID, m_printerDesk, System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            foreach (string deskID in m_managementDesks)
            {
                if (string.Equals(_deskID, deskID, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            foreach (string deskID in m_staffDesks)
            {
                if (string.Equals(_deskID, deskID, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        public string GetNameLocalised()
        {
            string key = "Floors/" + m_id;
            return key.Localized();
        }
    };

    /// <summary>
    /// Loads all floor rows from a table asset. Initialise must run before any lookup, because the
    /// dictionary is null until then.
    /// </summary>
    public class ITSupportFloors : MonoBehaviour
    {
        [SerializeField]
        private TextAsset m_floorData;

        Dictionary<string, ITSupportFloorDesc> m_floors;

        /// <summary>
        /// Returns the dictionary's live value view rather than a copy.
        /// </summary>
        public Dictionary<string, ITSupportFloorDesc>.ValueCollection GetFloorsIterator()
        {
            return m_floors.Values;
        }

        public void Initialise()
        {
            // The floor's ID comes from its dictionary key, so GetFloor(id) and floor.ID always
            // agree.
            m_floors = HTMLTableReader.GetContents<ITSupportFloorDesc>(m_floorData);
            foreach (KeyValuePair<string, ITSupportFloorDesc> pair in m_floors)
            {
                pair.Value.Initialise(pair.Key);
            }
        }

        /// <summary>
        /// An unknown ID returns null. The warning can be turned off for callers that only probe.
        /// </summary>
        public ITSupportFloorDesc GetFloor(string id, bool showError = true)
        {
            if (!m_floors.ContainsKey(id))
            {
                if (showError)
                {
                    Debug.LogWarning("ITSupportFloors: Unable to retrieve floor: " + id);
                }
                return null;
            }
            else
            {
                return m_floors[id];
            }
        }

        /// <summary>
        /// Scans the floors in dictionary order and returns the first floor listing the desk, or
        /// null when no floor lists it.
        /// </summary>
        public ITSupportFloorDesc GetFloorForDesk(string _deskID)
        {
            foreach (ITSupportFloorDesc floor in m_floors.Values)
            {
                if (floor.HasThisDesk(_deskID))
                {
                    return floor;
                }
            }

            return null;
        }
    };
    #endregion
}
