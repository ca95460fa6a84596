// The IT-support story's jobs, started from the main menu as the player does.
using System;
using System.IO;
using System.Linq;
using ElraTor;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests get their game through Start, which makes a fresh preferences file but leaves clearing
    /// saves to Dispose; xUnit calls Dispose after each test, and I20 also calls it between its two
    /// passes. Helpers move the day on with SkipDay or EndDay and read pop-ups through Dismiss, so
    /// each test's day numbers follow from how many of these have run. Day 0 is a Monday: day 3 is
    /// the sell day and day 4 brings the Friday mails.
    /// </summary>
    public class ITSupportTests : IDisposable
    {
        /// <summary>
        /// The Saves folder and everything below it are deleted whenever the folder exists.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists("Saves"))
            {
                Directory.Delete("Saves", true);
            }
        }

        // A new IT career from the main menu, its welcome pop-ups answered and the tablet put away.
        private static Game Start(bool _intro = true, bool _legacyTutorials = false)
        {
            Game game = new Game();
            // Each game stores its preferences in a new GUID-named JSON file under the temp
            // folder, so settings such as the legacy-tutorial toggle start unset in every test.
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            game.Do("click PlayCareer ITSupport", "wait 4s");
            // With _intro false the welcome pop-ups stay up for the test to answer, as I1 and I18
            // do.
            if (_intro)
            {
                // Yes answers the welcome, the optional toggle turns the legacy tutorials on
                // before continuing, and Dismiss closes the pop-up that follows.
                game.Do("click Yes", "wait 1s", _legacyTutorials ? "toggle tutorialSetting" : "", "click OnContinuePressed", "wait 1s", "click Dismiss", "wait 1s");
                // The tablet is put away and any onboarding left is read, so every test starts on
                // day 0 with the player free to walk.
                Tablet(game, false);
                Dismiss(game);
            }
            return game;
        }

        private static void EndDay(Game _game)
        {
            // The front door's Action brings up the day's end, and Dismiss reads its pop-ups
            // before OnNextDay. Some day ends ask a question that the caller must answer
            // afterwards, such as the worth message in I2.
            _game.Do("look FrontDoor", "press Action", "wait 5");
            Dismiss(_game);
            _game.Do("click OnNextDay", "wait 3s");
        }

        // Reads the story pop-ups that a step brings up.
        private static void Dismiss(Game _game)
        {
            // The one-second wait lets a step's pop-up appear before it is looked for.
            _game.Do("wait 1s");
            // GameObject.Find returns only active objects, so the loop stops as soon as no
            // Onboarding pop-up is showing. The cap of six clicks keeps a pop-up that never closes
            // from looping for ever.
            for (int i = 0; i < 6 && GameObject.Find("Onboarding"); i++)
            {
                _game.Do("click Dismiss", "wait 1");
            }
            // The tablet always ends up put away, so callers that need it raise it again through
            // Tablet.
            Tablet(_game, false);
        }

        // Opens a mail on the tablet and presses one of its buttons.
        private static void Mail(Game _game, string _subject, string _button = null)
        {
            Tablet(_game, true);
            // A subject starting with IT_ is a ticket ID, turned into its localised subject
            // through the key Job/<ID>_SUBJECT. Other subjects, such as "PCs sold", are clicked
            // exactly as written. With no button given the mail is only opened, so its pane can be
            // read.
            _game.Do("click OpenApp Email", "wait 2", "click " + (_subject.StartsWith("IT_") ? ("Job/" + _subject + "_SUBJECT").Localized() : _subject), _button == null ? "" : "click " + _button, "wait 1");
        }

        // On day 1, one item bought from Uncle Tim with same-day delivery: a part's box is emptied into the inventory, a PC stands on a pad.
        private static void BuyFromUncleTim(Game _game, string _item, bool _part = true)
        {
            // Each call skips a day first, so two calls in one test end on day 2, as in the no-OS
            // test of I15.
            _game.Do("click SkipDay", "wait 3s");
            Dismiss(_game);
            Tablet(_game, true);
            // The shop sells only after its terms are accepted (I8). Same-day delivery brings the
            // order within the ten-second wait.
            _game.Do("click OpenApp BargainBasement", "wait 1", "click AcceptTermsAndConditions", "wait 1", "click " + _item, "click OnOpenShoppingCart", "click Delivery SameDay", "click OnBuy", "wait 10");
            Tablet(_game, false);
            // A part arrives in a box whose Action empties it into the inventory, and Escape
            // closes the manifest. A PC stays on its delivery pad, so the box step is skipped.
            if (_part)
            {
                _game.Do("look BargainBasementBox", "wait 1", "press Action", "wait 1", "key Escape", "wait 1");
            }
        }

        private static void Tablet(Game _game, bool _up)
        {
            // The key toggles the tablet, so it is pressed only when the tablet's use differs from
            // the wanted state. Asking for the state it already has does nothing.
            if (Story.TabletController.IsInUse() != _up)
            {
                _game.Do("press DLC2UseTablet", "wait 1");
            }
        }

        // The Mothership opens on day 1; another item can go in the same order.
        internal static void BuyPlant(Game _game, string _with = null)
        {
            // A day is skipped only on day 0, so a second call on day 1 orders again the same day,
            // as in I19.
            if (CareerStatus.Get().GetToday() == 0)
            {
                _game.Do("click SkipDay", "wait 3s");
                Dismiss(_game);
            }
            Tablet(_game, true);
            // The tablet is left up with the shop open, so callers can keep clicking in it, as I19
            // does with the Poster. Others put the tablet away themselves.
            _game.Do("click OpenApp Mothership", "wait 1", "click Plant", _with == null ? "" : "click " + _with, "click OnOpenShoppingCart", "click Delivery SameDay", "click OnBuy", "wait 10");
        }

        // Accepts a ticket by its mail; its PC is delivered the next day.
        private static void Accept(Game _game, string _ticket)
        {
            // OnClickPositive in the ticket's mail accepts it. The skipped day then brings its PC
            // to Delivery 1 Slot, where AtBench and ToBench take it from.
            Mail(_game, _ticket, "OnClickPositive");
            Dismiss(_game);
            _game.Do("click SkipDay", "wait 3s");
            Dismiss(_game);
        }

        // Carries the ticket's PC from its pad to the first workbench, plugs it into the mains, switches it on and sits at its screen.
        private const string c_desk = "Workbench 1/Target/Frame/Desk/";

        /// <summary>
        /// Returns the workbench's desk slot so tests can reach the PC on it.
        /// </summary>
        private static BenchSlot AtBench(Game _game, string _pad)
        {
            // ToBench leaves the PC in the desk slot without power; PowerUp then wires it and
            // boots it.
            ToBench(_game, _pad);
            return PowerUp(_game);
        }

        private static BenchSlot PowerUp(Game _game)
        {
            // The PSU's mains lead takes a long press, followed by the desk's POWER connector.
            // After leaving cabling mode the Power key boots the PC, five seconds cover the start,
            // and Action on the monitor brings up its desktop for RunTool and program clicks.
            _game.Do("press CablingMode", "wait 1", "look PSU_1(Clone)/Connector MAINS", "hold Action", "wait 1s", "release Action", "wait 1", "look " + c_desk + "Connector POWER", "press Action", "wait 2",
                "press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1", "press Power", "wait 5s", "look " + c_desk + "MonitorsSlot/Screen", "press Action", "wait 1");
            // The slot is looked up under the Office object with the same desk path, so this
            // helper works only in a workshop laid out that way.
            return GameObject.Find("Office/" + c_desk + "Desk Slot").GetComponent<BenchSlot>();
        }

        // Carries the PC from its pad to the first workbench and starts working on it.
        private static void ToBench(Game _game, string _pad)
        {
            // SecondaryAction lifts the PC and Action on the desk slot sets it down. Placing it
            // can bring up a pop-up, which is read before the second Action starts work on the PC.
            _game.Do("look " + _pad, "wait 1", "press SecondaryAction", "wait 1", "look " + c_desk + "Desk Slot", "wait 1", "press Action", "wait 1");
            Dismiss(_game);
            _game.Do("look " + c_desk + "Desk Slot", "wait 1", "press Action", "wait 1");
        }

        // Opens a tool from the desktop, runs it to the end and closes it.
        private static void RunTool(Game _game, string _program)
        {
            // The program is clicked twice to open it from the desktop. The first
            // OnStartButtonPressed starts the run, and twelve seconds let it finish before the
            // same button is pressed again to close it.
            _game.Do("click " + _program, "click " + _program, "wait 1", "click OnStartButtonPressed", "wait 12s", "click OnStartButtonPressed", "wait 1");
        }

        // The player stands over the named point (teleports keep the player's height).
        private static void At(string _point)
        {
            Vector3 p = GameObject.Find(_point).transform.position, at = WorkshopController.Get().PlayerController.transform.position;
            // Only x and z are compared, and exactly, so the check fails if the player lands even
            // slightly off the point.
            Assert.Equal((p.x, p.z), (at.x, at.z));
        }

        /// <summary>
        /// Read anew on each access, so it follows the instance of the scene currently loaded.
        /// </summary>
        private static ITSupportStoryDLC Story => ITSupportStoryDLC.Instance;

        /// <summary>
        /// Only current jobs of type ITSupportJob are searched, and First throws if the ticket is
        /// not among them.
        /// </summary>
        private static ITSupportJob Job(string _id) => CareerStatus.Get().GetJobs().OfType<ITSupportJob>().First(x => x.GetDesc().m_id == _id);

        [Fact]
        public void I1_NewCareerOpensTheFirstWorkshopWithStartingCashAndItsWelcomePopUps()
        {
            using Game game = Start(false);
            // Start(false) leaves the welcome pop-up up in the first workshop, with s_startingCash
            // as the balance.
            Assert.Equal("Workshop_DLC2_1", Engine.ActiveScene);
            Assert.Equal(ITSupportCareerConstants.s_startingCash, CareerStatus.Get().GetCash());
            Assert.Contains("Welcome", game.Do("show"));
            game.Do("click Yes", "wait 1s", "click OnContinuePressed", "wait 1s");
            // After Yes and Continue the game is in the onboarding UI state rather than walking.
            Assert.Equal(PCBS.GameState.DLC_UI_Onboarding, GameController.Get().GetCurrentGameState());
        }

        [Fact]
        public void I2_DayEndsAtTheFrontDoorOnTheTutorialPathAndBringsTheNextTickets()
        {
            using Game game = Start(true, true);
            // The legacy-tutorial path starts with exactly these two tickets, in this order.
            Assert.Equal(new[] { "IT_DiscScan", "IT_Printer" }, CareerStatus.Get().GetJobs().Select(x => x.GetDesc().m_id));
            EndDay(game);
            Dismiss(game);
            Assert.Equal(1, CareerStatus.Get().GetToday());
            // One day end reaches day 1 and adds the offsite ticket.
            Assert.Contains(CareerStatus.Get().GetJobs(), x => x.GetDesc().m_id == "IT_Offsite");
            Assert.DoesNotContain(game.Do("show Notifications"), x => x.Contains("Sam Carter"));
            EndDay(game);
            // The second day end asks a question, answered with Yes, before day 2 begins.
            game.Do("click Yes", "wait 3s");
            Assert.Equal(2, CareerStatus.Get().GetToday());
        }

        [Fact]
        public void I2_DecliningANightshiftValueDropStillEndsTheDay()
        {
            using Game game = Start();
            // Accept skips to day 1, when the PC stands on its pad.
            Accept(game, "IT_DiscScan");
            ToBench(game, "Delivery 1 Slot");
            // The GPU is taken out at the bench before the ticket is turned down, and the day's
            // end then reports the PC's worth in a message box.
            game.Do("press DisassemblyMode", "wait 1", "look SidePanel", "press Action", "wait 1s", "look GPU_1(Clone)", "hold Action", "wait 1s", "release Action", "wait 1", "press Exit", "wait 1");
            Mail(game, "IT_DiscScan", "OnClickNegative");
            Tablet(game, false);
            // Cash is read after the ticket is turned down, so the check compares only what the
            // day's end changes.
            int cash = CareerStatus.Get().GetCash();
            EndDay(game);
            Assert.Contains(game.Do("show MessageBox"), x => x.Contains("is now worth"));
            game.Do("click No", "wait 3s");
            // Answering No still ends the day, bringing day 2, and leaves cash unchanged.
            Assert.Equal(2, CareerStatus.Get().GetToday());
            Assert.Equal(cash, CareerStatus.Get().GetCash());
        }

        [Fact]
        public void I3_ScheduleSendsEachDaysEventsAndReadsRowsPastTheTicketRows()
        {
            using Game game = Start();
            // The tablet is unlocked from day 0, and the shop is unlocked once day 1 is reached.
            Assert.True(Story.Progression.GetUnlockData().TabletUnlocked);
            game.Do("click SkipDay", "wait 3s");
            Assert.True(Story.Progression.GetUnlockData().BargainBasementUnlocked);
            // Three more skips reach day 4, whose mails include the budget summary and the
            // appraisal, the Friday mails of I16.
            game.Do("click SkipDay", "wait 3s", "click SkipDay", "wait 3s", "click SkipDay", "wait 3s");
            Assert.Equal(4, CareerStatus.Get().GetToday());
            Assert.Contains(CareerStatus.GetState().m_emails, x => x is ITSupportBudgetSummaryEmailMessage);
            Assert.Contains(CareerStatus.GetState().m_emails, x => x is ITSupportAppraisalEmailMessage);
        }

        [Fact]
        public void I5_TikkITCardsTakeAPriorityGoToNightshiftAndOpenOneAfterAnother()
        {
            using Game game = Start();
            // The ticket is accepted first, so its card exists on the TikkIT board.
            Mail(game, "IT_DiscScan", "OnClickPositive");
            Dismiss(game);
            // OnClickAlternate opens the ticket's TikkIT card.
            Mail(game, "IT_DiscScan", "OnClickAlternate");
            // Priority 2 is chosen, then the card is discarded and the discard confirmed. This
            // puts the ticket on the nightshift list and keeps the chosen priority.
            game.Do("select Priority 2", "click OnDiscardButtonClicked", "click OnDiscardConfirmed", "wait 1", "click OnCloseButtonPressed", "wait 1");
            Assert.Equal(2, Job("IT_DiscScan").Priority);
            Assert.True(Story.TikkitBoard.IsJobInNightshiftList(Job("IT_DiscScan")));
            Mail(game, "IT_DiscScan", "OnClickAlternate");
            // Reopened, the handed-over card has no negative button, while IT_Printer's card,
            // still on the board, shows one.
            Assert.Null(GameObject.Find("OnNegativeButtonClicked"));
            game.Do("click OnCloseButtonPressed", "wait 1");
            Mail(game, "IT_Printer", "OnClickAlternate");
            Assert.Contains("TELL HARPER!", game.Do("show OnNegativeButtonClicked"));
            // The check covers the game's whole output, not just one step's log.
            Assert.DoesNotContain(game.Output, x => x.Contains("Exception"));
        }

        [Fact]
        public void I6_ANotificationOpensItsApp()
        {
            using Game game = Start();
            Tablet(game, true);
            // The new-job notification opens TikkIT rather than Email: only TikkIT's Screen child
            // is active.
            game.Do("click New job from priya.shah@office.example", "wait 1");
            Assert.True(GameObject.Find("TikkIT").transform.Find("Screen").gameObject.activeSelf);
            Assert.False(GameObject.Find("Email").transform.Find("Screen").gameObject.activeSelf);
        }

        [Fact]
        public void I7_MothershipOpensOnItsDayAndItsSameDayOrderIsPaidAndLandsInTheDeliveryBox()
        {
            using Game game = Start();
            Tablet(game, true);
            // On day 0 neither shop app is on the tablet, so each click reports that there is
            // nothing to click.
            Assert.Contains("nothing to click named OpenApp Mothership", game.Do("click OpenApp Mothership"));
            Assert.Contains("nothing to click named OpenApp BargainBasement", game.Do("click OpenApp BargainBasement"));
            BuyPlant(game);
            // The plant costs 40 plus the same-day delivery charge, s_delivery3. With the $1,000
            // and then $900 that I16 reads, that charge comes to 60.
            Assert.Equal(ITSupportCareerConstants.s_startingCash - 40 - CareerConstants.s_delivery3.m_cost, CareerStatus.Get().GetCash());
            // With same-day delivery the order is already in the delivery box when the check runs.
            Assert.Equal(new[] { "PLANT_1" }, Story.Mothership.DeliveryBoxItems);
        }

        [Fact]
        public void I9_AHiddenItemIsCollectedAndADeliveredItemIsPlacedInAMatchingSlot()
        {
            using Game game = Start();
            // Action on the hidden collectible records HIDDEN_1 in the story's data and switches
            // the object's collider off.
            game.Do("look HiddenCollectible", "wait 1", "press Action", "wait 1");
            Assert.Equal(new[] { "HIDDEN_1" }, Story.Progression.GetMothershipData().m_collectedObjects);
            Assert.False(GameObject.Find("HiddenCollectible").GetComponent<Collider>().enabled);
            // The Poster goes into the same order as the Plant.
            BuyPlant(game, "Poster");
            Tablet(game, false);
            // PlaceAllFromManifest starts placing the items listed in the box's manifest.
            game.Do("look MothershipBox", "press Action", "wait 1", "click PlaceAllFromManifest", "wait 1");
            Dismiss(game);
            ITSupportMothershipCustomisationSlot slot = GameObject.Find("CustomisationSlot").GetComponent<ITSupportMothershipCustomisationSlot>();
            // The floor slot that fits the first item is highlighted.
            Assert.True(slot.ShouldBeRenderedWithHighlight());
            Assert.Contains("Place Plant", game.Do("look CustomisationSlot", "wait 1", "show"));
            // Action places the Plant: the slot holds PLANT_1, its highlight goes, and the
            // owned-item data counts one placed in this workshop.
            game.Do("press Action", "wait 1");
            Assert.Equal("PLANT_1", slot.CurrItemID);
            Assert.False(slot.ShouldBeRenderedWithHighlight());
            Assert.Equal(1, Story.Progression.GetMothershipData().m_ownedItems.Dictionary["PLANT_1"].m_numPlacedInThisWorkshop);
            // While the first item is placed only the floor slot shows, so the Poster waits: the customise button ends placing, and pressing it again shows every slot.
            Assert.DoesNotContain("Place Poster", game.Do("look CustomisationSlot Wall", "wait 1", "show"));
            game.Do("press DLC2ToggleCustomisation", "wait 1");
            Dismiss(game);
            Assert.Contains("Office items", game.Do("show"));
            game.Do("press DLC2ToggleCustomisation", "wait 1");
            // Once the items are placed, the box no longer offers to collect a delivery.
            Assert.DoesNotContain("Collect delivery", game.Do("look MothershipBox", "wait 1", "show"));
            game.Do("look CustomisationSlot Wall", "wait 1", "press Action", "wait 1");
            // The wall slot's picker shows one Poster of one owned.
            Assert.Contains("1/1", game.Do("show CustomisationPicker"));
            game.Do("click m_contentRoot/Poster", "wait 1");
            // Choosing the Poster brings up a pop-up on how to take an item back.
            Assert.Contains("To take an item back, choose its slot again and pick Remove from the list. The item goes back to your inventory.", game.Do("show Onboarding"));
            game.Do("press Exit", "wait 1");
            // The wall slot now holds the Poster, and the floor slot still holds the Plant.
            Assert.Equal("POSTER_1", GameObject.Find("CustomisationSlot Wall").GetComponent<ITSupportMothershipCustomisationSlot>().CurrItemID);
            Assert.Equal("PLANT_1", slot.CurrItemID);
        }

        [Fact]
        public void I8_UncleTimSellsAfterItsTermsAreAcceptedAndItsBoxFillsTheInventory()
        {
            using Game game = Start();
            // Loading the shop's table logs no complaint about its Cost or Percentage Flaw
            // columns.
            Assert.DoesNotContain(game.Output, x => x.Contains("did not take column 'Cost'") || x.Contains("did not take column 'Percentage Flaw'"));
            game.Do("click SkipDay", "wait 3s");
            Dismiss(game);
            Tablet(game, true);
            game.Do("click OpenApp BargainBasement", "wait 1");
            // Prices stay hidden until the terms are accepted.
            Assert.DoesNotContain("$50", game.Do("show BargainBasement"));
            game.Do("click AcceptTermsAndConditions", "wait 1");
            Assert.Contains("$50", game.Do("show BargainBasement"));
            game.Do("click Two sticks of RAM", "click OnOpenShoppingCart", "click Delivery SameDay", "click OnBuy", "wait 10");
            Tablet(game, false);
            Assert.Contains("Value 8GB DDR4-2400", string.Join("\n", game.Do("look BargainBasementBox", "wait 1", "press Action", "wait 1", "show Manifest")));
            // Buying the two sticks puts two RAM_1 entries in the inventory, one per stick.
            Assert.Equal(new[] { "RAM_1", "RAM_1" }, CareerStatus.GetState().m_inventory.Select(x => x.GetPartId()));
        }

        [Fact]
        public void I18_CashInjectionIsGivenAndTakenBack()
        {
            using Game game = Start(false);
            game.Do("click Yes", "wait 1s", "toggle cashInjectionSetting", "wait 1");
            // Turning on the cash injection adds s_easyModeCashInjection to the starting cash at
            // once.
            Assert.Equal(ITSupportCareerConstants.s_startingCash + ITSupportCareerConstants.s_easyModeCashInjection, CareerStatus.Get().GetCash());
            game.Do("toggle cashInjectionSetting", "click OnContinuePressed", "wait 1");
            // Turning it off before continuing takes the sum back, and continuing records the
            // intro pop-up as shown.
            Assert.Equal(ITSupportCareerConstants.s_startingCash, CareerStatus.Get().GetCash());
            Assert.True(Story.Progression.EasyModeData.HasShownIntroPopUp);
        }

        [Fact]
        public void I13_I19_OffsiteJobTravelsOutEarnsItsAchievementAndTheOffsiteDoorLeadsBack()
        {
            using Game game = Start();
            // The offsite ticket arrives on day 1, so a day is skipped before it is accepted.
            game.Do("click SkipDay", "wait 3s");
            Mail(game, "IT_Offsite", "OnClickPositive");
            Dismiss(game);
            Tablet(game, false);
            game.Do("click SkipDay", "wait 3s");
            Dismiss(game);
            // After one more skipped day (day 2), a second positive click on the same mail starts
            // the trip, and ten seconds cover the travel.
            Mail(game, "IT_Offsite", "OnClickPositive");
            game.Do("wait 10s");
            Assert.True(Story.Offsite.CurrentlyOffsite());
            Assert.True(Achievements.IsCompleted("DLC_ITSUPPORT_FIRST_OFFSITE"));
            // The player arrives at the Arrival point.
            At("Arrival");
            game.Do("look OffsiteDoor", "press Action", "wait 10s");
            Assert.False(Story.Offsite.CurrentlyOffsite());
            // The OffsiteDoor takes the player back to EntryPoint, and the story is no longer
            // offsite.
            At("EntryPoint");
        }

        [Fact]
        public void I14_TheLiftRidesToAnotherFloorAndTheSwitcherOnlyOpensUnlockedWorkshops()
        {
            using Game game = Start();
            // On day 1, pressing UP calls the lift, and three seconds later its door is opening.
            game.Do("click SkipDay", "wait 3s", "look UP", "press Action", "wait 3");
            Assert.Equal(DoorState.OPENING, Story.Progression.GetElevatorData().m_doorState);
            // Inside, the button named 1 is pressed. After ten seconds the second workshop has
            // loaded and the lift records FLOOR_1.
            game.Do("wait 1s", "look Elevator_Door", "press Action", "wait 1", "look 1", "wait 2", "press Action", "wait 10s");
            Assert.Equal("Workshop_DLC2_2", Engine.ActiveScene);
            Assert.Equal(CurrentFloor.FLOOR_1, Story.Progression.GetElevatorData().m_currentFloor);
            // Input is back on after the ride, and the day has not moved on.
            Assert.True(PCBSInput.m_isInputEnabled);
            Assert.Equal(1, CareerStatus.Get().GetToday());
            // In the workshop switcher, button 3 leaves the scene unchanged, while button 1 goes
            // back to the first workshop.
            game.Do("key Escape", "wait 1", "click changeWorkshopButton", "wait 1", "click OnWorkshopButtonPress 3", "wait 2s");
            Assert.Equal("Workshop_DLC2_2", Engine.ActiveScene);
            game.Do("click OnWorkshopButtonPress 1", "wait 4s");
            Assert.Equal("Workshop_DLC2_1", Engine.ActiveScene);
        }

        [Fact]
        public void I22_ContinuingFromTheMenuRestoresTheStory()
        {
            using Game game = Start();
            // The plant costs 100 in all and stays in the delivery box.
            BuyPlant(game);
            Tablet(game, false);
            // The light is switched off and a day is skipped (day 2); the game is then saved to a
            // new slot before going to the main menu.
            game.Do("look LightSwitch", "press Action", "look", "click SkipDay", "wait 3s", "key Escape", "wait 1", "click saveGameButton", "wait 1", "click NewSave(Clone)", "wait 1", "key Escape", "wait 1", "click mainMenuButton", "wait 3s");
            Assert.Equal("MainMenu", Engine.ActiveScene);
            game.Do("click ContinueCareer ITSupport", "wait 5s");
            Assert.Equal("Workshop_DLC2_1", Engine.ActiveScene);
            Assert.Equal(2, CareerStatus.Get().GetToday());
            Assert.Equal(ITSupportCareerConstants.s_startingCash - 100, CareerStatus.Get().GetCash());
            Assert.True(Story.Progression.GetUnlockData().BargainBasementUnlocked);
            Assert.Equal(new[] { "PLANT_1" }, Story.Mothership.DeliveryBoxItems);
            // The board holds one TikkIT card for each current job, inactive cards included.
            Assert.Equal(CareerStatus.Get().GetJobs().Count(), Story.TikkitBoard.lists[0].GetComponentsInChildren<TabletTikkITCard>(true).Length);
            // The ceiling light is restored in the state it was saved in, switched off.
            Assert.False(GameObject.Find("Ceiling Light").GetComponent<Light>().enabled);
        }

        [Fact]
        public void I3_UncleTimsNewStockMailShowsItsItemsAfterALoad()
        {
            using Game game = Start();
            // The career debug panel's Gain 1000K is applied on day 0, before SkipDay reaches day
            // 1.
            game.Do("gui Career debug", "wait 1", "gui Gain 1000K", "wait 1", "gui Career debug", "wait 1", "click SkipDay", "wait 3s");
            Dismiss(game);
            // The game is saved to a new slot and continued from the main menu.
            game.Do("key Escape", "wait 1", "click saveGameButton", "wait 1", "click NewSave(Clone)", "wait 1", "key Escape", "wait 1", "click mainMenuButton", "wait 3s", "click ContinueCareer ITSupport", "wait 5s");
            Dismiss(game);
            // Loading keeps the day at 1.
            Assert.Equal(1, CareerStatus.Get().GetToday());
            Tablet(game, true);
            // After the load, the New stock mail still lists its items, and no output line names
            // the ITSupportEmailRowNewStock type.
            Assert.Contains("Graphics card deal", game.Do("click New stock", "wait 1", "show Pane"));
            Assert.DoesNotContain(game.Output, x => x.Contains("ITSupportEmailRowNewStock"));
        }

        [Fact]
        public void I10_PrinterTicketBreaksThePrinterAndPowerAndTrayFixIt()
        {
            using Game game = Start();
            ITSupportPrinterWorkstation printer = UnityEngine.Object.FindObjectOfType<ITSupportPrinterWorkstation>();
            // The printer starts out broken.
            Assert.False(printer.IsPrinterFixed());
            game.Do("look Printer", "press Action", "wait 1");
            Dismiss(game);
            game.Do("look PowerSwitch", "press Action", "wait 1s");
            // One press of the power switch is not a power cycle. The second press completes it
            // and leaves the printer on.
            Assert.False(printer.IsPowerCycled());
            game.Do("press Action", "wait 1s", "look Tray 1", "press Action", "wait 1s");
            // Tray 1 is index 0. Its first press does not fix it; the second does.
            Assert.False(printer.IsPrinterTrayFixed(0));
            game.Do("press Action", "wait 1s");
            Assert.True(printer.IsPrinterOn());
            Assert.True(printer.IsPowerCycled());
            Assert.True(printer.IsPrinterTrayFixed(0));
        }

        // Level 2 (through the career debug panel) unlocks selling; a PC bought from Uncle Tim on day 1 is carried from its pad to the sell slot and left there until Thursday brings the buyer's offer.
        private static BenchSlot SellDay(Game _game)
        {
            _game.Do("gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            BuyFromUncleTim(_game, "Used office PC", false);
            // The PC is lifted from Delivery 1 Slot and set in the sell slot. Two skips then take
            // day 1 to day 3, the sell day.
            _game.Do("wait 5s", "look Delivery 1 Slot", "wait 1", "press SecondaryAction", "wait 1", "look SellSlot Slot", "wait 1", "press Action", "wait 1", "click SkipDay", "wait 3s", "click SkipDay", "wait 3s");
            Dismiss(_game);
            return SellSlot();
        }

        /// <summary>
        /// The sell slot is the bench slot of type DLC_IT_SELL, and First throws if the workshop
        /// has none.
        /// </summary>
        private static BenchSlot SellSlot() => UnityEngine.Object.FindObjectsOfType<BenchSlot>().First(x => x.m_type == BenchSlot.Type.DLC_IT_SELL);

        [Fact]
        public void I15_APCLeftInTheSellSlotIsSoldOnThursday()
        {
            using Game game = Start();
            BenchSlot sell = SellDay(game);
            Assert.True(Story.IsSellDay());
            // The PC is read from the slot without taking it out, so the offer can be worked out
            // before the mail is opened.
            ComputerSave pc = sell.GetComputerButDontDoAnythingElseWithIt();
            int price = ITSupportEmailRowSinglePC.GetFinalSellPrice(pc);
            int cash = CareerStatus.Get().GetCash();
            Mail(game, "PCs sold");
            // No unfilled {0} placeholder is left anywhere in the mail app.
            Assert.DoesNotContain(game.Do("show EmailApp"), x => x.Contains("{0}"));
            // The PC's panel: its name, what its parts cost, the offer and the profit; no penalty.
            var mail = game.Do("show Pane");
            Assert.Contains("Your PC scored " + pc.Get3dMarkScore() + " in the benchmark, so I can offer " + price.ToCash() + " for it.", mail);
            // After the "Barracuda 1TB" part row and the line after it come the case, the parts'
            // cost $239, the offer $300 and the profit $61 (300 - 239).
            Assert.Equal(new[] { "Mini Tower", "$239", "$300", "$61" }, mail.SkipWhile(x => x != "Barracuda 1TB").Skip(2).Take(4));
            Assert.DoesNotContain(mail, x => x.StartsWith("Penalty"));
            game.Do("click OnClickPositive", "wait 1");
            // Accepting pays exactly the worked-out price and empties the sell slot.
            Assert.Equal(cash + price, CareerStatus.Get().GetCash());
            Assert.Null(sell.GetComputerButDontDoAnythingElseWithIt());
        }

        // A used PC whose drive is swapped for a new, empty one has no OS: the buyer takes the no-OS penalty off the offer.
        [Fact]
        public void I15_APCWithNoOSIsOfferedLessAndItsMailShowsThePenalty()
        {
            using Game game = Start();
            game.Do("gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            // Two purchases skip two days, so the PC reaches its pad on day 2.
            BuyFromUncleTim(game, "Fast SSD");
            BuyFromUncleTim(game, "Used office PC", false);
            game.Do("wait 5s");
            ToBench(game, "Delivery 1 Slot");
            // With the side panel off, the new SSD is installed and fitted and the old HDD
            // removed, which leaves the PC with no drive holding an OS.
            game.Do("press DisassemblyMode", "wait 1", "look SidePanel", "press Action", "wait 1s", "press AssemblyMode", "wait 1", "click Storage", "wait 2", "click 860 EVO 250GB/installBtn", "wait 10",
                "look SSD_1(Clone)", "hold Action", "wait 1s", "release Action", "wait 1", "press DisassemblyMode", "wait 1", "look HDD_1(Clone)", "hold Action", "wait 1s", "release Action", "wait 1", "press CablingMode", "wait 1");
            // The SSD gets power from the PSU's SATA lead and data from the motherboard.
            CareerTests.Cable(game, "SSD_1(Clone)/Connector 026", "PSU_1(Clone)/Connector PSU_SATA2");
            CareerTests.Cable(game, "SSD_1(Clone)/Connector 033", "MB_1(Clone)/Connector 037");
            // The PC goes from the desk to the sell slot, and the skipped day reaches day 3, the
            // sell day.
            game.Do("press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1", "press SecondaryAction", "wait 1", "look SellSlot Slot", "wait 1", "press Action", "wait 1", "click SkipDay", "wait 3s");
            Dismiss(game);
            Assert.True(Story.IsSellDay());
            Mail(game, "PCs sold");
            var mail = game.Do("show Pane");
            Assert.Contains("Your PC scored 2878 in the benchmark, but it has problems, so I can only offer $150 for it.", mail);
            // The $300 offer less the $150 no-OS penalty leaves $150.
            Assert.Equal(new[] { "$300", "Penalty: no OS", "-$150" }, mail.SkipWhile(x => x != "$300").Take(3));
            int cash = CareerStatus.Get().GetCash();
            game.Do("click OnClickPositive", "wait 1");
            // Accepting adds exactly the reduced offer.
            Assert.Equal(cash + 150, CareerStatus.Get().GetCash());
        }

        [Fact]
        public void I20_LegacyTutorialsShowOnlyWhenChosenButAreMarkedSeenEitherWay()
        {
            // Both settings run in one test: Dispose clears the first pass's saves, and the using
            // disposes that pass's game before the second Start.
            foreach (bool legacy in new[] { false, true })
            {
                Dispose();
                using Game game = Start(true, legacy);
                Mail(game, "IT_DiscScan", "OnClickPositive");
                Dismiss(game);
                game.Do("click SkipDay", "wait 3s");
                Dismiss(game);
                // Picking up the delivered PC is the step that triggers the take-to-workbench
                // tutorial.
                game.Do("look CASE_1(Clone)", "wait 1", "press SecondaryAction", "wait 1s");
                Assert.NotNull(WorkshopController.Get().GetCarriedComputerAndDoNothingElse());
                // The pop-up shows only when legacy tutorials were chosen.
                Assert.Equal(legacy, GameObject.Find("Onboarding") != null);
                Dismiss(game);
                // Either way, the message is recorded as seen.
                Assert.True(Story.Progression.GetOnboardingData().HasOnboardingMessageBeenSeen(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_TAKE_TO_WORKBENCH));
            }
        }

        [Fact]
        public void I19_MothershipAchievementCountsEachItemOnce()
        {
            using Game game = Start();
            BuyPlant(game);
            BuyPlant(game);
            // Two plants cost twice 40 plus the delivery charge.
            Assert.Equal(ITSupportCareerConstants.s_startingCash - 2 * (40 + CareerConstants.s_delivery3.m_cost), CareerStatus.Get().GetCash());
            // A repeated item does not advance the achievement.
            Assert.False(Achievements.IsCompleted("DLC_ITSUPPORT_MOTHERSHIP_PURCHASES"));
            // The Poster is bought in the still-open shop; a second, different item completes the
            // achievement.
            game.Do("click Poster", "click OnOpenShoppingCart", "click OnBuy", "wait 10");
            Assert.True(Achievements.IsCompleted("DLC_ITSUPPORT_MOTHERSHIP_PURCHASES"));
        }

        [Fact]
        public void I17_MailsShowTheirSendersAddressFromTheStaffTable()
        {
            using Game game = Start();
            game.Do("click SkipDay", "wait 3s");
            Dismiss(game);
            Mail(game, "My shop is open");
            // The shop's and the boss's welcome mails each show the sender address from the staff
            // table.
            Assert.Contains("tim@uncletims.example", game.Do("show Pane"));
            Mail(game, "Welcome aboard");
            Assert.Contains("boss@office.example", game.Do("show Pane"));
        }

        [Fact]
        public void I11_NetworkAnalyseAndReformatRunOnTheTicketsPC()
        {
            using Game game = Start();
            // Two skips reach day 2, and accepting IT_Reformat brings its PC on day 3.
            game.Do("click SkipDay", "wait 3s", "click SkipDay", "wait 3s");
            Dismiss(game);
            Accept(game, "IT_Reformat");
            BenchSlot bench = AtBench(game, "Delivery 1 Slot");
            RunTool(game, "Network Analyser");
            Assert.True(Story.Progression.GetAdditionalJobData().HasJobNetworkAnalysed(Job("IT_Reformat").GetId()));
            // Analysis marks the job and leaves the software on the boot drive.
            Assert.NotNull(bench.GetComputerButDontDoAnythingElseWithIt().GetBiosConfig().GetBootDrive().m_software);
            RunTool(game, "Reformat");
            Assert.True(Story.Progression.GetAdditionalJobData().HasJobReformatted(Job("IT_Reformat").GetId()));
            // Reformatting marks the job and clears the boot drive's software.
            Assert.Null(bench.GetComputerButDontDoAnythingElseWithIt().GetBiosConfig().GetBootDrive().m_software);
            // The wiped PC restarts onto a clean OS, which meets the reformat objective.
            Assert.DoesNotContain(game.Do("wait 10s", "press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1"), l => l.Contains("Exception"));
            // After the restart the PC's program list is empty.
            Assert.Empty(bench.GetComputerButDontDoAnythingElseWithIt().m_software.m_programs);
            Assert.True(Job("IT_Reformat").GetObjectives().OfType<ITSupportRunReformatObjective>().Single().IsSatisified());
        }

        [Fact]
        public void I12_TheTicketsPCGetsAFasterDriveFromUncleTimAndLosesItsGame()
        {
            using Game game = Start();
            // The SSD bought on day 1 waits in the inventory until the PC arrives.
            BuyFromUncleTim(game, "Fast SSD");
            game.Do("click SkipDay", "wait 3s");
            Dismiss(game);
            Accept(game, "IT_Tidy");
            AtBench(game, "Delivery 1 Slot");
            // Each objective is found by its type, and Single throws unless there is exactly one.
            Objective drive = Job("IT_Tidy").GetObjectives().OfType<ITSupportInstallHddSpeedValueObjective>().Single(), uninstall = Job("IT_Tidy").GetObjectives().OfType<ITSupportUninstallObjective>().Single();
            // Add Programs is opened and Space Racer removed in remove mode. The 32 seconds cover
            // the uninstall, and looking at the desk again lets the objectives update.
            game.Do("click Add Programs", "click Add Programs", "wait 1", "click RemoveMode", "wait 1", "click Content/Space Racer", "click Content/Space Racer", "wait 32s", "press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1");
            Assert.True(uninstall.IsSatisified());
            // With the old drive still in, the speed objective is unmet.
            Assert.False(drive.IsSatisified());
            // The PC is switched off before it is opened. The SSD is then installed and fitted,
            // and the drive objective counts once the desk is looked at again.
            game.Do("press Power", "wait 1", "press Action", "wait 1", "press DisassemblyMode", "wait 1", "look SidePanel", "press Action", "wait 1s", "press AssemblyMode", "wait 1", "click Storage", "wait 2",
                "click 860 EVO 250GB/installBtn", "wait 10", "look SSD_1(Clone)", "hold Action", "wait 1s", "release Action", "wait 1", "press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1");
            Assert.True(drive.IsSatisified());
        }

        [Fact]
        public void I12_TheLightsTicketsGPUIsLitRedItsBootSoundChangedAndItsNewRGBFanFoundAfterARestart()
        {
            using Game game = Start();
            // The RGB fan bought on day 1 waits in the inventory.
            BuyFromUncleTim(game, "RGB case fan");
            game.Do("click SkipDay", "wait 3s", "click SkipDay", "wait 3s");
            // Four open tickets fill the day's slots at level 1: one is turned down so that day 4 brings the lights ticket.
            Mail(game, "IT_Reformat", "OnClickNegative");
            Dismiss(game);
            game.Do("click SkipDay", "wait 3s");
            Dismiss(game);
            Accept(game, "IT_Lights");
            game.Do("click SkipDay", "wait 3s", "click SkipDay", "wait 3s");
            Dismiss(game);
            AtBench(game, "Delivery 1 Slot");
            // The objectives are read once and checked at the end.
            var objectives = Job("IT_Lights").GetObjectives();
            // The LED is set to pure red (255, 0, 0) and Sound 1 is applied. The PC is then
            // switched off and opened, and the RGB fan is installed.
            game.Do("click LED Control", "click LED Control", "wait 1", "type Red 255", "type Green 0", "type Blue 0", "click ApplyLights", "click Close",
                "click Boot Sound", "click Boot Sound", "wait 1", "select Sound 1", "click ApplySound", "press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1",
                "press Power", "wait 1", "press Action", "wait 1", "press DisassemblyMode", "wait 1", "look SidePanel", "press Action", "wait 1s", "press AssemblyMode", "wait 1", "click Case cooling", "wait 2",
                "click RGB Fan 120/installBtn", "wait 10", "look FAN_3(Clone)", "hold Action", "wait 1s", "release Action", "wait 1", "press CablingMode", "wait 1");
            // The new fan is wired to the motherboard's left fan header.
            CareerTests.Cable(game, "FAN_3(Clone)/Connector FANCASE", "MB_1(Clone)/Connector MB_FAN_LEFT");
            // The mains lead is run to the desk's POWER connector again before the restart.
            CareerTests.Cable(game, "PSU_1(Clone)/Connector MAINS", c_desk + "Connector POWER");
            var led = game.Do("press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1", "press Power", "wait 5s", "look " + c_desk + "MonitorsSlot/Screen", "press Action", "wait 1",
                "click LED Control", "click LED Control", "wait 1", "show LEDDriverApp");
            // After the restart the GPU's light is listed with two options.
            Assert.Contains("Light = GeForce GTX 1080 Ti 1 (2 options)", led);
            // All three lights-ticket objectives count as met: the RGB part fitted, the colour set
            // and the boot sound changed.
            Assert.True(objectives.OfType<ITSupportInstallRGBPartObjective>().Single().IsSatisified());
            Assert.True(objectives.OfType<ITSupportSetPartRGBValue>().Single().IsSatisified());
            Assert.True(objectives.OfType<ITSupportSetPCBootAudioObjective>().Single().IsSatisified());
        }

        [Fact]
        public void I4_I11_I19_DiscScanTicketIsDoneAtTheBenchPaidRewardedAndRecorded()
        {
            using Game game = Start();
            Mail(game, "IT_DiscScan", "OnClickPositive");
            // The mail's pane shows the $100 pay before the ticket is accepted.
            Assert.Contains("Pay $100", game.Do("show Pane"));
            Dismiss(game);
            game.Do("click SkipDay", "wait 3s");
            Dismiss(game);
            AtBench(game, "Delivery 1 Slot");
            RunTool(game, "Disc Scan");
            // The story records the disc scan against this ticket's job ID.
            Assert.True(Story.Progression.GetAdditionalJobData().HasJobDiscCleaned(Job("IT_DiscScan").GetId()));
            // The PC goes back from the desk to Delivery 1 Slot.
            game.Do("press Exit", "wait 1", "look " + c_desk + "Desk Slot", "wait 1", "press SecondaryAction", "wait 1", "look Delivery 1 Slot", "wait 1", "press Action", "wait 1", "look");
            Mail(game, "IT_DiscScan");
            // The mail now offers to return the PC, without any deadline wording.
            Assert.Contains(game.Do("show Pane"), x => x.Contains("Return the PC") && !x.Contains("Return the PC by"));
            game.Do("click OnClickPositive", "wait 1", "click OnOK", "wait 1");
            Assert.Equal(global::Job.Status.COLLECTED, Job("IT_DiscScan").GetStatus());
            // Once the ticket is collected, its $100 pay is added to the starting cash.
            Assert.Equal(ITSupportCareerConstants.s_startingCash + 100, CareerStatus.Get().GetCash());
            // Collecting the ticket also puts PLANT_1 in the delivery box.
            Assert.Equal(new[] { "PLANT_1" }, Story.Mothership.DeliveryBoxItems);
            Assert.True(Achievements.IsCompleted("DLC_ITSUPPORT_SPECIFIC_STORY"));
            Assert.DoesNotContain(game.Output, x => x.Contains("Exception"));
        }

        [Fact]
        public void I16_ScoringHudFollowsCashAndLevel()
        {
            using Game game = Start();
            // The HUD shows $1,000 at the start and $900 after the plant (40 plus 60 delivery).
            Assert.Contains("$1,000", game.Do("show Scoring"));
            BuyPlant(game);
            Assert.Contains("$900", game.Do("show Scoring"));
            game.Do("gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            // After Gain 1000K and a two-second wait, the HUD shows level 6.
            Assert.Contains("Level: 6", game.Do("wait 2", "show Scoring"));
            // Friday brings the boss's appraisal and budget, whose mails open with their bodies.
            game.Do("click SkipDay", "wait 3s", "click SkipDay", "wait 3s", "click SkipDay", "wait 3s");
            Dismiss(game);
            // The appraisal mail opens with its body text.
            Mail(game, "TODO:APPRAISAL SUBJECT");
            Assert.Contains("TODO:APPRAISAL BODY", game.Do("show Pane"));
            Mail(game, "Your budget this week");
            Assert.Contains("Here is how your budget went this week.", game.Do("show Pane"));
            Assert.DoesNotContain(game.Output, x => x.Contains("Exception"));
        }

        [Fact]
        public void I23_DebugMenuSpendsCashAndCheatBuysTheCurrentJobsPartsOnce()
        {
            using Game game = Start();
            // Spend takes exactly $500. The cheat buy is pressed twice, yet the inventory holds
            // one CPU_1 and one GPU_1, so the second press adds nothing.
            game.Do("gui IT support debug", "wait 1", "gui Spend $500", "wait 1", "gui Cheat Buy Current Jobs", "wait 1", "gui Cheat Buy Current Jobs", "wait 1");
            Assert.Equal(ITSupportCareerConstants.s_startingCash - 500, CareerStatus.Get().GetCash());
            Assert.Equal(new[] { "CPU_1", "GPU_1" }, CareerStatus.GetState().m_inventory.Select(x => x.GetPartId()));
            // Every current ticket's card goes on the nightshift list, and the day's end hands them over.
            ITSupportJob[] jobs = CareerStatus.Get().GetJobs().OfType<ITSupportJob>().ToArray();
            game.Do("gui Give All Current To Nighshift", "wait 1", "gui IT support debug", "wait 1");
            Assert.All(jobs, x => Assert.True(Story.TikkitBoard.IsJobInNightshiftList(x)));
            EndDay(game);
            Assert.All(jobs, x => Assert.Equal(global::Job.Status.COLLECTED, x.GetStatus()));
            // After the day ends each ticket is collected, and the handover count is 2, the two
            // day-0 tickets of I2.
            Assert.Equal(2, Story.Progression.GetTikkITData().m_numJobsGivenToNightshift);
        }

        [Fact]
        public void I21_ACupboardOpensAndClosesAndTheSlideTakesThePlayerDown()
        {
            using Game game = Start();
            Animator cupboard = GameObject.Find("Cupboard").GetComponent<Animator>();
            game.Do("look Cupboard", "wait 1", "press Action", "wait 2s");
            // The cupboard opens after two seconds, and a second Action closes it.
            Assert.True(cupboard.GetCurrentAnimatorStateInfo(0).IsName("Open"));
            game.Do("press Action", "wait 2s");
            Assert.True(cupboard.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
            game.Do("look Slide", "wait 1", "press Action", "wait 5s");
            // The slide ends at SlideEnd with the player walking, and the slide count progress is
            // 1.
            At("SlideEnd");
            Assert.Equal(PCBS.GameState.WalkingState, GameController.Get().GetCurrentGameState());
            Assert.Equal(1, Achievements.GetProgress("DLC_ITSUPPORT_SLIDE_COUNT"));
        }

        [Fact]
        public void I11_DefragRunsOnTheOffsiteTicketsPC()
        {
            using Game game = Start();
            game.Do("click SkipDay", "wait 3s");
            Dismiss(game);
            // The offsite ticket arrives on day 1, and accepting it brings its PC on day 2.
            Accept(game, "IT_Offsite");
            AtBench(game, "Delivery 1 Slot");
            RunTool(game, "Defrag");
            // Defrag marks the offsite ticket's job as defragmented.
            Assert.True(Story.Progression.GetAdditionalJobData().HasJobDiscDefraged(Job("IT_Offsite").GetId()));
        }
    }
}
