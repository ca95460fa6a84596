/*
 * Checks an assembled ComputerSave and reports the first problem it finds as a PenaltyType. The
 * checks run in a fixed order and the first failing one wins, so a PC with no case and no RAM
 * reports NO_CASE. CheckAllowedToSellPC uses the same checks but lets a PC through when the only
 * problem is a missing OS or an unstable overclock.
 */
using UnityEngine;
using System.Linq;

namespace ElraTor
{
    public class ITSupportSelling : MonoBehaviour
    {
        /// <summary>
        /// NONE means every check passed; each other value names the first failed check.
        /// </summary>
        public enum PenaltyType
        {
            NONE = 0,
            NO_CASE,
            NO_MOTHERBOARD,
            NO_CPU,
            NO_GPU,
            NO_PSU,
            NO_STORAGE,
            NO_RAM,
            NO_COOLING,
            MISSING_CABLE,
            BROKEN_PARTS,
            MISSING_PIPE,
            INCOMPLETE_LOOP,
            EMPTY_LOOP,
            INCOMPLETE_CASE,
            NO_OS,
            CPU_OVERCLOCKED_TOO_FAR,
            GPU_OVERCLOCKED_TOO_FAR
        }

        /// <summary>
        /// NO_OS and the two overclock penalties are the last checks in CheckPCPenalty, so mapping
        /// them to NONE still requires every earlier check to pass. Any other penalty is returned
        /// unchanged.
        /// </summary>
        public static PenaltyType CheckAllowedToSellPC( ComputerSave cs )
        {
            PenaltyType result = CheckPCPenalty( cs );
            
            switch( result )
            {
                case PenaltyType.NO_OS:
                   result = PenaltyType.NONE;
                   break; 
                   
                case PenaltyType.CPU_OVERCLOCKED_TOO_FAR:
                case PenaltyType.GPU_OVERCLOCKED_TOO_FAR:
                   result = PenaltyType.NONE;
                   break; 
            }

            return result;
        }
        public static PenaltyType CheckPCPenalty(ComputerSave cs)
        {
            // Check Mainboard assembly first
            if (cs.caseID == null)
            {
                return PenaltyType.NO_CASE;
            }

            if (cs.motherboardID == null)
            {
                return PenaltyType.NO_MOTHERBOARD;
            }

            if (cs.cpuID == null)
            {
                return PenaltyType.NO_CPU;
            }

            //Count() instead of Any() because some slots are subslots & we need to ensure we aren't counting on those
            if( cs.allStorageSlots.Count(x => x != null && x.GetPart().m_subPart == null ) == 0 )
            {
                return PenaltyType.NO_STORAGE;
            }

            // Any occupied RAM slot is enough; the number of sticks is not checked.
            if (cs.ramSlots.Count(x => x != null) == 0)
            {
                return PenaltyType.NO_RAM;
            }

            // The GPU check passes with any non-null PCI slot, whatever card fills it.
            if ( cs.pciSlots.Count( x => x != null ) == 0 )
            {
                return PenaltyType.NO_GPU;
            }

            // Check Mobo bottom cut-out section
            if (cs.psuID == null)
            {
                return PenaltyType.NO_PSU;
            }

            // Check CPU Cooling. Assuming Game only allows CPU cooling through Air Cooling OR Watercooling Fittings for now
            if (cs.cpuCoolerID == null)
            {
                // Cooling passes with either an air cooler or at least one filled radiator slot;
                // the NO_COOLING penalty needs both to be missing.
                if ( !cs.radiatorSlots.Any( x => x != null ) )
                {
                    return PenaltyType.NO_COOLING;
                }
            }

            // Perform a check on cablings if they are all connected
            if (cs.GetAllParts().Any(x => !x.IsConnected()))
            {
                return PenaltyType.MISSING_CABLE;
            }

            // If there are any broken parts
            if ( cs.GetAllParts().Any( x => x.IsBroken() ) )
            {
                return PenaltyType.BROKEN_PARTS;
            }

            // If there are any components not on the loop
            if ( cs.GetAllParts().Any( x => !x.IsOnLoop() ) )
            {
                // Each part must report IsOnLoop, after the cable and broken-part checks over the
                // same part list have passed.
                return PenaltyType.MISSING_PIPE;
            }

            // With no loops in m_loops, both this check and the coolant check pass.
            if ( cs.m_loops.Any( x => !x.m_complete ) )
            {
                return PenaltyType.INCOMPLETE_LOOP;
            }

            if ( cs.m_loops.Any( x => string.IsNullOrEmpty( x.m_coolant ) ) )
            {
                return PenaltyType.EMPTY_LOOP;
            }

            // Any misc case slot entry that evaluates as false counts as an incomplete case.
            if ( cs.miscCaseSlots.Any( x => !x ) )
            {
                return PenaltyType.INCOMPLETE_CASE;
            }

            if( cs.m_software == null )
            {
                return PenaltyType.NO_OS;
            }

            EmergencyShutdownReason why;
            // Only the shutdown reason is used; the returned time is ignored. CPU load is checked
            // before GPU load, so a PC failing both reports the CPU penalty.
            cs.GetTimeToFailureUnderCPULoad(out why);
            if (why != EmergencyShutdownReason.NO_SHUTDOWN)
            {
                return PenaltyType.CPU_OVERCLOCKED_TOO_FAR;
            }
            cs.GetTimeToFailureUnderGPULoad(out why);
            if ( why != EmergencyShutdownReason.NO_SHUTDOWN )
            {
                return PenaltyType.GPU_OVERCLOCKED_TOO_FAR;
            }

            return PenaltyType.NONE;
        }
    }
}
