/*
 * Once the tool's progress bar completes, this flags the current job as network-analysed in the
 * story progression's job data. Without a current job, only the base completion runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public class ITSupportAppToolNetworkAnalyse : ITSupportAppToolBase
  {
    protected override void OnFinishProgressBar()
    {
      base.OnFinishProgressBar();

      ITSupportJob job = GetCurrentJob();
      if(job != null)
        {
	  SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().SetJobNetworkAnalyed(job.GetId());
        }
    }
  }
}
