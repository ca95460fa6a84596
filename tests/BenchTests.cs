// The bench jobs: a customer's PC on a workbench, handled, built, cabled, water-cooled, cleaned, powered, tuned, and its in-game PC.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static Tests.CareerTests;
using static Tests.WorkshopTests;

namespace Tests
{
    // The first job is the story job, with its office PC.
    public class BenchTests : StoryJobFirstTests
    {
        // A new career's first job, its dusty office PC, carried from its delivery pad to the workbench and worked on with
        // its side panel off; the parts named are bought first.
        private static Game AtBench(params string[] _buy)
        {
            Game game = Delivered();
            // With no parts named, the shop is skipped entirely, so AtBench() makes no purchase.
            if (_buy.Length > 0)
            {
                Buy(game, "Same Day", _buy);
            }
            ToWorkbench(game);
            return game;
        }

        // The action held on what is looked at until its long press is done: a part comes out, or goes into its placeholder.
        private static void LongPress(Game _game, string _on)
        {
            // The Action is held for one second ("wait 1s") before its release; the last wait
            // comes before the caller's next step or check.
            _game.Do("look " + _on, "hold Action", "wait 1s", "release Action", "wait 1");
        }

        [Fact]
        public void RandomJobBringsItsPCAndBudget()
        {
            using Game game = Start();
            Job job = null;
            // GenerateJob may return null, so it is retried up to 20 times; if every try fails,
            // job stays null and the first assert below throws.
            for (int i = 0; job == null && i < 20; i++)
            {
                job = UnityEngine.Object.FindObjectOfType<CareerDesc>().GenerateJob(0, 100000, 1f, 5f, false, new List<string>(), new JobDesc[0], new List<string>(), true);
            }
            // The job's id must be stamped both in the start computer's status and in its case
            // part instance.
            Assert.Equal(job.GetId(), job.GetStartComputer().m_status.jobID);
            Assert.Equal(job.GetId(), job.GetStartComputer().caseID.GetJobId());
            Assert.True(job.GetBudget() >= 0);

            ComputerSave rig = RandomJobComputer.BuildBestPossibleRig();
            Assert.Equal("CPU_2", rig.cpuID.GetPartId());
            // The CPU is cleared, so UpgradeToRun has to pick one that meets the first program
            // requirement; ref lets it change the save in place.
            ComputerSave pc = CareerDesc.GetPreBuild("clientGamer", true).GenerateComputer();
            pc.cpuID = null;
            Assert.True(RandomJobComputer.UpgradeToRun(ref pc, CareerDesc.GetProgramRequirements().Values.First()));
            Assert.Equal("CPU_2", pc.cpuID.GetPartId());
        }

        [Fact]
        public void PCIsPickedUpStoredPlacedAndSwitched()
        {
            using Game game = Delivered();
            WorkshopController ctrl = WorkshopController.Get();
            // SecondaryAction at the delivery pad lifts the case: the controller then carries it,
            // and the pad's slot is empty.
            game.Do("look Delivery 1 Slot", "wait 1", "press SecondaryAction", "wait 1");
            Assert.NotNull(ctrl.GetCarriedCase());
            Assert.Null(GameObject.Find("Delivery 1 Slot").GetComponent<BenchSlot>().GetCaseInSlot());

            // Stored on the storage shelf, then taken from it to the workbench.
            game.Do("look Storage Slot", "wait 1", "press Action", "wait 1");
            // The stored PC is identified by its MB_1 motherboard.
            Assert.Equal("MB_1", GameObject.Find("Storage Slot").GetComponent<BenchSlot>().GetComputerButDontDoAnythingElseWithIt().motherboardID.GetPartId());
            // SecondaryAction lifts the case again, and Action at the workbench slot sets it down
            // there; the storage slot is then empty.
            game.Do("press SecondaryAction", "wait 1", "look Workbench Slot", "wait 1", "press Action", "wait 1");
            Case pc = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetCaseInSlot();
            Assert.Equal("CASE_1", pc.m_computer.caseID.GetPartId());
            Assert.Null(GameObject.Find("Storage Slot").GetComponent<BenchSlot>().GetCaseInSlot());

            ReadHints(game);
            game.Do("press Action", "wait 1");
            ReadHints(game);
            PlugIn(game);
            game.Do("press Exit", "wait 1");
            ReadHints(game);
            // Power toggles the case: the first press starts it, the second stops it, and both are
            // checked through IsRunning.
            game.Do("look Workbench Slot", "wait 1", "press Power", "wait 1");
            Assert.True(pc.IsRunning());
            game.Do("press Power", "wait 1");
            Assert.False(pc.IsRunning());
        }

