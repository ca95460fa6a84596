namespace ElraTor
{
    /// <summary>
    /// Based of the implementation of printing for the disc defrag process.
    /// </summary>
    public class ITSupportAppToolDiscDefrag : ITSupportAppToolBase
    {
        /// <summary>
        /// Called from base when the animation for the progress has completed.
        /// </summary>
        protected override void OnFinishProgressBar()
        {
            // The base sets the button and FINISHED before the job is marked.
            base.OnFinishProgressBar();

            ITSupportJob job = GetCurrentJob();

            // Skips marking when the slot has no job or it is not an IT support job.
            if (job != null)
            {
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().SetJobDiscDefraged(job.GetId());
            }
        }
    }
}
