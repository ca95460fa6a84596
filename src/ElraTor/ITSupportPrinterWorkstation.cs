/*
 * Holds the state of one printer puzzle and exposes it to the tray, power switch, bash and
 * controller scripts. Every read and write goes through Data, which fetches this bench's cached
 * progression record on each access. The latches m_wasOff and m_traysWereOpen live only on this
 * component. Setters change the record, update the printer display where relevant and then invoke
 * ITSupportPrinterSlot.m_timeToUpdate. The queries IsPowerCycled and IsPrinterTrayFixed also act
 * as latches, which record a state only when they are called while it holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cakeslice;
using I2.Loc;

namespace ElraTor
{
    public class ITSupportPrinterWorkstation : WorkStation
    {
        public enum PowerState : int
        {
            ON,
            OFF
        }

        public enum TrayState : int
        {
            OPEN,
            CLOSE
        }

        public enum PercussiveState : int
        {
            COMPLETE,
            INCOMPLETE
        }

        public enum FixedState : int
        {
            FIXED,
            BROKEN,
        }

        private ITSupportStoryDLC.ITSupportProgression.PrinterWorkstationData m_data;
        private ITSupportPowerSwitch m_powerSwitch;
        private ITSupportPrinterTray[] m_trays;
        private ITSupportDisplay m_printerDisplay;

        /// <summary>
        /// Nothing is stored here. Each access looks the record up again by the inherited
        /// m_benchID, so writes through Data land in the progression cache.
        /// </summary>
        ITSupportStoryDLC.ITSupportProgression.PrinterWorkstationData Data
        {
            get { return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetCachedPrinterWorkstationData(m_benchID); }
        }

        public BenchSlot GetBenchSlotOfAssociatedPC()
        {
            // A job id of -1 means no job is attached, so no bench search is made.
            if(Data.m_jobID == -1)
            {
                return null;
            }

            // Returns the first bench slot whose computer carries the same job id. The warning
            // path covers a PC that is carried or stored and so has no bench slot.
            foreach (BenchSlot bS in WorkshopController.Get().slsys.benchSlots)
            {
                ComputerSave cS = bS.GetComputerButDontDoAnythingElseWithIt();
                if (cS != null && cS.m_status.jobID == Data.m_jobID)
                {
                    return bS;
                }
            }
            Debug.LogWarningFormat("ITSupportPrinterWorkstation:GetBenchSlotOfAssociatedPC:Unable to find matching computer for this printer job: {0} This is fine if you are carrying the PC, or it is in Storage", Data.m_jobID );
            return null;
        }
        /// <summary>
        /// One latch per tray, so tray indices above 3 fall outside this array.
        /// </summary>
        private bool[] m_traysWereOpen = new bool[4];

        public void SetJobID(int _id)
        {
            Data.m_jobID = _id;
        }

        [SerializeField] private Camera m_camera = null;
        public ITSupportBash FistBash { get { return m_printerBash; } }
        public Camera PrinterCamera { get { return m_camera; } }
        public Animator FistBashAnimator { get { return m_fistBashAnimator; } }

        [SerializeField]
        private Animator m_fistBashAnimator = null;
        [SerializeField]
        private MeshRenderer m_mainRenderer = null;
        [SerializeField]
        private ITSupportBash m_printerBash = null;
        private CustomOutline[] m_outline;


        private bool m_wasOff = false;



        private bool m_highlighted;
        protected override void Awake()
        {
            base.Awake();
            m_printerDisplay = GetComponentInChildren<ITSupportDisplay>();
            m_powerSwitch = GetComponentInChildren<ITSupportPowerSwitch>();
            m_trays = GetComponentsInChildren<ITSupportPrinterTray>();
            SetUpOutlines();
        }

        protected override void Start()
        {
            base.Start();
            ResetPrinterStates();
        }

        /// <summary>
        /// Clears both latches, marks the bash incomplete, sets power on and closes every tray.
        /// m_fixedState is left as the record holds it.
        /// </summary>
        private void ResetPrinterStates()
        {
            m_wasOff = false;

            for (int i = 0; i < m_traysWereOpen.Length; i++)
            {
                m_traysWereOpen[i] = false;
            }

            Data.m_persussiveState = PercussiveState.INCOMPLETE;
            Data.m_printerPowerState = PowerState.ON;

            for (int i = 0; i < Data.m_trayStates.Length; i ++)
            {
                Data.m_trayStates[i] = TrayState.CLOSE;
            }
        }
        
        /// <summary>
        /// Unlike ResetPrinterStates, this sets the fixed state and leaves power, trays and latches
        /// alone.
        /// </summary>
        public void ResetPrinterFaults()
        {
            Data.m_persussiveState = PercussiveState.INCOMPLETE;
            Data.m_fixedState = FixedState.FIXED;
        }

        public bool IsPrinterOn()
        {
            return Data.m_printerPowerState == PowerState.ON;
        }

        public bool IsPrinterBashed()
        {
            return Data.m_persussiveState == PercussiveState.COMPLETE;
        }

        /// <summary>
        /// A call made while the tray is OPEN sets the latch, and a later call once it is CLOSE
        /// returns true. Example: a call with the tray open returns false and sets the latch; after
        /// closing, the next call returns true. An open and close with no call in between is never
        /// seen.
        /// </summary>
        public bool IsPrinterTrayFixed(int trayIndex)
        {
            if (Data.m_trayStates[trayIndex] == TrayState.OPEN)
            {
                m_traysWereOpen[trayIndex] = true;
            }

            return ((m_traysWereOpen[trayIndex] && (Data.m_trayStates[trayIndex] == TrayState.CLOSE)));
        }

        public bool IsPrinterFixed()
        {
            return Data.m_fixedState == FixedState.FIXED;
        }

        /// <summary>
        /// Same latch pattern for power: it returns true only if an earlier call saw OFF and the
        /// power is now ON. The flag stays set until ResetPrinterStates runs.
        /// </summary>
        public bool IsPowerCycled()
        {
            if (Data.m_printerPowerState == PowerState.OFF)
            {
                m_wasOff = true;
            }

            return (((m_wasOff) && (Data.m_printerPowerState == PowerState.ON)));
        }

        public void SetPrinterIsFixed()
        {
            Data.m_fixedState = FixedState.FIXED;
            ITSupportPrinterSlot.m_timeToUpdate();
            // The display is forced on 0.1 seconds later through WaitUntilResetDisplay.
            ResetDisplayDelay();
        }

        public void SetPrinterIsBroken()
        {
            Data.m_fixedState = FixedState.BROKEN;
            ITSupportPrinterSlot.m_timeToUpdate();
        }

        /// <summary>
        /// Only the first bash counts. Once the state is COMPLETE it is left as is and no further
        /// update is sent.
        /// </summary>
        public void UpdateBashPrinter()
        {
            if (Data.m_persussiveState == PercussiveState.INCOMPLETE)
            {
                Data.m_persussiveState = PercussiveState.COMPLETE;
                ITSupportPrinterSlot.m_timeToUpdate();
            }
        }

        public void SetTrayOpen(int trayIndex)
        {
            Data.m_trayStates[trayIndex] = TrayState.OPEN;
            ITSupportPrinterSlot.m_timeToUpdate();
        }

        public void SetTrayClosed(int trayIndex)
        {
            Data.m_trayStates[trayIndex] = TrayState.CLOSE;
            ITSupportPrinterSlot.m_timeToUpdate();
        }

        /// <summary>
        /// The state becomes ON even while the printer is broken. A broken printer shows the hazard
        /// screen instead and plays no power-on sound.
        /// </summary>
        public void SetPrinterOn(bool _playAudio)
        {
            Data.m_printerPowerState = PowerState.ON;

            if (IsPrinterFixed())
            {
                if (_playAudio)
                {
                    SoundPlayer.Get().PlaySoundAtSource(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_printerTurnOn, m_powerSwitch.m_powerSwitch);
                }

                m_printerDisplay.DisplayOn();
            }
            else
            {
                m_printerDisplay.DisplayHazard();
            }

            ITSupportPrinterSlot.m_timeToUpdate();
        }

        public void SetPrinterOff()
        {
            Data.m_printerPowerState = PowerState.OFF;
            m_printerDisplay.DisplayOff();
            ITSupportPrinterSlot.m_timeToUpdate();
        }

        private IEnumerator WaitUntilResetDisplay()
        {
            yield return new WaitForSeconds(0.1f);
            m_printerDisplay.ForceDisplayOn();
        }

        private void ResetDisplayDelay()
        {
            StartCoroutine(WaitUntilResetDisplay());
        }

        /// <summary>
        /// Only m_mainRenderer is outlined, so m_outline holds a single entry, created disabled in
        /// the REMOVABLE colour.
        /// </summary>
        private void SetUpOutlines()
        {
            MeshRenderer[] renderers = new MeshRenderer[1];
            renderers[0] = m_mainRenderer;

            if (renderers != null)
            {
                m_outline = new CustomOutline[renderers.Length];

                for (int i = 0; i < renderers.Length; i++)
                {
                    m_outline[i] = renderers[i].gameObject.AddComponent<CustomOutline>();
                    m_outline[i].enabled = false;
                    m_outline[i].color = CustomOutline.REMOVABLE;
                }
            }
            else
            {
                Debug.LogError("ITSupportPrinterWorkstation: Assigned printer object does not have a MeshRenderer");
            }
        }

        public bool IsHighlighted()
        {
            return m_highlighted;
        }

        public void SetHighlighted(bool highlighted)
        {
            m_highlighted = highlighted;

            for (int i = 0; i < m_outline.Length; i++)
            {
                m_outline[i].enabled = highlighted;
            }
        }

        /// <summary>
        /// Resets the fist animator to state 0 with the ImmediateOff trigger on both entry and
        /// exit. It hides the fist only on exit and passes the flag on to the power switch and
        /// every tray.
        /// </summary>
        public void SetCurrentlyWorkingOn(bool _workingOn)
        {
            m_powerSwitch.EnableHighlights(_workingOn);

            FistBashAnimator.SetInteger("State", 0);
            FistBashAnimator.SetTrigger("ImmediateOff");

            if (!_workingOn)
            {
                m_printerBash.TurnOffFist();
            }

            foreach(var i in m_trays)
            {
                i.EnableHighlights(_workingOn);
            }
        }

        /// <summary>
        /// Thrown by the printer controller and the working state to wrap any exception raised
        /// during their per-frame work, with the source class name prefixed to the message.
        /// </summary>
        public class PrinterCriticalException : System.Exception
        {
            public PrinterCriticalException() { }

            public PrinterCriticalException(string message) : base(message) { }

            public PrinterCriticalException(string message, System.Exception inner) : base(message, inner) { }
        }
    }
}