        [Fact]
        public void VirusScanIsInstalledFindsAndRemovesTheVirusesAndIsUninstalled()
        {
            // The first job done and collected brings the next story job, a scan, whose PC comes with viruses.
            using Game game = Delivered();
            Finished(game);
            Mail(game, "click My PC is filthy", "wait 1", "click OnClickPositive", "wait 1", "click OnOK");
            EndDay(game);
            // The scan job is found by its id to get its mail subject; after it is accepted,
            // another day ends before its PC is looked for.
            Mail(game, "click " + FindJob("FirstScan").GetSubject(), "wait 1", "click OnClickPositive");
            EndDay(game);
            Buy(game, "Same Day", "USB_1");
            // The slot is chosen by the job id in its status, not by name, so the test does not
            // depend on which pad the scan PC lands on.
            ToWorkbench(game, UnityEngine.Object.FindObjectsOfType<BenchSlot>().First(x => x.m_status.jobID == FindJob("FirstScan").GetId()).name);
            // The software object is kept and read again after each scan, so the same instance
            // must change.
            ComputerSoftware software = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer().m_software;
            Assert.True(software.m_needsScan);
            InOS(game, "Virus Scan");
            // Each desktop icon is clicked twice to open it.
            game.Do("click Virus Scan", "click Virus Scan", "wait 1", "click ScanButton", "wait 4s");
            Assert.Contains("Viruses found.", game.Do("show VirusScanApp"));
            // The first scan only reports the viruses: m_needsScan stays set until ScanButton is
            // clicked a second time.
            Assert.True(software.m_needsScan);
            game.Do("click ScanButton", "wait 1");
            Assert.False(software.m_needsScan);
            Assert.Contains("No viruses found.", game.Do("show VirusScanApp"));

            // Uninstalling goes through Add Programs in RemoveMode, and the 32 seconds of waiting
            // cover the removal before the program list is checked.
            game.Do("click Close", "click Add Programs", "click Add Programs", "wait 1", "click RemoveMode", "wait 2", "click Content/Virus Scan", "click Content/Virus Scan", "wait 32s");
            Assert.DoesNotContain("VIRUS_SCAN", GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer().m_software.m_programs);
        }

        [Fact]
        public void HWInfoShowsThePartsAndExpandsToTheirFigures()
        {
            using Game game = AtBench("USB_1");
            InOS(game, "HW Info");
            game.Do("click HW Info", "click HW Info", "wait 2");
            List<string> info = game.Do("show HWInfoApp");
            Assert.Contains(PartsDatabase.GetDesc("CPU_1").m_uiName, info);
            // Collapsed, the list shows part names but no figures; clicking CPU expands it to show
            // the clock from the BIOS config and the load temperature.
            Assert.DoesNotContain("Clock", info);
            game.Do("click CPU", "wait 1");
            info = game.Do("show HWInfoApp");
            Assert.Contains(GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer().GetBiosConfig().GetCPUSpeed() + " MHz", info);
            Assert.Contains("Load temperature", info);
        }

        [Fact]
        public void WallpaperAppSetsThePickedImage()
        {
            using Game game = AtBench("USB_1");
            // A folder named by a new Guid keeps runs apart; it is deleted once the wallpaper is
            // applied.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string image = Path.Combine(folder, "wall.png");
            // An 8×2 texture written as PNG; its width of 8 is what the desktop sprite is checked
            // against.
            File.WriteAllBytes(image, new Texture2D(8, 2).EncodeToPNG());
            OS os = InOS(game, "Wallpaper").m_os;
            game.Do("click Wallpaper", "click Wallpaper", "wait 2", "click ApplyWallpaper", "click /", "wait 2");
            // The file browser is walked from "/" one folder at a time: for "/tmp/abc" the clicks
            // are "/tmp", then "/abc".
            foreach (string dir in folder.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                game.Do("click /" + dir, "wait 2");
            }
            game.Do("click wall.png", "toggle PreserveAspect", "click ApplyWallpaper", "wait 1");
            // Deleting here does not affect the checks below: they read the loaded sprite's width
            // and the stored path string.
            Directory.Delete(folder, true);
            ComputerSoftware software = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer().m_software;
            Assert.Equal(8, os.m_desktop.sprite.texture.width);
            Assert.Equal(image, software.m_wallpaper);
            Assert.True(software.m_preserveWallpaperAspect);
            // After applying, the wallpaper picker program is no longer running.
            Assert.False(os.IsRunning("SELECTWALLPAPER"));
        }

