namespace ElraTor
{
    /// <summary>
    /// Based of the implementation of printing for the disc scan process.
    /// </summary>
    public class ITSupportAppToolDiscScan : ITSupportAppToolBase
    {
        /// <summary>
        /// Called from base when the animation for the progress has completed.
        /// </summary>
        protected override void OnFinishProgressBar()
        {
            // The base runs first so the button and state update even if no job is found.
            base.OnFinishProgressBar();

            ITSupportJob job = GetCurrentJob();

            // Skips marking when the slot has no job or it is not an IT support job.
            if (job != null)
            {
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().SetJobDiscCleaned(job.GetId());
            }
        }
    }
}
