// Career jobs in the workshop, from a new career: offers by e-mail, accept, reject and quit, delivery, objectives, collection,
// the inventory, the shop, the PC bay, levels, furniture and the day's end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.WorkshopTests;

namespace Tests
{
    // A story job due comes before the random offers, so each test knows its first job.
    public abstract class StoryJobFirstTests : IDisposable
    {
        protected StoryJobFirstTests()
        {
            // The chance is a static field, so the value set here stays in force for every later
            // test in the process until Dispose puts it back. xUnit builds a new instance for each
            // test and calls Dispose after it, so each test starts with story jobs certain.
            CareerConstants.s_chanceStoryJob = 100f;
        }

        public void Dispose()
        {
            // Restores the chance to 25 and then calls DeleteSaves (imported statically from
            // WorkshopTests), so no changed chance and no save file carry over into the next test.
            CareerConstants.s_chanceStoryJob = 25f;
            DeleteSaves();
        }
    }

    public class CareerTests : StoryJobFirstTests
    {

        internal static Job FindJob(string _id)
        {
            // FirstOrDefault gives null when no current job has the id, so the same helper both
            // finds a job and lets a test assert that one is absent or gone.
            return CareerStatus.Get().GetJobs().FirstOrDefault(x => x.GetDesc().m_id == _id);
        }

        // A new career whose welcome mail was read and deleted on the office PC; the next day brings the first job's offer.
        internal static Game SecondDay()
        {
            // Start, PowerOfficePC and EndDay come from WorkshopTests through the static using;
            // the mail's negative button is what deletes the welcome message before the day ends.
            Game game = Start();
            PowerOfficePC(game);
            Mail(game, "click Welcome to your workshop", "wait 1", "click OnClickNegative");
            EndDay(game);
            return game;
        }

        // Opens the e-mail on the office PC, runs the commands there (their output is returned) and leaves.
        internal static List<string> Mail(Game _game, params string[] _commands)
        {
            ReadHints(_game);
            // The E-mail icon is clicked twice and three seconds pass before the caller's commands
            // run; Buy and the PC bay test open their apps the same way.
            _game.Do("look Screen", "wait 1", "press Action", "wait 1", "click E-mail", "click E-mail", "wait 3");
            // Only the output of the caller's commands is returned, not that of the steps that
            // open and close the mail.
            List<string> shown = _game.Do(_commands);
            ReadHints(_game);
            _game.Do("press Exit", "wait 1");
            return shown;
        }

        [Fact]
        public void OffersArriveByEmailEachDay()
        {
            using Game game = SecondDay();
            Assert.NotNull(FindJob("FirstClean"));
            // Only the first story job is offered on the second day, so the next one must still be
            // absent.
            Assert.Null(FindJob("FirstUpgrade"));
        }

        // The first job accepted by e-mail, and delivered the next morning to a delivery pad.
        internal static Game Delivered()
        {
            Game game = SecondDay();
            Mail(game, "click My PC is filthy", "wait 1", "click OnClickPositive");
            EndDay(game);
            ReadHints(game);
            return game;
        }

        [Fact]
        public void JobIsReadAcceptedRejectedAndQuit()
        {
            using Game game = SecondDay();
            Mail(game, "click My PC is filthy", "wait 1", "click OnClickPositive");
            // Accepting puts the job in transit at once; it becomes ACCEPTED only after the day
            // ends and the PC is delivered.
            Assert.Equal(Job.Status.IN_TRANSIT, FindJob("FirstClean").GetStatus());
            Assert.DoesNotContain(CareerStatus.Get().GetJobs(), j => j.GetDesc().m_id == "Welcome");
            EndDay(game);
            // Once the PC has been delivered, the negative button on the same mail quits the job,
            // and it leaves the job list entirely.
            Mail(game, "click My PC is filthy", "wait 1", "click OnClickNegative");
            Assert.Null(FindJob("FirstClean"));
        }

