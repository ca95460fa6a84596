/*
 * Holds a computer's BIOS settings (base clock, CPU multiplier and voltage, RAM clock, voltage and
 * XMP, GPU clocks and voltage, boot drive) and edits them in steps. Update binds the config to a
 * ComputerSave. It compares each part's id and silicon lottery with those recorded on the previous
 * call and resets only the settings whose parts changed. The Change methods take a step direction
 * and return false where the change is refused. They read m_computer, so Update must run before
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PCBS;

[System.Serializable]
public class BiosConfig
{
	public int 		m_baseClock 		= OverclockConstants.s_defaultBaseClock;
	public float 	m_cpuMultiplier 	= 0.0f;
	public float 	m_cpuVoltage 		= 0.0f;

	/// <summary>
	/// A speed taken from the motherboard's m_memorySpeeds list; GetRAMSpeed scales it by the base
	/// clock.
	/// </summary>
	private int 	m_RAMClock = 0;
	public float 	m_RAMVoltage = 1.35f;
	public bool 	m_xmp = false;

	public int 		m_gpuClock = 0;
	public int      m_gpuMemClock = 0;
	public int      m_gpuVoltagePercent = 100;

	private PartInstance m_bootDrive = null;

	/// <summary>
	/// Part id and silicon lottery seen on the last Update, one pair per part; a mismatch marks
	/// that part as changed. Missing parts are stored as null and 0.
	/// </summary>
	private string  m_lastCPUId = null;
	private float   m_lastCPULottery = 0;
	private string  m_lastRAMId = null;
	private float   m_lastRAMLottery = 0;
	private string  m_lastMBId = null;
	private float   m_lastMBLottery = 0;
	private string  m_lastGPUId = null;
	private float   m_lastGPULottery = 0;

	/// <summary>
	/// Not serialized, so it is null on a freshly loaded config until Update sets it.
	/// </summary>
	[System.NonSerialized]
	ComputerSave m_computer;

	/// <summary>
	/// MemberwiseClone makes a shallow copy, so the clone shares the boot drive and computer
	/// references with this instance.
	/// </summary>
	public BiosConfig Clone() 
	{
		return (BiosConfig)MemberwiseClone();
	}

	public void Update(ComputerSave save)
	{
		m_computer = save;
		if (save.motherboardID == null)
		{
			// No motherboard, so nothing to do.
			return;
		}

		// A null RAM, CPU or GPU always counts as changed, so its defaults are re-applied on every
		// Update while that part is missing.
		bool mbChanged = save.motherboardID.GetPartId() != m_lastMBId || save.motherboardID.GetSiliconLottery() != m_lastMBLottery;
		PartInstance actualRAM = save.GetBaseRAMInstance();
		bool ramChanged = actualRAM == null || actualRAM.GetPartId() != m_lastRAMId || actualRAM.GetSiliconLottery() != m_lastRAMLottery;
		PartInstance actualCPU = save.GetPart (PartDesc.Type.CPU);
		bool cpuChanged = actualCPU == null || actualCPU.GetPartId() != m_lastCPUId || actualCPU.GetSiliconLottery() != m_lastCPULottery;
		PartInstance actualGPU = ComputerSave.FindPartWithLowestQuality(save.pciSlots);
		bool gpuChanged = actualGPU == null || actualGPU.GetPartId() != m_lastGPUId || actualGPU.GetSiliconLottery() != m_lastGPULottery;
		// A new motherboard resets the base clock and turns XMP off before SetRAMClock runs below,
		// so the RAM clock is recomputed from non-XMP limits.
		if(mbChanged)
		{
			m_baseClock = OverclockConstants.s_defaultBaseClock;
			m_xmp       = false;
		}
		if(mbChanged || cpuChanged)
		{
			m_cpuMultiplier = 0.0f;
			if (actualCPU != null) 
			{
				PartDescCPU cpu = actualCPU.GetPart() as PartDescCPU;
				// Chosen so the default base clock gives the stock frequency: with a default base
				// clock of 100 and a 3600 MHz CPU the multiplier is 36.
				m_cpuMultiplier = (float)cpu.m_freqMhz / (float)OverclockConstants.s_defaultBaseClock;
				m_cpuVoltage 	= cpu.m_voltage;
			}
		}
		if(mbChanged || ramChanged)
		{
			SetRAMClock();
		}
		if(mbChanged || gpuChanged)
		{
			if (actualGPU != null)
			{
				PartDescGPU gpu   = actualGPU.GetPart() as PartDescGPU;
				m_gpuClock    = gpu.m_coreClockFreq;
				m_gpuMemClock = gpu.m_memClockFreq;
			}
			else
			{
				m_gpuClock = m_gpuMemClock = 0;
			}
		}

		// The chosen boot drive survives part changes as long as it still sits in some storage
		// slot.
		if(m_bootDrive == null || !m_computer.ContainsPartInAnyStorageSlot(m_bootDrive))
		{
			SetDefaultBootDrive();
		}

		// The current parts are recorded only after all resets, so the next Update compares
		// against this state.
		m_lastCPUId = actualCPU == null ? null : actualCPU.GetPartId();
		m_lastRAMId = actualRAM == null ? null : actualRAM.GetPartId();
		m_lastMBId  = save.motherboardID.GetPartId();
		m_lastGPUId = actualGPU == null ? null : actualGPU.GetPartId();

		m_lastCPULottery = actualCPU == null ? 0 : actualCPU.GetSiliconLottery();
		m_lastRAMLottery = actualRAM == null ? 0 : actualRAM.GetSiliconLottery();

		m_lastMBLottery = save.motherboardID.GetSiliconLottery();
		m_lastGPULottery = actualGPU == null ? 0 : actualGPU.GetSiliconLottery();
	}

	private int GetRAMClock()
	{
		return m_RAMClock * m_baseClock / OverclockConstants.s_defaultBaseClock;
	}

	/// <summary>
	/// Needs m_computer with a motherboard set.
	/// </summary>
	private void SetRAMClock()
	{
		PartDescRAM ramDesc = m_computer.GetBaseRAM();
		int desiredClock = 0;
		// With XMP the target is the RAM's rated speed; otherwise it is the lowest of the
		// motherboard, CPU and RAM limits, and the voltage resets to the RAM's own or 1.35.
		if(m_xmp && ramDesc != null)
		{
			desiredClock = ramDesc.m_speedMhz;
		}
		else
		{
			desiredClock 	= (m_computer.motherboardID.GetPart() as PartDescMotherboard).m_defaultMemorySpeed;
			PartInstance cpu = m_computer.GetPart (PartDesc.Type.CPU);
			if (cpu != null) 
			{
				desiredClock 	= Mathf.Min(desiredClock, (cpu.GetPart() as PartDescCPU).m_defaultMemorySpeed);
			}
			if (ramDesc != null) 
			{
				desiredClock 	= Mathf.Min(desiredClock, ramDesc.m_speedMhz);
			}
			m_RAMVoltage 	= ramDesc == null ? 1.35f : ramDesc.m_voltage;
		}
		List<int> MemorySpeeds = (m_computer.motherboardID.GetPart() as PartDescMotherboard).m_memorySpeeds;
		// Takes the highest listed speed not above the target, relying on an ascending list: for
		// 2133, 2400, 2666 and a target of 2500 the result is 2400. If every speed exceeds the
		// target, the first entry stays.
		m_RAMClock = MemorySpeeds[0];
		foreach (int speed in MemorySpeeds) 
		{
			if(speed > desiredClock)
			{
				break;
			}
			m_RAMClock = speed;
		}
		if(m_xmp)
		{
			// Under XMP the voltage follows the chosen clock rather than the RAM description.
			m_RAMVoltage	= m_computer.GetRAMVoltageRequirement (m_RAMClock);
		}
	}

	public PartInstance GetBootDrive()
	{
		return m_bootDrive;
	}

	public void SetDefaultBootDrive()
	{
		m_bootDrive = m_computer.allStorageSlots.FirstOrDefault(x => x!=null);
	}

	public int GetCPUSpeed()
	{
		// Truncated toward zero: base clock 103 with multiplier 36.5 gives 3759.
		return (int)(m_baseClock * m_cpuMultiplier);
	}

	public int GetRAMSpeed()
	{
		// Multiplying before dividing keeps integer precision: RAM clock 2400 with base clock 105
		// and a default of 100 gives 2520.
		return m_RAMClock * m_baseClock / OverclockConstants.s_defaultBaseClock;
	}

	public bool ChangeXMP(int dir)
	{
		// XMP can be toggled only with RAM present and the base clock at its default; dir 0 just
		// reports whether toggling is allowed.
		if (m_computer.GetBaseRAM () == null || m_baseClock != OverclockConstants.s_defaultBaseClock) 
		{
			return false;
		}
		if(dir != 0)
		{
			m_xmp =! m_xmp;
			SetRAMClock();
		}
		return true;
	}
		
	public bool ChangeBaseClock(int dir)
	{
		if(!AllowOverclock())
		{
			return false;
		}
		m_baseClock += dir;
		// Leaving the default base clock turns XMP off and recomputes the RAM clock, matching the
		// rule in ChangeXMP.
		m_baseClock = Mathf.Clamp(m_baseClock, OverclockConstants.s_minBaseClock, OverclockConstants.s_maxBaseClock);

		// Reset xmp
		if(m_baseClock != OverclockConstants.s_defaultBaseClock && m_xmp)
		{
			m_xmp = false;
			SetRAMClock();
		}
		return true;
	}

	public bool ChangeCPUMultiplier(int dir)
	{
		if(!AllowOverclock())
		{
			return false;
		}
		// AllowOverclock has already checked that cpuID is set and has a non-zero multiplier step,
		// so cpuDesc is not null here.
		PartDescCPU cpuDesc = m_computer.cpuID == null ? null : m_computer.cpuID.GetPart() as PartDescCPU;
		m_cpuMultiplier += cpuDesc.m_multiplierStep * dir;
		// Each step moves by the CPU's m_multiplierStep; the upper bound is the stock multiplier
		// scaled by s_maxCPUMultiplierPercentage.
		m_cpuMultiplier = Mathf.Clamp (m_cpuMultiplier, OverclockConstants.s_minCPUMultiplier,  
			cpuDesc.m_freqMhz * OverclockConstants.s_maxCPUMultiplierPercentage / 100 / OverclockConstants.s_defaultBaseClock);
		return true;
	}

	public bool ChangeRAMClock(int dir)
	{
		if(!m_xmp)
		{
			List<int> MemorySpeeds = (m_computer.motherboardID.GetPart() as PartDescMotherboard).m_memorySpeeds;
			if(dir > 0)
			{
				// Moves to the next listed speed above, or for a negative dir below, the current
				// one; at either end of the list the clock stays and the call still returns true.
				for(int idx = 0; idx < MemorySpeeds.Count; idx ++)
				{
					if(m_RAMClock < MemorySpeeds[idx])
					{
						m_RAMClock = MemorySpeeds[idx];
						break;
					}
				}
			}
			else if(dir < 0)
			{
				for(int idx = MemorySpeeds.Count - 1; idx >= 0; idx --)
				{
					if(m_RAMClock > MemorySpeeds[idx])
					{
						m_RAMClock = MemorySpeeds[idx];
						break;
					}
				}
			}
			return true;
		}
		return false;
	}

	public bool ChangeCPUVoltage(int dir)
	{
		if(!AllowOverclock())
		{
			return false;
		}
		// Steps of 0.05 per unit of dir, clamped to the CPU voltage range.
		m_cpuVoltage += dir * 0.05f;
		m_cpuVoltage = Mathf.Clamp(m_cpuVoltage, OverclockConstants.s_cpuMinVoltage, OverclockConstants.s_cpuvmax);
		return true;
	}

	public bool ChangeRAMVoltage(int dir)
	{
		if(m_xmp)
		{
			return false;
		}
		m_RAMVoltage += dir * 0.05f;
		m_RAMVoltage = Mathf.Clamp(m_RAMVoltage, OverclockConstants.s_ramMinVoltage, OverclockConstants.s_memoryvmax);
		return true;
	}

	public bool ChangeGPUClock(int dir)
	{
		// GPU clocks move 100 per unit of dir with no bound here.
		m_gpuClock += dir * 100;
		return true;
	}

	public bool ChangeGPUMemClock(int dir)
	{
		m_gpuMemClock += dir * 100;
		return true;
	}

	public bool ChangeGPUVoltage(int dir)
	{
		PartDescGPU gpuDesc = m_computer.GetGPU () == null ? null : m_computer.GetGPU ().GetPart () as PartDescGPU;
		if (gpuDesc != null)
		{
			// The percentage stays between 100 and 100 plus the GPU's m_maxVoltageIncrease; false
			// when no GPU is found.
			m_gpuVoltagePercent = Mathf.Clamp (m_gpuVoltagePercent + dir, 100, 100 + gpuDesc.m_maxVoltageIncrease);
			return true;
		}
		return false;
	}

	public bool ChangeBootDrive(int dir)
	{
		PartInstance[] activeSlots = m_computer.allStorageSlots.Where(x => x != null && x.IsActive()).ToArray();
		if(activeSlots.Any())
		{
			int typesCount = activeSlots.Count();
			// Cycles with wrap-around: with 3 drives, index 2 and dir +1 gives (2+1+3)%3 = 0.
			// Adding the count keeps dir -1 from index 0 non-negative; a boot drive not in the
			// list has index -1, so dir +1 picks the first drive.
			m_bootDrive = activeSlots.ElementAt( ( System.Array.IndexOf(activeSlots, m_bootDrive) + dir + typesCount ) % typesCount );
			return true;
		}
		return false;
	}

	public bool AllowOverclock()
	{
		// Overclocking needs a motherboard that allows it and an active CPU with a non-zero
		// multiplier step.
		PartDescMotherboard mbDesc = m_computer.motherboardID == null ? null : m_computer.motherboardID.GetPart() as PartDescMotherboard;
		if (mbDesc == null || !mbDesc.m_canOverclock)
		{
			return false;
		}
		PartDescCPU cpuDesc = m_computer.cpuID == null ? null : m_computer.cpuID.GetPart() as PartDescCPU;
		if(cpuDesc == null || cpuDesc.m_multiplierStep == 0 || !m_computer.cpuID.IsActive())
		{
			return false;
		}
		return true;
	}
}
