namespace ElraTor
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Represents an application tool used by IT Support use. When beginning a job
    /// some tasks need to be carried out before the job can start. Add this script
    /// to a game object to support animating and processing the animation.
    /// Based on the existing implementation but removes some logic not required
    /// by this app tool.
    /// </summary>
    public class ITSupportAppToolBase : MonoBehaviour
    {
        /// <summary>
        /// State indication of the app.
        /// </summary>
        private enum AppState
        {
            IDLE = 0,
            RUNNING = 1,
            FINISHED = 2,
        }

        /// <summary>
        /// The animation controller for the process association with the app.
        /// </summary>
        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// The start button controlling the animation. Also the Finish (Close) app button.
        /// </summary>
        [SerializeField]
        private Button m_button;

        /// <summary>
        /// The start button text controlling the animation. Also update this text for
        /// finish button.
        /// </summary>
        [SerializeField]
        private Text m_buttonText;

        /// <summary>
        /// The initial button lookup for the start animation process.
        /// </summary>
        [SerializeField]
        private string m_startButtonTextLookUp = "Apps/GENERIC_START_BUTTON";

        /// <summary>
        /// The button text after finishing the process.
        /// </summary>
        [SerializeField]
        private string m_finishButtonTextLookUp = "Apps/GENERIC_FINISHED_BUTTON";

        /// <summary>
        /// The minimum time speed for the animation for processing. Based on the existing
        /// min time.
        /// </summary>
        [SerializeField]
        private float m_minTime = 9f;

        /// <summary>
        /// The maximum time speed for the animation for processing. Based on the existing
        /// max time.
        /// </summary>
        [SerializeField]
        private float m_maxTime = 11f;

        /// <summary>
        /// Tracks the running state of the app.
        /// </summary>
        private AppState m_appState;

        /// <summary>
        /// Shows the start label; the enum default IDLE is the start state.
        /// </summary>
        void Awake()
        {
            m_buttonText.text = m_startButtonTextLookUp.Localized();
        }

        /// <summary>
        /// Called from base when the animation for the progress has started.
        /// </summary>
        protected virtual void OnStartProgressBar()
        {
            // From here on button presses do nothing until FINISHED, since the button is also made
            // non-interactable.
            m_appState = AppState.RUNNING;
        }

        /// <summary>
        /// Called from base when the animation for the progress has completed.
        /// </summary>
        protected virtual void OnFinishProgressBar()
        {
            // The button comes back as the close button once the run is done.
            m_buttonText.text = m_finishButtonTextLookUp.Localized();
            m_button.interactable = true;
            m_appState = AppState.FINISHED;
        }

        /// <summary>
        /// Gets the current job this app tool is running as part of.
        /// </summary>
        /// <returns>The current IT support job, or null if there is none.</returns>
        protected ITSupportJob GetCurrentJob()
        {
            WorkStation workStation = GetComponentInParent<WorkStation>();
            // Throws if there is no WorkStation parent; only a missing job returns null.
            BenchSlot benchSlot = workStation.m_slot;
            Job job = CareerStatus.Get().GetJob(benchSlot.m_status.jobID);

            if (job == null)
            {
                // There is no current job?
                return null;
            }

            // An as-cast, so a job that is not an ITSupportJob also gives null.
            return job as ITSupportJob;
        }

        /// <summary>
        /// Called externally when the customer app start button is pressed.
        /// Each app controller that extends from this base will call a base
        /// method for the processing of the 'work'. Called during the progress
        /// of the animation, and after the progress has finished; this call will
        /// finish and close the app.
        /// </summary>
        public void OnStartButtonPressed()
        {
            if (m_appState == AppState.IDLE)
            {
                m_button.interactable = false;
                m_buttonText.text = "Apps/GENERIC_IN_PROGRESS_BUTTON".Localized();
                // Speed is the reciprocal of a random 9 to 11, so a one-second clip runs for about
                // 9 to 11 seconds; 10 gives speed 0.1.
                m_animator.speed = 1f / UnityEngine.Random.Range(m_minTime, m_maxTime);

                if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.FastApps)
                {
                    m_animator.speed = 1f;
                }

                m_animator.SetBool("Play", true);

                OnStartProgressBar();
            }
            else if (m_appState == AppState.FINISHED)
            {
                // After a run the same button closes the hosting window.
                var frame = GetComponentInParent<WindowFrame>();

                if (frame == null)
                {
                    // seems to be a desktop tool instead?
                    Debug.LogWarning("ITSupportAppToolBase:Unable to close this app, can't find WindowFrame");
                }
                else
                {
                    frame.OnClose();
                }
            }
        }

        /// <summary>
        /// Checks to see if the animation has completed. After the animation completes
        /// then set the progress job process complete.
        /// </summary>
        public void LateUpdate()
        {
            // Wait for animation to finish before finishing the progress.
            if (m_appState == AppState.RUNNING && !m_animator.IsInTransition(0))
            {
                if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Finished"))
                {
                    OnFinishProgressBar();
                }
            }
        }
    }
}