        [Fact]
        public void MusicPlayerDrivesTheGameMusic()
        {
            using Game game = AtBench("USB_1");
            InOS(game, "Music Player");
            MusicManager music = MusicManager.Get();
            // NextTrack moves the playhead to 1, and PlayPause leaves the music stopped; the
            // shuffle and mute toggles are checked on the MusicManager.
            game.Do("click Music Player", "click Music Player", "wait 1", "click Soundtrack", "click NextTrack", "click MusicPlayerApp/Shuffle", "click MusicPlayerApp/Mute", "click PlayPause");
            Assert.Equal(1, music.GetPlayhead());
            Assert.True(music.IsShuffle() && music.m_mute && !music.IsPlaying());
            // The NowPlaying text must hold the name of soundtrack track 1, which is where
            // NextTrack left the playhead.
            Assert.Contains(music.GetTrackName(MusicManager.MusicSource.SoundTrack, 1), game.Do("show NowPlaying"));
            game.Do("click Radio", "wait 1");
            // Choosing Radio switches the music source to Internet.
            Assert.Equal(MusicManager.MusicSource.Internet, music.m_musicSource);
        }

        [Fact]
        public void DesktopShowsTheProgramsOpensClosesAndRestarts()
        {
            using Game game = AtBench();
            VirtualComputer vc = InOS(game);
            OS os = vc.m_os;
            // The screen's lines are joined into one string, so the Contains checks below match
            // substrings rather than whole lines.
            string desktop = string.Join("\n", game.Do("show Workbench/MonitorsSlot/Screen"));
            Assert.Contains("E-mail", desktop);
            Assert.Contains("Add Programs", desktop);
            game.Do("click Add Programs", "click Add Programs", "wait 1");
            // With no USB drive in the PC, Add Programs only shows a message asking for one.
            Assert.Contains("Insert a USB drive", string.Join("\n", game.Do("show Message")));

            game.Do("click Close", "click StartButton", "wait 1", "click StartMenu(Clone)/Shop", "wait 1");
            Assert.True(os.IsRunning("SHOP"));
            game.Do("click Close", "wait 1");
            Assert.False(os.IsRunning("SHOP"));
            // Restart leaves the OS at once, and the PC is back in it after four more seconds.
            game.Do("click StartButton", "click Restart", "wait 1");
            Assert.False(vc.InOS());
            game.Do("wait 4s");
            Assert.True(vc.InOS());
        }

        [Fact]
        public void PartsComeOutAndGoInPastTheirBlockersAndAPartThatDoesNotFitIsRefused()
        {
            using Game game = AtBench("CPU_3");
            Motherboard mb = GameObject.Find("Workbench Slot").GetComponentInChildren<Motherboard>();
            // With the cooler still on it, the CPU does not come out; the slot keeps its
            // component.
            LongPress(game, c_board + "CPUSlot/CPU_1(Clone)");
            Assert.NotNull(mb.cpuSlot.GetComponent());
            LongPress(game, c_board + "CPUCoolerSlot/COOLER_1(Clone)");
            LongPress(game, c_board + "CPUSlot/CPU_1(Clone)");
            // With the cooler removed first, the CPU comes out and goes to the inventory.
            Assert.Null(mb.cpuSlot.GetComponent());
            Assert.Contains(CareerStatus.Get().GetInventory(), x => x.GetPartId() == "CPU_1");

            Choose(game, "CPUs", "Core i3-8100");
            // The Core i3-8100 is refused: the game stays in the inventory, and Exit leaves it.
            Assert.Equal(PCBS.GameState.InventoryState, GameController.Get().GetCurrentGameState());
            game.Do("press Exit", "wait 1");
            Choose(game, "CPUs", "Ryzen 3 1200");
            // The long press on the CPU_1 placeholder fits the chosen Ryzen 3 1200, which the
            // check below shows to be CPU_1.
            LongPress(game, c_board + "CPUSlot/CPU_1(Clone)");
            Choose(game, "Cooling", "Basic Cooler");
            LongPress(game, c_board + "CPUCoolerSlot/COOLER_1(Clone)");
            Assert.Equal("CPU_1", mb.cpuSlot.GetComponent().GetPartDesc().m_id);
            Assert.Equal("COOLER_1", mb.cpuCoolerSlot.GetComponent().GetPartDesc().m_id);
            // Compared as an array, so order and count both matter: CPU_1 and COOLER_1 went back
            // in, and only the bought CPU_3 is left.
            Assert.Equal(new[] { "CPU_3" }, CareerStatus.GetState().m_inventory.Select(x => x.GetPartId()));
        }