        [Fact]
        public void DeliveredPCSitsOnAPadAndGoToJobTakesThePlayerThere()
        {
            using Game game = Delivered();
            BenchSlot pad = GameObject.Find("Delivery 1 Slot").GetComponent<BenchSlot>();
            Assert.Equal(FindJob("FirstClean").GetId(), pad.m_status.jobID);
            Assert.Equal(Job.Status.ACCEPTED, FindJob("FirstClean").GetStatus());
            // The pad's job panel shows at the first look.
            Assert.Contains("My PC is filthy", string.Join("\n", game.Do("look Delivery 1 Slot", "wait 2s", "show JobStatus", "look")));
            // The pad and the workbench must have different reset positions, or the check below
            // would pass without the player moving.
            Assert.NotEqual(pad.PlayerResetPosition.transform.position, GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().PlayerResetPosition.transform.position);
            Mail(game, "click My PC is filthy", "wait 1", "click OnClickPositive");
            // Opening an accepted job's mail again and pressing the positive button sends the
            // player to the pad; x is compared to three decimal places.
            Assert.Equal(pad.PlayerResetPosition.transform.position.x, GameObject.FindWithTag("Player").transform.position.x, 3);
        }

        internal const string c_pc = "Workbench Slot/CASE_1(Clone)";
        /// <summary>
        /// Ends in a slash so slot paths can be appended directly, as PlugIn's default HDMI
        /// connector does.
        /// </summary>
        internal const string c_board = c_pc + "/MotherboardSlot/MB_1(Clone)/";

        // The delivered PC carried from its pad to the workbench and worked on there, its side panel off.
        internal static void ToWorkbench(Game _game, string _pad = "Delivery 1 Slot", string _pc = c_pc)
        {
            ReadHints(_game);
            // SecondaryAction on the pad picks the PC up and Action on the workbench sets it down;
            // ReadHints runs between the steps as in the other helpers.
            _game.Do("look " + _pad, "wait 1", "press SecondaryAction", "look Workbench Slot", "wait 1", "press Action", "wait 1");
            ReadHints(_game);
            _game.Do("press Action", "wait 1");
            ReadHints(_game);
            // Disassembly mode is needed before the side panel can be taken off with Action.
            _game.Do("press DisassemblyMode", "look " + _pc + "/SidePanel", "press Action", "wait 1s");
        }

        // The assembly button opens the inventory; the item's install button in its tab's category chooses it (a part or a
        // tool), and the bench comes back.
        internal static void Choose(Game _game, string _category, string _item, string _tab = "OnParts")
        {
            ReadHints(_game);
            _game.Do("press AssemblyMode", "wait 1");
            ReadHints(_game);
            // The tab defaults to OnParts; Finished uses it with the Misc category to choose the
            // vacuum, so tools are chosen the same way as parts.
            _game.Do("click " + _tab, "wait 1", "click " + _category, "wait 2", "click " + _item + "/installBtn", "wait 2s");
            ReadHints(_game);
        }

        // A cable laid from one connector (held until the cable starts) to another.
        internal static void Cable(Game _game, string _from, string _to)
        {
            // The hold of one second on the source starts the cable; a single press on the target
            // then finishes it.
            _game.Do("look " + _from, "hold Action", "wait 1s", "release Action", "wait 1", "look " + _to, "press Action", "wait 1");
        }

        // In cabling mode, the desk's mains and monitor leads plugged into the PC on the workbench.
        internal static void PlugIn(Game _game, string _mains = c_pc + "/PSUSlot/PSU_1(Clone)/Connector MAINS", string _hdmi = c_board + "PCISlot1/GPU_1(Clone)/Connector HDMI0")
        {
            // The defaults join the workbench's power lead to the PSU's mains connector and its
            // HDMI lead to the GPU's first HDMI connector on the board.
            _game.Do("press CablingMode", "wait 1");
            Cable(_game, "Workbench/Connector POWER", _mains);
            Cable(_game, "Workbench/Connector HDMI", _hdmi);
        }

        // The delivered PC vacuumed and plugged in on the workbench, switched on into its OS, then put back on its pad.
        internal static Job Finished(Game _game)
        {
            ToWorkbench(_game);
            Choose(_game, "Misc", "Vacuum");
            // The vacuum is held on the case for 21 seconds; the FINISHED check in
            // ObjectivesMetFinishTheJob depends on this cleaning counting toward the job's
            // objectives.
            _game.Do("look " + c_pc, "hold Action", "wait 21s", "release Action");
            PlugIn(_game);
            _game.Do("press Exit", "wait 1");
            ReadHints(_game);
            // Power on, five seconds for the OS to come up, then the PC is picked up and set back
            // on Delivery 1 Slot; the bare look at the end turns the view off any target.
            _game.Do("look Workbench Slot", "wait 1", "press Power", "wait 5s", "press SecondaryAction", "wait 1", "look Delivery 1 Slot", "wait 1", "press Action", "wait 1", "look");
            // The job is looked up again by id so the caller sees its status after these steps.
            return FindJob("FirstClean");
        }

