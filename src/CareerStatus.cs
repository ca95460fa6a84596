/*
 * Holds the career's progress in one static State. GetState creates it lazily with the starting
 * cash, stars and rent; SetState replaces it on load; OnDestroy of the live instance drops it. On
 * a fresh career, Start waits two frames and then schedules the recurring bills and the first
 * jobs. AdvanceDay then drives every later day through the calendar, auctions, job expiry, mail,
 * new offers and the autosave. Money, kudos, jobs, inventory and auctions change only through
 * their methods here, and those methods keep the lowest cash, levels, reviews and achievements in
 * step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElraTor;
using PCBS;
using UnityEngine;

// The player's business in a career or story mode: money, kudos, stars, jobs, mail, inventory,
// auctions and the calendar. Everything saved lives in State, kept statically so that story
// modes can seed it before this component wakes.
public class CareerStatus : MonoBehaviour
{
    /// <summary>
    /// Frozen exactly while cash is below zero.
    /// </summary>
    public enum AccountStatus
    {
        Normal,
        Frozen
    }

    /// <summary>
    /// In BidOn, each matching TrendUp multiplies bids by 1.2 and each TrendDown by 0.8.
    /// </summary>
    public enum TrendType
    {
        TrendUp,
        TrendDown
    }

    /// <summary>
    /// Only m_cat's part type is compared in BidOn, so a trend moves the price of every item of
    /// that type.
    /// </summary>
    public class Trend
    {
        public PartDesc m_cat;
        public TrendType m_trend;
    }

    /// <summary>
    /// All saved progress. Reach it through GetState, so that a State given by SetState is the one
    /// in use.
    /// </summary>
    [Serializable]
    public class State
    {
        /// <summary>
        /// This can go below zero, because bills and bank charges are spent with allowDebt.
        /// </summary>
        public int m_cash;
        /// <summary>
        /// The lowest cash ever held. It starts equal to the starting cash and is only ever
        /// lowered, in SpendCash.
        /// </summary>
        public int m_minCash;
        public int m_kudos;
        /// <summary>
        /// Kept between 0 and 5 by SetStarRating.
        /// </summary>
        public float m_starRating;
        public int m_rent;
        public bool m_unlockedReviews;
        public bool m_isHardMode;
        public bool m_lightOn = true;
        public Calendar m_calendar = new Calendar();
        /// <summary>
        /// Handed out by GetNextJobId and bumped after each use, so ids start at 1 and are never
        /// reused.
        /// </summary>
        public int m_nextJobId = 1;
        public int m_jobsCompleted;
        public int m_daysSkipped;
        public int m_shares;
        /// <summary>
        /// Reset at the start of AdvanceDay before the calendar finishes the day, so these counters
        /// hold what arrived or was missed while the day ended.
        /// </summary>
        public int m_deliveredToday;
        public int m_missedDeliveries;
        public List<Job> m_jobs = new List<Job>();
        /// <summary>
        /// Rejected, quit, discarded and abandoned jobs are moved here by Finish; each job is added
        /// once.
        /// </summary>
        public List<Job> m_doneJobs = new List<Job>();
        /// <summary>
        /// Description ids of collected jobs, plus ids of read messages; the same id can appear
        /// more than once.
        /// </summary>
        public List<string> m_completedJobs = new List<string>();
        public List<string> m_generatedJobs = new List<string>();
        public List<Email> m_emails = new List<Email>();
        public List<PartInstance> m_inventory = new List<PartInstance>();
        /// <summary>
        /// Ids of every part that has entered the inventory, each listed once and never removed.
        /// These let a program once owned be installed again.
        /// </summary>
        public List<string> m_everHad = new List<string>();
        /// <summary>
        /// Finished auctions, with m_daysToGo at 0, stay here until collected or removed.
        /// </summary>
        public List<Auction> m_auctions = new List<Auction>();
        /// <summary>
        /// Offer numbers already bought, so each share offer can be taken only once.
        /// </summary>
        public List<int> m_shareOffersTaken = new List<int>();
        public List<GameTutorial> m_tutorialsDone = new List<GameTutorial>();
        /// <summary>
        /// Keyed by the prebuild id and filled lazily by GetPersistentPC.
        /// </summary>
        public Dictionary<string, ComputerSave> m_persistentPCs = new Dictionary<string, ComputerSave>();
    }

    private const int k_startCash = 1000;
    private const float k_startStars = 1f;
    private const int k_rent = 300;
    private const int k_utility = 80;
    /// <summary>
    /// PayBankCharges adds a twentieth of the overdraft to this.
    /// </summary>
    private const int k_bankCharge = 25;
    private const int k_reviewsLevel = 3;
    /// <summary>
    /// The PC bay opens at this level, and a share offer arrives at every multiple of it.
    /// </summary>
    private const int k_pcBayLevel = 5;
    private const int k_maxOpenOffers = 6;
    /// <summary>
    /// BidOn runs for an auction on this many mornings.
    /// </summary>
    private const int k_auctionDays = 3;

    /// <summary>
    /// Called first in AdvanceDay, before the counters are reset and before the calendar ends the
    /// day.
    /// </summary>
    public static Action s_onDayEnd;
    /// <summary>
    /// Raised once for each level gained, with that level's number, so a jump of two levels raises
    /// it twice.
    /// </summary>
    public static event Action<int> s_onLevelUp;
    /// <summary>
    /// Raised on every level up, because shop availability depends on kudos.
    /// </summary>
    public static event Action s_onStockChange;

    private static CareerStatus s_instance;
    private static State s_state;
    /// <summary>
    /// Each listener gets a mail and whether it has just arrived (true) or is being replayed on
    /// registration (false).
    /// </summary>
    private Action<IEmail, bool> m_emailListeners;

    /// <summary>
    /// This resolves through GetState on every use, so it always sees the current static State.
    /// </summary>
    private State m_state => GetState();

    public static CareerStatus Get()
    {
        return s_instance;
    }

    public static State GetState()
    {
        // The minimum cash starts at the starting cash, so the first dip below it is recorded by
        // SpendCash.
        return s_state ?? (s_state = new State { m_cash = k_startCash, m_minCash = k_startCash, m_starRating = k_startStars, m_rent = k_rent });
    }

    // Takes over a loaded save; older jobs are brought up to date.
    public static void SetState(State state, int version)
    {
        // Both open and done jobs are updated from the save's version before the IT support story
        // reapplies its state.
        s_state = state;
        foreach (Job job in state.m_jobs.Concat(state.m_doneJobs))
        {
            job.FixForVersion(version);
        }
        if (GameController.IsITSupportDLC() && ITSupportStoryDLC.Instance != null)
        {
            ITSupportStoryDLC.Instance.DoPostLoad();
        }
    }

    public static bool IsHardMode()
    {
        return GetState().m_isHardMode;
    }

    public static bool IsInventoryTabUnlocked(PartDesc.ShopID tab)
    {
        // The parts shop is always open, and every tab is open in the ElraTor DLC or free build.
        // Otherwise the water shop needs the WATERSHOP unlock, any other tab needs PERIPHERALSHOP,
        // and everything stays closed until an instance has woken.
        if (tab == PartDesc.ShopID.PartsShop || GameController.IsElraTorDLC() || GameController.Get().m_gameMode == GameMode.FREEBUILD)
        {
            return true;
        }
        return s_instance != null && s_instance.IsPartUnlocked(tab == PartDesc.ShopID.WaterShop ? "WATERSHOP" : "PERIPHERALSHOP");
    }

    public static void ForceCalendarWidgetUpdate()
    {
        GetState().m_calendar.SetDirty();
    }

    private void Awake()
    {
        s_instance = this;
    }

    private IEnumerator Start()
    {
        // The save, if any, is loaded in the first frames, as CareerDesc waits for it too.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        WorkshopController ctrl = WorkshopController.Get();
        // A loaded save already holds its schedule and jobs, so nothing new is set up for it.
        if (ctrl != null && ctrl.slsys.WasLoadedFromSave())
        {
            yield break;
        }
        if (GameController.Get().m_gameMode == GameMode.CAREER)
        {
            LevelLoadPersistency llp = Singleton<LevelLoadPersistency>.Instance;
            m_state.m_isHardMode = llp != null && llp.startHardCareer;
            // Only a new career schedules the recurring rent, utility and bank charge events,
            // once, here.
            m_state.m_calendar.ScheduleRent(m_state.m_rent);
            m_state.m_calendar.ScheduleUtility();
            m_state.m_calendar.ScheduleBankCharges();
            GenerateJobs();
        }
        else if (GameController.IsITSupportDLC())
        {
            yield return ITSupportStoryDLC.Instance.SetupNewDayDelayed(GetToday());
        }
    }

    private void OnDestroy()
    {
        // Get() keeps the destroyed instance (false as a bool), so what the unload destroys after it can still unsubscribe.
        if (s_instance == this)
        {
            // With the State dropped, the next GetState builds a fresh default one, so a new
            // session does not carry over this one's money or jobs.
            s_state = null;
        }
    }

    public Calendar GetCalendar()
    {
        return m_state.m_calendar;
    }

    public int GetToday()
    {
        return m_state.m_calendar.GetToday();
    }

    // Ends the day: evening and morning events, auctions, job expiry, then the new day's offers.
    public IEnumerator AdvanceDay(bool skip)
    {
        s_onDayEnd?.Invoke();
        if (skip)
        {
            // The skip count is raised first, so the achievement sees the new total.
            Achievements.OnSkipDay(++m_state.m_daysSkipped);
        }
        m_state.m_deliveredToday = 0;
        m_state.m_missedDeliveries = 0;
        yield return m_state.m_calendar.FinishDay();
        int today = GetToday();
        // Only running auctions get bids. BidOn counts each one down, so an auction gets exactly
        // k_auctionDays mornings of bids.
        foreach (Auction auction in m_state.m_auctions.Where(x => x.m_daysToGo > 0))
        {
            BidOn(auction, today);
        }
        // The loop runs over a copy, so m_jobs can change during CheckExpiry without breaking it.
        foreach (Job job in m_state.m_jobs.ToArray())
        {
            job.CheckExpiry();
        }
        // Messages that no longer show in the inbox are dropped from the save.
        m_state.m_emails.RemoveAll(x => !x.ShowInInbox());
        if (m_state.m_deliveredToday > 0)
        {
            Achievements.OnDelivery(m_state.m_deliveredToday);
        }
        if (m_state.m_missedDeliveries > 0)
        {
            AddEmailMessage(new EmailMessage("MISSED_DELIVERY", "FROM_COURIER", m_state.m_missedDeliveries.ToString(), today, null));
        }
        // For example, day 730 reports year 2.
        Achievements.OnYear(today / 365);
        if (GameController.Get().m_gameMode == GameMode.CAREER)
        {
            // New job offers and the PC bay mail come only in the base career; the IT support
            // story sets up its own day instead.
            GenerateJobs();
            if (UnlockedPCBay())
            {
                AddEmailMessage(new PCBayEmail(today, MakeOffers(today)));
            }
        }
        else if (GameController.IsITSupportDLC())
        {
            Tutorial.OnNextDay();
            yield return ITSupportStoryDLC.Instance.SetupNewDayDelayed(today);
        }
        // The calendar is marked dirty, then the whole state is autosaved with the new day in
        // place.
        m_state.m_calendar.SetDirty();
        // Each new day is kept in the mode's autosave.
        WorkshopController.Get().slsys.AutoSave();
    }

    // A few new offers a day, story jobs included, while the inbox has room.
    private void GenerateJobs()
    {
        // Only offers not yet taken up (NEW or READ) count toward the limit on open offers.
        int open = m_state.m_jobs.Count(x => x.GetStatus() == Job.Status.NEW || x.GetStatus() == Job.Status.READ);
        // Up to three tries are made, and each counts against the limit even if no job results.
        // With 5 open offers and a roll of 3, only one try runs.
        for (int i = UnityEngine.Random.Range(1, 4); i > 0 && open < k_maxOpenOffers; i--, open++)
        {
            Job job = CareerDesc.Get().GenerateJob(m_state.m_kudos, m_state.m_kudos, m_state.m_starRating, m_state.m_starRating, true, m_state.m_completedJobs, GetCurrentJobDesc(), m_state.m_generatedJobs, true);
            if (job != null)
            {
                AddJob(job);
            }
        }
    }

    // Today's PC bay bargains: shop parts below their list price, seeded by the day.
    private List<Offer> MakeOffers(int day)
    {
        // Seeding with the day makes the same day always give the same three offers.
        using (new RandomSeed(day))
        {
            List<PartDesc> stock = PartsDatabase.GetAllParts().Where(x => IsAvailableInShop(x) && x.m_price > 0).ToList();
            List<Offer> offers = new List<Offer>();
            for (int i = 0; i < 3 && stock.Count > 0; i++)
            {
                PartDesc part = stock.RemoveRandom();
                // The price is 60 to 90 percent of list, rounded down; a 199 part rolled at 75
                // costs 149. Delivery takes 1 to 3 days.
                offers.Add(new Offer { m_id = part.m_id, m_rrp = part.m_price, m_cost = part.m_price * UnityEngine.Random.Range(60, 91) / 100, m_delivery = UnityEngine.Random.Range(1, 4) });
            }
            return offers;
        }
    }

    public IEnumerable<Trend> GetTrends(int day)
    {
        // A different seed from MakeOffers, so the trends do not just repeat the offer draws.
        // ToList runs inside the seeded scope, so all the draws happen while the seed holds.
        using (new RandomSeed(day * 7919))
        {
            List<PartDesc> stock = PartsDatabase.GetAllParts().Where(IsAvailableInShop).ToList();
            // At most two trends, each a part type with a random direction, the same for every
            // call on the same day.
            return Enumerable.Range(0, Math.Min(2, stock.Count)).Select(i => new Trend { m_cat = stock.RemoveRandom(), m_trend = (TrendType)UnityEngine.Random.Range(0, 2) }).ToList();
        }
    }

    // Money

    public int GetCash()
    {
        return m_state.m_cash;
    }

    public void AddCash(int amount)
    {
        m_state.m_cash += amount;
        // Achievements are given both the lowest and the current cash.
        Achievements.OnCash(m_state.m_minCash, m_state.m_cash);
    }

    // Refused when the cash is short, unless the spend may run the account into debt.
    public bool SpendCash(int amount, bool allowDebt = false)
    {
        // With 100 in cash, a spend of 150 is refused. With allowDebt it goes through, leaving
        // -50, which also becomes the new minimum.
        if (!allowDebt && amount > m_state.m_cash)
        {
            return false;
        }
        m_state.m_cash -= amount;
        m_state.m_minCash = Math.Min(m_state.m_minCash, m_state.m_cash);
        Achievements.OnCash(m_state.m_minCash, m_state.m_cash);
        return true;
    }

    public AccountStatus GetAccountStatus()
    {
        return m_state.m_cash < 0 ? AccountStatus.Frozen : AccountStatus.Normal;
    }

    public bool IsBankCharging()
    {
        return m_state.m_cash < 0;
    }

    public void PayBankCharges()
    {
        // For example, at -400 this charges 25 + 20 = 45. The integer division rounds toward zero,
        // so -410 also gives 45.
        SpendCash(k_bankCharge - m_state.m_cash / 20, true);
    }

    public void OnRentDue()
    {
        SpendCash(m_state.m_rent, true);
    }

    public void OnRentRemind()
    {
        AddEmailMessage(new EmailMessage("RENT_REMIND", "FROM_LANDLORD", m_state.m_rent.ToCash(), GetToday(), null));
    }

    public void OnUtilityDue()
    {
        SpendCash(k_utility, true);
    }

    public void OnUtilityRemind()
    {
        AddEmailMessage(new EmailMessage("UTILITY_REMIND", "FROM_UTILITY", k_utility.ToCash(), GetToday(), null));
    }

    public string GetBusinessName()
    {
        return "Career/BUSINESS_NAME".Localized();
    }

    public bool BuyShare(int offerNumber, int shares, int cost)
    {
        // This is refused if the offer was already taken or the cash is short; a share purchase
        // never runs into debt.
        if (m_state.m_shareOffersTaken.Contains(offerNumber) || !SpendCash(cost))
        {
            return false;
        }
        m_state.m_shareOffersTaken.Add(offerNumber);
        m_state.m_shares += shares;
        Achievements.OnShares(m_state.m_shares);
        return true;
    }

    // Kudos, levels and stars

    public int GetKudos()
    {
        return m_state.m_kudos;
    }

    public void AddKudos(int amount)
    {
        int oldKudos = m_state.m_kudos;
        int oldLevel = LevelProgression.GetLevel(oldKudos);
        m_state.m_kudos += amount;
        int level = LevelProgression.GetLevel(m_state.m_kudos);
        // The loop runs once for each level crossed, so moving from level 2 to level 4 calls
        // OnLevelUp for 3 and then 4. Losing kudos runs it zero times.
        for (int l = oldLevel + 1; l <= level; l++)
        {
            // Each level's mail lists the unlocks of its own kudos range: the first from the old kudos, the last up to the new.
            int fromKudos = l == oldLevel + 1 ? oldKudos : LevelProgression.GetThreshold(l - 1) - 1;
            int toKudos = l == level ? m_state.m_kudos : LevelProgression.GetThreshold(l) - 1;
            OnLevelUp(l, fromKudos, toKudos);
        }
    }

    private void OnLevelUp(int level, int fromKudos, int toKudos)
    {
        // Once on, reviews stay on even if kudos later fall.
        m_state.m_unlockedReviews |= level >= k_reviewsLevel;
        Achievements.OnLevel(level - 1);
        s_onLevelUp?.Invoke(level);
        s_onStockChange?.Invoke();
        if (GameController.Get().m_gameMode == GameMode.CAREER)
        {
            // These are the shop parts whose unlock lies above fromKudos and at or below toKudos,
            // so no part is listed in two level mails.
            List<string> parts = PartsDatabase.GetAllParts().Where(x => x.m_inShop && x.m_kudosUnlock > fromKudos && x.m_kudosUnlock <= toKudos).Select(x => x.m_id).ToList();
            AddEmailMessage(new LevelUpMessage(GetToday(), level, new List<string>(), parts, new List<string>()));
            // Every fifth level sends a share offer. Level 10 sends offer number 2 (10 / 5).
            if (level % k_pcBayLevel == 0)
            {
                AddEmailMessage(new ShareOfferMessage(GetToday(), level / k_pcBayLevel, 5, 2000 * level));
            }
            Tutorial.OnLevelUp();
        }
    }

    public float GetStarRating()
    {
        return m_state.m_starRating;
    }

    public void SetStarRating(float rating)
    {
        m_state.m_starRating = Mathf.Clamp(rating, 0f, 5f);
        Achievements.OnStarRating(m_state.m_starRating);
    }

    // Each review moves the rating a quarter of the way to the job's stars.
    private void Review(Job job)
    {
        if (UnlockedReviews())
        {
            // For example, at 3 stars a 5-star job moves the rating to 3.5.
            SetStarRating(Mathf.Lerp(m_state.m_starRating, job.GetStars(), 0.25f));
        }
    }

    // Unlocks

    public bool UnlockedReviews()
    {
        return m_state.m_unlockedReviews;
    }

    public bool UnlockedPCBay()
    {
        // Worked out from kudos each time rather than stored, so it follows any change in kudos.
        return LevelProgression.GetLevel(m_state.m_kudos) >= k_pcBayLevel;
    }

    // Unlocks, programs and tools are parts with a kudos threshold.
    public bool IsPartUnlocked(string id)
    {
        PartDesc part = FindPart(id);
        // An unknown id counts as locked.
        return part != null && m_state.m_kudos >= part.m_kudosUnlock;
    }

    private static PartDesc FindPart(string id)
    {
        return PartsDatabase.GetAllParts().FirstOrDefault(x => x.m_id == id);
    }

    public bool IsAvailableInShop(PartDesc part)
    {
        // A part must be in the shop, not platform-locked, and installed if it is DLC. Outside
        // free build, kudos must also reach its unlock.
        return part.m_inShop && !part.m_isPlatformLocked && (!part.m_isDLC || part.m_isDLCInstalled)
            && (GameController.Get().m_gameMode == GameMode.FREEBUILD || m_state.m_kudos >= part.m_kudosUnlock);
    }

    public bool IsProgramAvailableForInstall(string id)
    {
        PartDesc part = FindPart(id);
        // Unknown ids and anything ever owned are always installable; otherwise kudos must reach
        // the part's unlock.
        return part == null || EverHad(id) || m_state.m_kudos >= part.m_kudosUnlock;
    }

    // Jobs

    public int GetNextJobId()
    {
        return m_state.m_nextJobId++;
    }

    public void AddJob(Job job)
    {
        m_state.m_jobs.Add(job);
        m_emailListeners?.Invoke(job, true);
    }

    public void AddJobForDLC2(ITSupportJob job)
    {
        AddJob(job);
    }

    public Job GetJob(int id)
    {
        // Looks in open jobs first, then finished ones, so ids remain findable after Finish.
        return m_state.m_jobs.Concat(m_state.m_doneJobs).FirstOrDefault(x => x.GetId() == id);
    }

    public List<Job> GetJobs()
    {
        return m_state.m_jobs;
    }

    public IEnumerable<Job> GetDoneJobs()
    {
        return m_state.m_doneJobs;
    }

    public List<string> GetCompletedJobs()
    {
        return m_state.m_completedJobs;
    }

    public List<string> GetGeneratedJobs()
    {
        return m_state.m_generatedJobs;
    }

    public IEnumerable<JobDesc> GetCurrentJobDesc()
    {
        return m_state.m_jobs.Select(x => x.GetDesc());
    }

    private void Finish(Job job)
    {
        // Removing from m_jobs does nothing if the job is not there, and the Contains check stops
        // a job being added to the done list twice.
        m_state.m_jobs.Remove(job);
        if (!m_state.m_doneJobs.Contains(job))
        {
            m_state.m_doneJobs.Add(job);
        }
        m_state.m_calendar.RemoveJobEvents(job.GetId());
        m_state.m_calendar.SetDirty();
    }

    public void OnReject(Job job)
    {
        Finish(job);
    }

    public void OnQuit(Job job)
    {
        // A quit job is reviewed before being filed; rejected, discarded and abandoned jobs are
        // not reviewed.
        Review(job);
        Finish(job);
    }

    public void OnDiscard(Job job)
    {
        Finish(job);
    }

    public void OnAbandonJob(ITSupportJob job)
    {
        Finish(job);
    }

    // Pays the job, then its kudos (which may level up) and the review.
    public void OnCollect(Job job)
    {
        // Cash comes before kudos, so level-up handlers already see the payment; the review
        // follows the kudos.
        AddCash(job.GetCash());
        AddKudos(job.GetKudos());
        Review(job);
        m_state.m_completedJobs.Add(job.GetDesc().m_id);
        Achievements.OnJobComplete(++m_state.m_jobsCompleted);
        m_state.m_calendar.RemoveJobEvents(job.GetId());
    }

    public void OnReadMessage(string id)
    {
        m_state.m_completedJobs.Add(id);
    }

    public void OnJobTimeOut(int jobId)
    {
        // An unknown id is ignored, but the calendar is still marked for redraw.
        GetJob(jobId)?.CheckExpiry();
        m_state.m_calendar.SetDirty();
    }

    public ComputerSave GetPersistentPC(string id, out bool failed, bool showError = true)
    {
        ComputerSave pc;
        // A PC is generated from its prebuild spec on first request and kept, so later calls
        // return the same save. Failures are not stored and are tried again next time.
        if (!m_state.m_persistentPCs.TryGetValue(id, out pc))
        {
            ComputerSpec spec = CareerDesc.GetPreBuild(id, showError);
            pc = spec?.GenerateComputer();
            if (pc != null)
            {
                m_state.m_persistentPCs[id] = pc;
            }
        }
        failed = pc == null;
        return pc;
    }

    public void UpdatePersistentPC(string id, ComputerSave pc)
    {
        m_state.m_persistentPCs[id] = pc;
    }

    // E-mail: the inbox is the jobs plus the other messages

    private IEnumerable<IEmail> Inbox()
    {
        // Open jobs and other messages are merged, filtered to what shows, and ordered by creation
        // time.
        return m_state.m_jobs.Cast<IEmail>().Concat(m_state.m_emails).Where(x => x.ShowInInbox()).OrderBy(x => x.GetCreationTime());
    }

    public void AddEmailMessage(Email email)
    {
        m_state.m_emails.Add(email);
        m_emailListeners?.Invoke(email, true);
    }

    // A new listener is first told of every mail already in the inbox.
    public void RegisterEmailListener(Action<IEmail, bool> listener)
    {
        // The listener is added before the replay, and the replay runs over a snapshot of the
        // inbox.
        m_emailListeners += listener;
        foreach (IEmail email in Inbox().ToArray())
        {
            listener(email, false);
        }
    }

    public void RemoveEmailListener(Action<IEmail, bool> listener)
    {
        m_emailListeners -= listener;
    }

    public int NumNewEmails()
    {
        return Inbox().Count(x => x.IsUnread());
    }

    public bool AnyNewEmails()
    {
        return NumNewEmails() > 0;
    }

    // Inventory

    // Free build has every shop part without end (a new one each time), besides what the player put there.
    // The tools, never sold, are the player's own in every mode (the sponge where the desks get spills, the
    // esports story's), for the bench to switch to their modes.
    public IEnumerable<PartInstance> GetInventory()
    {
        IEnumerable<PartInstance> parts = m_state.m_inventory;
        if (GameController.Get().m_gameMode == GameMode.FREEBUILD)
        {
            parts = parts.Concat(PartsDatabase.GetAllParts().Where(x => x.m_inShop && x.m_type != PartDesc.Type.TOOL_UPGRADE).Select(x => new PartInstance(x.m_id)));
        }
        parts = parts.Concat(PartsDatabase.GetAllParts().Where(x => x.m_type == PartDesc.Type.TOOL && (x.m_id != "EsportsSponge" || GameController.IsEsportsDLC())).Select(x => new PartInstance(x.m_id)));
        // Peripherals are left for GetPeripheralInventory. The result is a new list, so editing it
        // does not change the saved inventory.
        return parts.Where(x => !PartDesc.s_peripheralTypes.Contains(x.GetPart().m_type)).ToList();
    }

    public IEnumerable<PartInstance> GetPeripheralInventory()
    {
        return m_state.m_inventory.Where(x => PartDesc.s_peripheralTypes.Contains(x.GetPart().m_type)).ToList();
    }

    public void AddItemToInventory(PartInstance part)
    {
        m_state.m_inventory.Add(part);
        // The everHad list stays free of duplicates even when several copies of a part are owned.
        if (!m_state.m_everHad.Contains(part.GetPartId()))
        {
            m_state.m_everHad.Add(part.GetPartId());
        }
        Achievements.OnInventory(m_state.m_inventory);
    }

    public void RemoveItemFromInventory(PartInstance part)
    {
        m_state.m_inventory.Remove(part);
    }

    public void AddDelivery(PartInstance part)
    {
        AddItemToInventory(part);
        // This counts toward the day's delivery achievement and toward DeliveriesWaiting.
        m_state.m_deliveredToday++;
    }

    public void AddMissedDelivery()
    {
        m_state.m_missedDeliveries++;
    }

    public bool DeliveriesWaiting()
    {
        return m_state.m_deliveredToday > 0;
    }

    public bool EverHad(string id)
    {
        return m_state.m_everHad.Contains(id);
    }

    // A tool upgrade is on while its item is in the inventory.
    public bool IsUpgradeActive(string id)
    {
        return m_state.m_inventory.Any(x => x.GetPartId() == id);
    }

    // Auctions: item is a PartInstance from the inventory or the ComputerSave of a PC on a bench

    public Auction GetAuction(object item)
    {
        return m_state.m_auctions.FirstOrDefault(x => IsFor(x, item));
    }

    private static bool IsFor(Auction auction, object item)
    {
        ComputerSave pc = item as ComputerSave;
        // PCs match on equal case ids, and a save without a case id never matches. Parts match
        // through Equals.
        return pc != null ? auction.m_computer != null && pc.caseID != null && pc.caseID.Equals(auction.m_computer.caseID) : auction.m_part != null && auction.m_part.Equals(item);
    }

    public void StartAuction(object item)
    {
        // An item can have only one auction at a time, including one that has ended but not been
        // collected.
        if (GetAuction(item) != null)
        {
            return;
        }
        // The as casts set exactly the field that fits the item's type.
        m_state.m_auctions.Add(new Auction { m_part = item as PartInstance, m_computer = item as ComputerSave, m_daysToGo = k_auctionDays });
        Tutorial.OnAuctionStart();
    }

    // Each morning brings up to three bids around the item's resale value, raised or lowered by today's trends.
    private void BidOn(Auction auction, int today)
    {
        int value = auction.m_part != null ? auction.m_part.GetResaleValue() : auction.m_computer.GetResaleValue();
        PartDesc.Type type = (auction.m_part ?? auction.m_computer.caseID).GetPart().m_type;
        float trend = 1f;
        foreach (Trend t in GetTrends(today).Where(x => x.m_cat.m_type == type))
        {
            // Two rising trends on the type give 1.44; one up and one down give 0.96.
            trend *= t.m_trend == TrendType.TrendUp ? 1.2f : 0.8f;
        }
        // Zero to three bids a morning. The standing bid only ever rises, though every bid is
        // counted. For example, a value of 100 with trend 1.2 and a roll of 0.9 bids 108.
        for (int bids = UnityEngine.Random.Range(0, 4); bids > 0; bids--)
        {
            auction.m_numberBids++;
            auction.m_bid = Math.Max(auction.m_bid, (int)(value * trend * UnityEngine.Random.Range(0.6f, 1.1f)));
        }
        if (--auction.m_daysToGo == 0)
        {
            Tutorial.OnAuctionEnd();
        }
    }

    // The winning bid is paid and the item goes to its buyer.
    public void CollectAuction(Auction auction)
    {
        // The standing bid is paid even if it is zero.
        AddCash(auction.m_bid);
        RemoveAuction(auction);
        if (auction.m_part != null)
        {
            RemoveItemFromInventory(auction.m_part);
            return;
        }
        // Only the first bench whose PC matches the auction's case is cleared, and its case object
        // is destroyed.
        foreach (BenchSlot slot in WorkshopController.Get().slsys.benchSlots)
        {
            Case pc = slot.GetCaseInSlot();
            if (pc != null && IsFor(auction, slot.GetComputer()))
            {
                slot.SetCaseInSlot(null, new ComputerCareerStatus());
                Destroy(pc.gameObject);
                slot.UpdatePostIt();
                break;
            }
        }
    }

    public void RemoveAuction(Auction auction)
    {
        m_state.m_auctions.Remove(auction);
    }

    // Tutorials: each is wanted until it has been checked off

    public bool WantsTutorial(GameTutorial tutorial)
    {
        return !m_state.m_tutorialsDone.Contains(tutorial);
    }

    public void CheckTutorial(GameTutorial tutorial)
    {
        if (WantsTutorial(tutorial))
        {
            // Each tutorial is recorded at most once.
            m_state.m_tutorialsDone.Add(tutorial);
        }
    }

    public bool IsLightOn()
    {
        return m_state.m_lightOn;
    }

    // The save's name: date, level and cash.
    public string GenerateProgressSummary()
    {
        // The date in its "d" format, then the level from kudos, then the cash.
        return string.Format("{0} ({1}, {2})", GetCalendar().GetDateString(GetToday(), "d"), LevelProgression.GetLevel(m_state.m_kudos), m_state.m_cash.ToCash());
    }
}
