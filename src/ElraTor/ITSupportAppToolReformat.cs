/*
 * When the reformat tool's progress bar completes, this marks the current job as reformatted and
 * wipes the software on the BIOS boot drive. It then restores the GPU's stock core and memory
 * clocks at 100 percent voltage and restarts the virtual computer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public class ITSupportAppToolReformat : ITSupportAppToolBase
  {
    protected override void OnFinishProgressBar()
    {
      base.OnFinishProgressBar();

      ITSupportJob job = GetCurrentJob();
      if(job != null)
        {
	  SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().SetJobReformatted(job.GetId());
        }

      VirtualComputer computerBase = GetComponentInParent<VirtualComputer> ();
      ComputerSave computer = computerBase.GetComputer ();
      BiosConfig bios = computer.GetBiosConfig();
      bios.GetBootDrive().m_software = null;

      PartInstance gpu = computer.GetGPU();
      // The GPU reset is skipped when no GPU is fitted or its part is not a GPU description; the
      // wipe and restart still happen.
      if(gpu != null)
	{
	  PartDescGPU gpuT = gpu.GetPart() as PartDescGPU;
	  if (gpuT != null)
	    {
	      bios.m_gpuClock = gpuT.m_coreClockFreq;
	      bios.m_gpuMemClock = gpuT.m_memClockFreq;
	      bios.m_gpuVoltagePercent = 100;
	    }
	}

      computerBase.Restart ();
    }
  }
}
