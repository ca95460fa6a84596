/*
 * Overclocks a build by greedy search: Tune resets the BIOS settings and turns XMP off, then
 * repeats Step until no single change helps. Step tries each clock setting one notch up through
 * Get3DMark, which applies it, raises voltages with FixVoltage, scores the build and then undoes
 * all of it. Only the candidate with the strictly best score is then applied for real.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class AutoTuner
{
	public static void Tune(ComputerSave save, bool includeCPU, bool includeGPU)
	{
		if (!save.HasAllParts(null))
			return;

		save.m_biosConfig = null;
		save.GetBiosConfig();

		if (save.m_biosConfig.m_xmp)
			save.m_biosConfig.ChangeXMP(-1);

		while (Step(save, includeCPU, includeGPU)) {}
	}

	private static bool Step(ComputerSave save, bool includeCPU, bool includeGPU)
	{
		int best = save.Get3dMarkScore();
		Action<BiosConfig, int> bestFn = null;

		foreach (var fn in Functions(includeCPU, includeGPU))
		{
			int score = Get3DMark(save, fn);
			// The comparison is strict, so a tie keeps the earlier candidate, and a rejected
			// candidate's -1 wins only if the current score is lower still; Tune's loop ends when
			// no candidate beats the current score.
			if (score > best)
			{
				best = score;
				bestFn = fn;
			}
		}

		if (bestFn != null)
		{
			bestFn(save.m_biosConfig, 1);
			FixVoltage(save);
			return true;
		}

		return false;
	}

	private static IEnumerable<Action<BiosConfig, int>> Functions(bool includeCPU, bool includeGPU)
	{
		if (includeCPU)
		{
			yield return (x, i) => x.ChangeCPUMultiplier(i);
			yield return (x, i) => x.ChangeRAMClock(i);
			yield return (x, i) => x.ChangeBaseClock(i);
		}

		if (includeGPU)
		{
			yield return (x, i) => x.ChangeGPUClock(i);
			yield return (x, i) => x.ChangeGPUMemClock(i);
		}
	}

	private static int Get3DMark(ComputerSave save, Action<BiosConfig, int> changeFn)
	{
		// Voltages are saved because FixVoltage only ever raises them, and undoing the clock with
		// -1 does not lower them, so they are restored by hand below.
		float cpuVoltage = save.m_biosConfig.m_cpuVoltage;
		float ramVoltage = save.m_biosConfig.m_RAMVoltage;
		int gpuVoltage = save.m_biosConfig.m_gpuVoltagePercent;

		changeFn(save.m_biosConfig, 1);
		FixVoltage(save);

		int score = (TestVoltage(save) && save.IsWithinLimits(null)) ? save.Get3dMarkScore() : -1;

		PartDescGPU desc = (PartDescGPU)save.GetGPU().GetPart();
		// Clocks above the GPU part's tuner ceilings are rejected even when the score went up.
		if (save.m_biosConfig.m_gpuClock > desc.CoreClockMaxTunerFreq || save.m_biosConfig.m_gpuMemClock > desc.MemClockMaxTunerFreq)
			score = -1;

		changeFn(save.m_biosConfig, -1);
		save.m_biosConfig.m_cpuVoltage = cpuVoltage;
		save.m_biosConfig.m_RAMVoltage = ramVoltage;
		save.m_biosConfig.m_gpuVoltagePercent = gpuVoltage;

		return score;
	}

	private static void FixVoltage(ComputerSave save)
	{
		while (save.m_biosConfig.m_cpuVoltage < save.GetCPUVoltageRequirement() && save.m_biosConfig.m_cpuVoltage < OverclockConstants.s_cpuvmax)
			save.m_biosConfig.ChangeCPUVoltage(1);

		while (save.m_biosConfig.m_RAMVoltage < save.GetRAMVoltageRequirement(0) && save.m_biosConfig.m_RAMVoltage < OverclockConstants.s_memoryvmax)
			save.m_biosConfig.ChangeRAMVoltage(1);

		foreach (PartInstance gpu in save.pciSlots)
		{
			if (gpu != null)
				save.m_biosConfig.m_gpuVoltagePercent = Mathf.Max(save.m_biosConfig.m_gpuVoltagePercent, Mathf.CeilToInt(save.GetGPUVoltageBoostRequired(gpu)));
		}
	}

	private static bool TestVoltage(ComputerSave save)
	{
		if (save.m_biosConfig.m_cpuVoltage > save.cpuID.GetMaxVoltage())
			return false;

		foreach (PartInstance ram in save.ramSlots)
		{
			if (ram != null && save.m_biosConfig.m_RAMVoltage > ram.GetMaxVoltage())
				return false;
		}

		if (save.m_biosConfig.m_gpuVoltagePercent > 200)
			return false;

		return true;
	}
}