        [Fact]
        public void ObjectivesMetFinishTheJob()
        {
            using Game game = Delivered();
            Job job = Finished(game);
            Assert.Equal(Job.Status.FINISHED, job.GetStatus());
            // A finished job's mail pane offers collection.
            Assert.Contains("Collect", Mail(game, "click My PC is filthy", "wait 1", "show Pane"));
            Assert.Contains(job.GetObjectives(), x => x.GetType() == Objective.Type.RETURN_PC && x.IsSatisified());
        }

        [Fact]
        public void CollectedPCIsInvoicedPaidAndGivesKudosAndStars()
        {
            using Game game = Delivered();
            // Reviews (the stars) come with level 3.
            game.Do("gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            Job job = Finished(game);
            List<string> invoice = Mail(game, "click My PC is filthy", "wait 1", "click OnClickPositive", "wait 1", "show JobResult", "click OnOK");
            // The dollar amounts on the job result screen are checked in the order they are shown.
            Assert.Equal(new[] { "$80", "$0", "$0", "$80" }, invoice.Where(x => x.StartsWith("$")));
            Assert.Equal(Job.Status.COLLECTED, job.GetStatus());
            // 1000 starting cash plus the 80 invoiced gives 1080; kudos are the 1000 gained
            // through the debug panel plus 20 from the job.
            Assert.Equal(1080, CareerStatus.Get().GetCash());
            Assert.Equal(1020, CareerStatus.Get().GetKudos());
            Assert.Equal(3f, job.GetStars());
            // A star counts as filled when its image's fill amount is above 0.8, so three stars on
            // the job match the three shown.
            Assert.Equal(3, WorkshopUI.m_jobResult.m_rating.m_stars.Count(x => x.fillAmount > 0.8f));
        }

        // Parts bought on the office PC's shop, with the delivery option named.
        internal static void Buy(Game _game, string _delivery, params string[] _parts)
        {
            ReadHints(_game);
            // The delivery option is clicked before any part, then each part once by its id, then
            // Checkout.
            _game.Do("look Screen", "wait 1", "press Action", "wait 1", "click Shop", "click Shop", "wait 1", "click " + _delivery);
            _game.Do(_parts.Select(x => "click " + x).Append("click Checkout").ToArray());
            ReadHints(_game);
            _game.Do("press Exit", "wait 1");
        }

        [Fact]
        public void ShopBuysWithADeliveryOptionAndThePartsArrive()
        {
            using Game game = Start();
            PowerOfficePC(game);
            Buy(game, "Next Day", "CPU_1", "RAM_1");
            // Starting cash of 1000, less the three amounts the purchase takes.
            Assert.Equal(1000 - 110 - 40 - 25, CareerStatus.Get().GetCash());
            // With next-day delivery nothing is in the inventory until the day ends; the parts
            // then arrive in the order bought.
            Assert.Empty(CareerStatus.GetState().m_inventory);
            EndDay(game);
            Assert.Equal(new[] { "CPU_1", "RAM_1" }, CareerStatus.GetState().m_inventory.Select(x => x.GetPartId()));
        }

        [Fact]
        public void InventoryListsFiltersSearchesAndSells()
        {
            using Game game = Start();
            PowerOfficePC(game);
            // Same-day delivery lets the inventory be used without ending the day.
            Buy(game, "Same Day", "CPU_1", "RAM_1", "RAM_2");
            ReadHints(game);
            game.Do("press Inventory", "wait 1", "click Memory", "wait 2");
            // Both bought memory modules are listed under the Memory category.
            Assert.Equal(2, game.Do("show Items").Count(x => x.StartsWith("Value 8GB") || x.StartsWith("Vengeance")));
            game.Do("type searchBar Kingston", "wait 2");
            Assert.DoesNotContain("Vengeance 8GB DDR4-3000", game.Do("show Items"));
            int cash = CareerStatus.Get().GetCash();
            // The sell button asks for confirmation; after Yes, RAM_1 is gone, the other parts
            // remain in purchase order and cash goes up.
            game.Do("click m_sellButton", "click Yes", "wait 2");
            Assert.Equal(new[] { "CPU_1", "RAM_2" }, CareerStatus.GetState().m_inventory.Select(x => x.GetPartId()));
            Assert.True(CareerStatus.Get().GetCash() > cash);
        }

        [Fact]
        public void KudosLevelUpWithALevelUpMail()
        {
            using Game game = Start();
            // Neither tab is unlocked in a new career.
            Assert.False(CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.WaterShop) || CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.PeripheralShop));
            game.Do("gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            // After gaining 1000 kudos the player status shows 6, and the PC bay, reviews and both
            // tabs are unlocked.
            Assert.Contains("6", game.Do("show PlayerStatus"));
            Assert.True(CareerStatus.Get().UnlockedPCBay() && CareerStatus.Get().UnlockedReviews());
            Assert.True(CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.WaterShop) && CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.PeripheralShop));
            // Each level's mail lists its own unlocks: the water-cooling parts (500 kudos) come with level 4, not 3.
            PowerOfficePC(game);
            // One mail is sent for each level reached, and each lists only that level's unlocks.
            Assert.DoesNotContain("Radiator 240", string.Join("\n", Mail(game, "click You reached level 3", "wait 1", "show Pane")));
            Assert.Contains("Radiator 240", string.Join("\n", Mail(game, "click You reached level 4", "wait 1", "show Pane")));
        }

        [Fact]
        public void PCBayAuctionsAPartAndSharesAreBought()
        {
            using Game game = Start();
            // The large cash gain covers the share bought at the end, which costs 10000.
            game.Do("gui Career debug", "gui Gain 1000K", "gui Gain $1000000", "wait 1", "gui Career debug");
            PowerOfficePC(game);
            Buy(game, "Same Day", "CPU_1");
            ReadHints(game);
            game.Do("press Inventory");
            ReadHints(game);
            // The PC bay button takes the CPU out of the inventory into a new auction, so there is
            // exactly one.
            game.Do("click CPUs", "wait 2", "click m_pcBayButton");
            ReadHints(game);
            game.Do("press Exit", "wait 1");
            Auction auction = CareerStatus.GetState().m_auctions.Single();
            // Three day ends bring the auction's remaining days down to zero.
            for (int day = 0; day < 3; day++)
            {
                EndDay(game);
            }
            Assert.Equal(0, auction.m_daysToGo);
            int cash = CareerStatus.Get().GetCash();
            ReadHints(game);
            // Opening the PC Bay and clicking the auctioned part pays its bid into cash.
            game.Do("look Screen", "wait 1", "press Action", "wait 1", "click PC Bay", "click PC Bay", "wait 1", "click Ryzen 3 1200", "wait 1");
            Assert.Equal(cash + auction.m_bid, CareerStatus.Get().GetCash());
            Assert.Empty(CareerStatus.GetState().m_inventory);
            game.Do("click E-mail", "click E-mail", "wait 3", "click A share in your business", "wait 1", "click OnClickPositive");
            // Accepting the share offer sets the share count to 5 and takes 10000 from cash.
            Assert.Equal(5, CareerStatus.GetState().m_shares);
            Assert.Equal(cash + auction.m_bid - 10000, CareerStatus.Get().GetCash());
        }

        // A build job's note, from the whiteboard, starts the job on the empty workbench; the bench stores it back.
        [Fact]
        public void BuildJobIsStartedOnTheWorkbenchByItsNoteAndStored()
        {
            using Game game = Start();
            game.Do("gui Career debug", "gui Gain 1000K");
            // A press may bring no build job (its random PC can be discarded), so it is pressed again until one comes.
            Job build = null;
            // At most 30 presses are tried, each followed by a look for a BUILD job among the
            // current jobs.
            for (int i = 0; build == null && i < 30; i++)
            {
                game.Do("gui Generate All Random Jobs", "wait 1");
                build = CareerStatus.Get().GetJobs().FirstOrDefault(x => x.GetJobType() == JobDesc.Type.BUILD);
            }
            // Closes the debug panel opened above before the office PC is used.
            game.Do("gui Career debug");
            PowerOfficePC(game);
            Mail(game, "click " + build.GetSubject(), "wait 1", "click OnClickPositive", "wait 1");
            ReadHints(game);
            BenchSlot bench = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>();
            // Action on PostIt 1 takes the note; looking at the empty workbench then offers to
            // place it.
            game.Do("look PostIt 1", "wait 1", "press Action", "wait 1", "look Workbench Slot", "wait 1");
            Assert.Contains("Place note", game.Do("show m_interactionList"));
            game.Do("press Action", "wait 1", "look", "wait 1", "look Workbench Slot", "wait 1");
            // Placing the note starts the build job on the bench, which then offers to store it.
            Assert.Equal(build.GetId(), bench.m_status.jobID);
            Assert.Contains("Store job", game.Do("show m_interactionList"));
            game.Do("press Action", "wait 1", "look PostIt 2", "wait 1", "press Action", "wait 1");
            // Storing sets the bench's job id to 0, and the note goes to a post-it slot holding
            // that job.
            Assert.Equal(0, bench.m_status.jobID);
            Assert.Contains(WorkshopController.Get().slsys.postItSlots, x => x.GetJobId() == build.GetId());
        }

        // A case bought arrives on an empty delivery pad; on the workbench, the PC takes a note from the PC bay pad.
        [Fact]
        public void BoughtCaseArrivesOnAPadAndTheWorkbenchTakesItsPCBayNote()
        {
            using Game game = Start();
            game.Do("gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            PowerOfficePC(game);
            Buy(game, "Same Day", "CASE_1");
            ReadHints(game);
            // The bought case lands on Delivery 1 Slot and is carried to the workbench the same
            // way ToWorkbench does.
            game.Do("look Delivery 1 Slot", "wait 1", "press SecondaryAction", "wait 1", "look Workbench Slot", "wait 1", "press Action", "wait 1");
            ReadHints(game);
            // Taking a note from the PC bay pad makes the workbench offer an auction for the PC on
            // it.
            game.Do("look PCBayPad", "wait 1", "press Action", "wait 1", "look Workbench Slot", "wait 1");
            Assert.Contains("Start auction", game.Do("show m_interactionList"));
            game.Do("press Action", "wait 1");
            // The auction records the case bought, and a post-it is left on the workbench.
            Assert.Equal("CASE_1", CareerStatus.GetState().m_auctions.Single().m_computer.caseID.GetPartId());
            Assert.NotNull(GameObject.Find("Workbench").GetComponentInChildren<PostIt>());
        }

        [Fact]
        public void WorkshopStartsWithABenchAndTheOfficePCAndFurnitureIsBought()
        {
            using Game game = Start();
            Assert.NotNull(GameObject.Find("Workbench 1 Built"));
            Assert.Null(GameObject.Find("Workbench 2 Built"));
            // Exactly one bench slot is the shop computer's, and it already holds a case.
            Assert.NotNull(UnityEngine.Object.FindObjectsOfType<BenchSlot>().Single(x => x.m_type == BenchSlot.Type.SHOP_COMPUTER).GetCaseInSlot());
            Assert.Single(GameObject.Find("OfficePC").GetComponentsInChildren<InteractableComputer>());
            // Holding Action on the unbuilt second workbench for a second builds it, which leaves
            // 500 of the starting 1000 cash.
            game.Do("look Workbench 2", "wait 1", "hold Action", "wait 1s", "release Action", "wait 1");
            Assert.NotNull(GameObject.Find("Workbench 2 Built"));
            Assert.Equal(500, CareerStatus.Get().GetCash());
        }

        [Fact]
        public void DayEndsWithItsSummaryAndTheNextDayBegins()
        {
            using Game game = Start();
            // Action on the door ends the day and shows its summary.
            game.Do("look Door", "wait 1", "press Action", "wait 1");
            Assert.Contains("Monday, 01 March", game.Do("show DaySummary"));
            game.Do("click OnNextDay", "wait 2s");
            // The day counter starts at 0, so 1 means one day has passed.
            Assert.Equal(1, CareerStatus.Get().GetToday());
            ReadHints(game);
            Assert.Equal(PCBS.GameState.WalkingState, GameController.Get().GetCurrentGameState());
            // Moving to the next day writes the autosave file.
            Assert.True(System.IO.File.Exists("Saves/auto.binary"));
        }

        [Fact]
        public void CalendarChargesTheUtilitiesOnTheirDay()
        {
            using Game game = Start();
            for (int day = 0; day < 8; day++)
            {
                EndDay(game);
            }
            // Cash stays at 1000 through eight day ends.
            Assert.Equal(1000, CareerStatus.Get().GetCash());
            EndDay(game);
            // The ninth day end takes 80.
            Assert.Equal(920, CareerStatus.Get().GetCash());
        }
    }
}