        [Fact]
        public void CablesPlugInWhereRoutesLeadAndUnplug()
        {
            using Game game = AtBench("CABLE_SLEEVED_RED");
            Case pc = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetCaseInSlot();
            LongPress(game, c_board + "Connector 007/Plug(Clone)");
            // The long press on the plug unplugs the cable at connector 007. "x &&" uses Unity's
            // object bool, so destroyed cables in the list count as absent.
            Assert.DoesNotContain(pc.currentCables, x => x && x.m_end.id == "007");

            // The cable type chosen in the inventory is the one laid.
            Choose(game, "Cables", "Sleeved Cables Red");
            // The cable is laid from PSU connector 115 to the board's connector 007.
            Cable(game, c_pc + "/PSUSlot/PSU_1(Clone)/Connector 115", c_board + "Connector 007");
            // Single demands exactly one cable ending at 007, and its type must be the sleeved red
            // one chosen above.
            CableInstance cable = pc.currentCables.Single(x => x && x.m_end.id == "007");
            Assert.Equal("CABLE_SLEEVED_RED", cable.m_desc.m_id);
            Assert.True(cable.m_start.IsConnected());
        }

        [Fact]
        public void WaterLoopIsPipedFilledAndDrained()
        {
            using Game game = Delivered();
            game.Do("press Inventory", "wait 1");
            // Before the debug gain, the inventory has no water cooling button.
            Assert.Null(Player.CommandRunner.Find("OnWaterCooling"));
            // The second "gui Career debug" closes the panel opened by the first.
            game.Do("press Exit", "wait 1", "gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            Buy(game, "Same Day", "CPUBLOCK_1", "RAD_1", "RES_1", "WC_PIPE_FLEXIBLE_CLEAR", "WC_COOLANT_RED");
            ToWorkbench(game);
            Case pc = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetCaseInSlot();
            // The air cooler comes out first to free the slot for the CPU block.
            LongPress(game, c_board + "CPUCoolerSlot/COOLER_1(Clone)");
            Choose(game, "CPU blocks", "CPU Block", "OnWaterCooling");
            LongPress(game, c_board + "CPUCoolerSlot/CPUBLOCK_1(Clone)");
            Choose(game, "Radiators", "Radiator 240", "OnWaterCooling");
            LongPress(game, c_pc + "/RadiatorSlot0/RAD_1(Clone)");
            Choose(game, "Reservoirs", "Pump Reservoir 150", "OnWaterCooling");
            LongPress(game, c_pc + "/ReservoirSlot/RES_1(Clone)");

            game.Do("press CablingMode", "wait 1");
            // In cabling mode, the pump's power lead goes to the board's left fan header.
            Cable(game, "RES_1(Clone)/Connector PUMP0", c_board + "Connector MB_FAN_LEFT");
            Choose(game, "Pipes", "Flexible Tube Clear", "OnWaterCooling");
            // Three pipes close one loop: reservoir port 0 to radiator port 0, radiator port 1 to
            // the block's port 0, and the block's port 1 back to reservoir port 1.
            foreach (string[] ends in new[] { new[] { "RES_1", "0", "RAD_1", "0" }, new[] { "RAD_1", "1", "CPUBLOCK_1", "0" }, new[] { "CPUBLOCK_1", "1", "RES_1", "1" } })
            {
                Cable(game, $"{ends[0]}(Clone)/WaterConnector{ends[1]}", $"{ends[2]}(Clone)/WaterConnector{ends[3]}");
                game.Do("wait 1");
            }
            Assert.Equal(3, pc.GetComponentsInChildren<WaterPipe>().Length);
            ComponentPC res = pc.reservoirSlots[0].GetComponent();
            Choose(game, "Coolant", "Coolant Red", "OnWaterCooling");
            // With coolant chosen, Action on the reservoir fills the loop within three seconds.
            game.Do("look RES_1(Clone)", "press Action", "wait 3s");
            Assert.True(res.m_loop.IsFull());
            // In disassembly mode, Action on the same reservoir drains it again.
            game.Do("press DisassemblyMode", "wait 1", "press Action", "wait 1");
            Assert.False(res.m_loop.IsFull());
        }

        // The PC on the workbench plugged in and switched on at the bench (the office PC switched off, so the desktop on screen
        // is this one's), used through its monitor; the programs named are installed from a USB drive put in first.
        private static VirtualComputer InOS(Game _game, params string[] _programs)
        {
            // The USB drive goes in only when programs are to be installed.
            if (_programs.Length > 0)
            {
                Choose(_game, "Misc", "USB Drive 32GB");
                LongPress(_game, c_board + "USBSlot0/USB_1(Clone)");
            }
            PlugIn(_game);
            _game.Do("press Exit", "wait 1");
            ReadHints(_game);
            // The office PC is switched off first, then the bench PC is switched on, and Action at
            // the monitor takes over its screen.
            _game.Do("look OfficePC Slot", "wait 1", "press Power", "look Workbench Slot", "wait 1", "press Power", "wait 5s", "look Workbench/MonitorsSlot/Screen", "wait 1", "press Action", "wait 1");
            ReadHints(_game);
            foreach (string program in _programs)
            {
                Install(_game, program);
            }
            return GameObject.Find("Workbench").GetComponentInChildren<VirtualComputer>();
        }

        // A program installed from the USB drive in the PC; the install runs until the app asks to restart.
        private static void Install(Game _game, string _program)
        {
            // Each Content entry is clicked twice, in the same way as desktop icons.
            _game.Do("click Add Programs", "click Add Programs", "wait 2", "click Content/" + _program, "click Content/" + _program);
            // The test polls up to 90 one-second waits for RestartYes; if it never appears, the
            // click below finds nothing and later checks fail.
            for (int second = 0; second < 90 && Player.CommandRunner.Find("RestartYes") == null; second++)
            {
                _game.Do("wait 1s");
            }
            _game.Do("click RestartYes", "wait 4s");
        }

        [Fact]
        public void PCIsPoweredAtTheBenchBootsAndRunsTheBenchmarkAndTheStressTest()
        {
            using Game game = AtBench("USB_1");
            VirtualComputer vc = InOS(game, "Benchmark", "Stress Test");
            Assert.True(vc.InOS());
            ComputerSave save = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer();
            Assert.True(save.m_status.bootedToOS);

            game.Do("click Benchmark", "click Benchmark", "wait 1", "click RunBenchmark", "wait 6s");
            Assert.True(save.m_status.ranBenchMark);
            // The recorded benchmark must equal the save's own Get3dMarkScore and be positive.
            Assert.Equal(save.Get3dMarkScore(), save.m_status.lastBenchMark);
            Assert.True(save.m_status.lastBenchMark > 0);
            game.Do("click Stress Test", "click Stress Test", "wait 1", "click RunStressTest", "wait 6s");
            Assert.True(save.m_status.ranOCCT);
            // One line of the stress test app must end with "Stable under load".
            Assert.Contains(game.Do("show StressTestApp"), l => l.EndsWith("Stable under load"));

            game.Do("click StartButton", "click Shutdown", "wait 1");
            Assert.False(vc.InOS());
        }

        [Fact]
        public void GPUTunerOverclocksTheGraphicsCard()
        {
            using Game game = AtBench("USB_1");
            InOS(game, "GPU Tuner");
            BiosConfig bios = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer().GetBiosConfig();
            // The clock before tuning; Apply must raise it.
            int clock = bios.m_gpuClock;
            game.Do("click GPU Tuner", "click GPU Tuner", "wait 2", "click CORE CLOCK", "click Apply");
            Assert.True(bios.m_gpuClock > clock);
            game.Do("click Reset");
            // Reset is checked against GPU_1's rated core clock in the parts database.
            Assert.Equal(((PartDescGPU)PartsDatabase.GetDesc("GPU_1")).m_coreClockFreq, bios.m_gpuClock);
        }

        // The look command's name for the first object named _name in the PC on the workbench.
        private static string OnBench(string _name)
        {
            // First throws if no such object exists. The walk up stops at "Workbench Slot", so the
            // object must lie under it. For example, a USBSlot0 under "Workbench Slot/Case/Board"
            // gives "Workbench Slot/Case/Board/USBSlot0".
            Transform t = GameObject.Find("Workbench Slot").GetComponentsInChildren<Transform>().First(x => x.name == _name);
            string path = t.name;
            for (t = t.parent; t.name != "Workbench Slot"; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return "Workbench Slot/" + path;
        }

        // An offer to overclock the CPU ("Faster PC", from the random jobs of the career debug panel; one that also asks for
        // the graphics card is turned down) is accepted. Its PC gets 140 mm fans in its empty fan slots and is vacuumed; at
        // its monitor the CPU is raised to the target in the BIOS, with the voltage it needs to boot, and passes the stress
        // test; the PC goes back to its pad and the job is collected and paid.
        [Fact]
        public void CPUOverclockJobIsDoneInTheBiosCheckedWithTheStressTestAndPaid()
        {
            using Game game = Start();
            PowerOfficePC(game);
            // The debug panel is opened, a gain is applied, and "gui +" is pressed ten times in
            // one call.
            game.Do(new[] { "gui Career debug", "gui Gain 1000K" }.Concat(Enumerable.Repeat("gui +", 10)).ToArray());
            Job job = null;
            // Up to 30 batches are generated. A RandomOverclock job that also asks for a GPU
            // overclock is declined and the search goes on; if none fits, job stays null and the
            // test fails below.
            for (int i = 0; job == null && i < 30; i++)
            {
                game.Do("gui Generate All Random Jobs");
                job = FindJob("RandomOverclock");
                if (job != null && job.HasObjective(Objective.Type.OVERCLOCK_GPU))
                {
                    Mail(game, "click Faster PC", "wait 1", "click OnClickNegative");
                    job = null;
                }
            }
            game.Do("gui Career debug");
            Mail(game, "click Faster PC", "wait 1", "click OnClickPositive");
            EndDay(game);
            ReadHints(game);
            Case pc = GameObject.Find("Delivery 1 Slot").GetComponent<BenchSlot>().GetCaseInSlot();
            // The indices of the case fan slots that are empty: if slots 1 and 3 are empty, this
            // gives [1, 3], and the purchase is FAN_2, FAN_2, USB_1.
            int[] emptyFanSlots = Enumerable.Range(0, pc.caseFanSlots.Length).Where(i => pc.caseFanSlots[i].GetComponent() == null).ToArray();
            Buy(game, "Same Day", emptyFanSlots.Select(x => "FAN_2").Append("USB_1").ToArray());
            // The case keeps its name on the bench, so its path can be built before the move.
            string c = "Workbench Slot/" + pc.name;
            ToWorkbench(game, "Delivery 1 Slot", c);
            Choose(game, "Misc", "USB Drive 32GB");
            LongPress(game, OnBench("USBSlot0") + "/USB_1(Clone)");
            foreach (int i in emptyFanSlots)
            {
                Choose(game, "Case cooling", "Case Fan 140");
                LongPress(game, c + "/CaseFanSlot" + i + "/FAN_2(Clone)");
            }
            Choose(game, "Misc", "Vacuum");
            // The vacuum is held on the case for 21 seconds.
            game.Do("look " + c, "hold Action", "wait 21s", "release Action");
            PlugIn(game, OnBench("Connector MAINS"), OnBench("Connector HDMI0"));
            // Free board fan headers, excluding the CPU's; a header with no child has no plug.
            // They are paired by index with the empty fan slots, so there must be at least as many
            // headers as fans.
            string[] headers = pc.GetComponentsInChildren<PowerConnector>().Where(x => x.name.StartsWith("Connector MB_FAN_") && x.name != "Connector MB_FAN_CPU" && x.transform.childCount == 0).Select(x => OnBench(x.name)).ToArray();
            for (int i = 0; i < emptyFanSlots.Length; i++)
            {
                Cable(game, c + "/CaseFanSlot" + emptyFanSlots[i] + "/FAN_2(Clone)/Connector FANCASE", headers[i]);
            }
            game.Do("press Exit", "wait 1");
            ReadHints(game);
            game.Do("look OfficePC Slot", "wait 1", "press Power", "look Workbench/MonitorsSlot/Screen", "wait 1", "press Action", "wait 1");
            ReadHints(game);

            // The target is the first word of the objective's tag text: "3900 MHz" gives 3900.
            int target = int.Parse(job.GetObjectives().Single(x => x.GetType() == Objective.Type.OVERCLOCK_CPU).GetTagContents(job).Split(' ')[0]);
            // The PC is powered on, and Delete during its boot opens the BIOS.
            game.Do("press Power", "wait 1", "key Delete", "wait 1");
            BiosConfig bios = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer().GetBiosConfig();
            // The multiplier is raised one step at a time, at most 100 times, until the speed
            // reaches the target.
            for (int i = 0; i < 100 && bios.GetCPUSpeed() < target; i++)
            {
                game.Do("click CPU MULTIPLIER/Up");
            }
            VirtualComputer vc = GameObject.Find("Workbench").GetComponentInChildren<VirtualComputer>();
            game.Do("click SaveAndExit", "wait 1");
            // Each boot that stops short of the voltage, one step more at the next.
            for (int i = 0; i < 8 && game.Do("show BootText").Contains("CPU voltage too low"); i++)
            {
                game.Do("press Power", "wait 1", "press Power", "wait 1", "key Delete", "wait 1", "click CPU VOLTAGE/Up", "click SaveAndExit", "wait 1");
            }
            Assert.True(vc.InOS());
            Assert.True(bios.GetCPUSpeed() >= target);
            // Stress Test is installed only when the job's PC does not already show it on its
            // desktop.
            if (!game.Do("wait 1", "show Workbench/MonitorsSlot/Screen").Contains("Stress Test"))
            {
                Install(game, "Stress Test");
            }
            game.Do("wait 1", "click Stress Test", "click Stress Test", "wait 1", "click RunStressTest", "wait 6s");
            Assert.Contains(game.Do("show StressTestApp"), l => l.EndsWith("Stable under load"));

            game.Do("press Exit", "wait 1");
            ReadHints(game);
            // The PC is lifted from the workbench and set down on Delivery 1 Slot.
            game.Do("look Workbench Slot", "wait 1", "press SecondaryAction", "wait 1", "look Delivery 1 Slot", "wait 1", "press Action", "wait 1", "look");
            ReadHints(game);
            // Only after the office PC is switched on is the job checked as FINISHED.
            game.Do("look OfficePC Slot", "wait 1", "press Power", "wait 5s", "look");
            Assert.Equal(Job.Status.FINISHED, job.GetStatus());
            // The cash before collection; accepting the payout mail must raise it and mark the job
            // COLLECTED.
            int cash = CareerStatus.Get().GetCash();
            Mail(game, "click Faster PC", "wait 1", "click OnClickPositive", "wait 1", "click OnOK");
            Assert.Equal(Job.Status.COLLECTED, job.GetStatus());
            Assert.True(CareerStatus.Get().GetCash() > cash);
        }

        // The office PC (a board that cannot overclock) switched off and on at its monitor, and the setup key pressed as it
        // boots; its firmware settings are returned.
        private static BiosConfig OfficePCBios(Game _game)
        {
            PowerOfficePC(_game);
            _game.Do("look Screen", "wait 1", "press Action", "wait 1");
            ReadHints(_game);
            // The first Power press switches the office PC off and the second on again, and Delete
            // is sent while it boots.
            _game.Do("press Power", "wait 1", "press Power", "wait 1", "key Delete", "wait 1");
            return GameObject.Find("OfficePC Slot").GetComponent<BenchSlot>().GetComputer().GetBiosConfig();
        }

        // The typed save name leaves its field selected; the player's next click, in the world at the monitor, gives the keys back to the game.
        [Fact]
        public void AfterASaveWithATypedNameTheMonitorTakesPowerAndDelete()
        {
            using Game game = Start();
            PowerOfficePC(game);
            game.Do("press Exit", "click saveGameButton", "click NewSave(Clone)", "type enterSaveName First", "wait 1", "press Exit", "wait 1", "press Exit", "wait 1");
            OfficePCBios(game);
            // The BIOS screen exists only if Delete reached the game rather than the save name
            // field.
            Assert.NotNull(GameObject.Find("BiosScreen"));
        }

        [Fact]
        public void BiosRefusesToRaiseTheClockOfABoardThatCannotOverclock()
        {
            using Game game = Start();
            BiosConfig bios = OfficePCBios(game);
            // Both raises are refused, so the speed stays at 3100 MHz, and the screen says why.
            game.Do("click CPU MULTIPLIER/Up", "click BASE CLOCK/Up", "wait 1");
            Assert.Equal(3100, bios.GetCPUSpeed());
            List<string> shown = game.Do("show BiosScreen");
            Assert.Contains("CPU speed: 3100 MHz", shown);
            Assert.Contains("This setting cannot be changed on this PC.", shown);
        }

        [Fact]
        public void XMPSetsTheRAMToItsRatedSpeedAndTheBootKeepsIt()
        {
            using Game game = Start();
            BiosConfig bios = OfficePCBios(game);
            // Lowering the RAM clock gives 2133. XMP then lifts it to RAM_1's rated speed, shown
            // as 2400 MHz.
            game.Do("click RAM CLOCK/Down");
            Assert.Equal(2133, bios.GetRAMSpeed());
            game.Do("click XMP/Up", "click RAM CLOCK/Up", "wait 1");
            Assert.Equal(((PartDescRAM)PartsDatabase.GetDesc("RAM_1")).m_speedMhz, bios.GetRAMSpeed());
            Assert.Contains("RAM speed: 2400 MHz", game.Do("show BiosScreen"));
            // Save and exit boots into the OS, and the XMP setting is still on in the saved
            // config.
            game.Do("click SaveAndExit", "wait 1");
            Assert.True(GameObject.Find("OfficePC").GetComponentInChildren<VirtualComputer>().InOS());
            Assert.True(GameObject.Find("OfficePC Slot").GetComponent<BenchSlot>().GetComputer().GetBiosConfig().m_xmp);
        }

        [Fact]
        public void PCBootsFromTheDriveChosenInTheBios()
        {
            // The graphics card comes out to reach the M.2 slot, and goes back with its power lead.
            using Game game = AtBench("M2_1");
            // The graphics card comes out to reach the M.2 slot.
            LongPress(game, c_board + "PCISlot1/GPU_1(Clone)");
            Choose(game, "Storage", "970 EVO 500GB");
            LongPress(game, c_board + "M2Slot/M2_1(Clone)");
            Choose(game, "Graphics cards", "Radeon RX 560");
            LongPress(game, c_board + "PCISlot1/GPU_1(Clone)");
            game.Do("press CablingMode", "wait 1");
            // The graphics card's power lead is reconnected from PSU connector 123 to its
            // connector 011a, or it would be left unpowered.
            Cable(game, c_pc + "/PSUSlot/PSU_1(Clone)/Connector 123", c_board + "PCISlot1/GPU_1(Clone)/Connector 011a");
            VirtualComputer vc = InOS(game);
            ComputerSave save = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetComputer();
            // Until changed, the first storage drive is the boot drive.
            PartInstance hdd = save.storageSlots[0];
            Assert.Equal(hdd, save.GetBiosConfig().GetBootDrive());
            // After Restart, Delete during the boot opens the BIOS, and BOOT DRIVE Up selects the
            // M.2 drive.
            game.Do("click StartButton", "click Restart", "wait 1", "key Delete", "wait 1", "click BOOT DRIVE/Up");
            Assert.Contains("970 EVO 500GB", game.Do("show BiosScreen"));
            game.Do("click SaveAndExit", "wait 1");
            Assert.True(vc.InOS());
            PartInstance m2 = save.m2Slots[0];
            Assert.Equal(m2, save.GetBiosConfig().GetBootDrive());
            // A clean OS on the new drive: none of the office programs that the hard drive holds.
            Assert.NotNull(m2.m_software);
            Assert.DoesNotContain("E-mail", game.Do("show Workbench/MonitorsSlot/Screen"));
            Assert.Contains("EMAIL", hdd.m_software.m_programs);
        }

        [Fact]
        public void PeripheralIsSwappedAtAWorkstationOnceTheLevelAllowsIt()
        {
            using Game game = Start();
            PowerOfficePC(game);
            Buy(game, "Same Day", "KEYBOARD_1");
            ReadHints(game);
            // The bought keyboard goes to the peripheral inventory, which must hold exactly one
            // item.
            PartInstance keyboard = CareerStatus.Get().GetPeripheralInventory().Single();
            // Before the debug gain, looking at the keyboard slot offers no swap.
            Assert.DoesNotContain("Swap peripheral", game.Do("look Workbench/KeyboardsSlot", "wait 1", "show m_interactionList"));
            game.Do("look", "gui Career debug", "gui Gain 1000K", "wait 1", "gui Career debug");
            ReadHints(game);
            Assert.Contains("Swap peripheral", game.Do("look Workbench/KeyboardsSlot", "wait 1", "show m_interactionList"));
            game.Do("press Action", "wait 1");
            ReadHints(game);
            // installBtn on the Mechanical Keyboard entry puts it into the workstation's keyboard
            // slot.
            game.Do("wait 2", "click Mechanical Keyboard/installBtn", "wait 1");
            PeripheralSlot slot = GameObject.Find("Workbench").GetComponent<WorkStation>().GetPeripheralSlot(PartDesc.Type.Keyboards);
            Assert.Equal(keyboard, slot.GetPeripheral().GetPartInstance());
            // The inventory still holds exactly one item, but a different one: the keyboard it
            // replaced.
            Assert.NotEqual(keyboard, CareerStatus.Get().GetPeripheralInventory().Single());
        }

        [Fact]
        public void CPUGetsPasteAndTheDustIsVacuumed()
        {
            using Game game = AtBench();
            Case pc = GameObject.Find("Workbench Slot").GetComponent<BenchSlot>().GetCaseInSlot();
            // The cooler and CPU come out, and the CPU goes back in, so it starts without paste.
            LongPress(game, c_board + "CPUCoolerSlot/COOLER_1(Clone)");
            LongPress(game, c_board + "CPUSlot/CPU_1(Clone)");
            Choose(game, "CPUs", "Ryzen 3 1200");
            LongPress(game, c_board + "CPUSlot/CPU_1(Clone)");
            CPU cpu = pc.GetComponentInChildren<CPU>();
            Assert.False(cpu.IsThermalPasteApplied() || cpu.m_paste.activeSelf);
            Choose(game, "Misc", "Thermal Paste");
            game.Do("look " + c_board + "CPUSlot/CPU_1(Clone)", "press Action", "wait 1");
            // Action with Thermal Paste chosen sets both the flag and the visible paste object.
            Assert.True(cpu.IsThermalPasteApplied() && cpu.m_paste.activeSelf);

            // At least one part starts dusty; after 21 seconds of vacuuming, every part's filth
            // must be exactly 0.
            Assert.Contains(pc.m_computer.GetAllParts(), x => x.GetFilth() > 0f);
            Choose(game, "Misc", "Vacuum");
            game.Do("look " + c_pc, "hold Action", "wait 21s", "release Action");
            Assert.All(pc.m_computer.GetAllParts(), x => Assert.Equal(0f, x.GetFilth()));
        }

    }
}
