namespace ElraTor
{
    using System;
    using System.Collections;
    using I2.Loc;
    using PCBS;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Manages the pausing, continuing of the player.
    /// </summary>
    public class ITSupportLiftLoadingManager : Singleton<ITSupportLiftLoadingManager>
    {
        /// <summary>
        /// A reference to the lift.
        /// </summary>
        public ITSupportLiftController m_liftController;

        /// <summary>
        /// A reference to the player camera.
        /// </summary>
        public Camera m_playerCamera;

        /// <summary>
        /// A reference to the main number panel's camera.
        /// </summary>
        public Camera m_numberPanelCamera;

        /// <summary>
        /// Never read or written in the code shown.
        /// </summary>
        private float m_fadeTime;

        /// <summary>
        /// A reference to the walk script.
        /// </summary>
        Walk m_playerWalkScript;

        /// <summary>
        /// A reference to the mouse look.
        /// </summary>
        MouseLook m_mouseLook;

        /// <summary>
        /// A reference to back button and week text so that it can be displayed and hidden accordingly.
        /// </summary>
        CommonUI m_commonUiHandle;

        /// <summary>
        /// A reference to the game object that contains the IT support UI.
        /// </summary>
        public GameObject m_itSupportUi;

        /// <summary>
        /// References to the texts to display the number loading display.
        /// </summary>
        public Text m_floorNumberInside, m_floorNumberOutside;

        /// <summary>
        /// The number of random floors to cycle through.
        /// </summary>
        public int m_numFloorsToCycle;

        /// <summary>
        /// The time between changing of each random number.
        /// </summary>
        public float m_timeBetweenFloors;

        /// <summary>
        /// Reads the current story instance on every access, so the value changes after a reload.
        /// </summary>
        private ITSupportStoryDLC.ITSupportProgression.ElevatorData Data => SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetElevatorData();

        /// <summary>
        /// Awake state machine runs before start.
        /// </summary>
        protected override void Awake()
        {
            // Marked non-persistent so it is rebuilt with each scene, unlike the fade manager,
            // which persists across the reload.
            m_nonPersistent = true;

            base.Awake();

            // The Walk script must sit on the player camera's parent and MouseLook on the camera
            // itself, or Awake leaves these null.
            m_playerWalkScript = m_playerCamera.transform.parent.GetComponent<Walk>();

            m_mouseLook = m_playerCamera.transform.GetComponent<MouseLook>();
        }

        /// <summary>
        /// Sends events to register which camera is main on post reload and fades from black.
        /// </summary>
        private IEnumerator PostLoadFadeFromBlack()
        {
            PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.SetFadeBackgroundEnabled(true);
            // The quarter second lets the reloaded scene settle behind the black panel before the
            // player camera and input come back.
            yield return new WaitForSeconds(0.25f);
            EnableAllInteractionAndUI();
            UpdateFloorDisplaysWithCurrentFloor();

            // Forces full black before fading out, whatever alpha was left on the persistent
            // image.
            PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.SetImageAlpha(1f);

            yield return PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.FadeImage(1, 0);
        }

        /// <summary>
        /// Cycles through floors rapidly at the start of the game, duration defined by @link{m_numFloorsToCycle}.
        /// </summary>
        private IEnumerator TextRandomiserSequence(string floorName)
        {
            int numFloors = 0;

            while (numFloors < m_numFloorsToCycle)
            {
                // Set Text 1
                int floorNum = UnityEngine.Random.Range(0, 26);

                // Sets text of the inside floor display
                m_floorNumberInside.text = floorNum != 0 ? floorNum.ToString() : "B";

                // The extra frame yield adds one frame to each m_timeBetweenFloors step; 10 cycles
                // at 0.1 seconds take about 1 second plus 10 frames.
                yield return null;
                yield return new WaitForSeconds(m_timeBetweenFloors);

                numFloors++;
            }

            UpdateFloorDisplaysWithCurrentFloor();

            // Fade out the panel as the lift is now at its correct floor
            yield return PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.FadeImage(0, 1);

            // Wait for the scene to orientate, otherwise there is a bug with the lighting that just means
            // lighting disappears if you do it too fast.
            yield return new WaitForEndOfFrame();

            // The panel is left opaque so the level reload happens behind black;
            // PostLoadFadeFromBlack fades it out.
            PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.SetImageAlpha(1f);
        }

        /// <summary>
        /// Reloads the stage with the save of the given floor.
        /// </summary>
        /// <param name="floorName">The floor to load.</param>
        private IEnumerator Load(string floorName)
        {
            // Fade to black first so the camera switch and UI hiding are not seen.
            yield return PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.FadeImage(0, 1);

            // Return to the previous state.
            GameController.Get().GoToPreviousState();

            // Change the camera
            GameController.Get().SetCamera(m_numberPanelCamera);

            // Disable the itSupport tablet as it should not persist.
            m_itSupportUi.SetActive(false);
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.HideTablet();

            yield return PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.FadeImage(1, 0);

            yield return TextRandomiserSequence(floorName);

            GameController.Get().SetCurrentState(null);
            // The state is cleared and the game saved before the load, so the destination floor's
            // save is what gets reloaded.
            WorkshopController.Get().slsys.SaveCurrentGameForDLC(floorName, false);
            PCBS.Singleton<LevelLoadPersistency>.Instance.LoadCurrentGame(floorName);
        }

        public void PostLoad()
        {
            StartCoroutine(PostLoadFadeFromBlack());
        }

        /// <summary>
        /// Enables input and return to normal game functionality.
        /// </summary>
        private void EnableAllInteractionAndUI()
        {
            // Hides the black root; PostLoadFadeFromBlack then enables it again and sets it opaque
            // before fading out.
            PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.SetFadeBackgroundEnabled(false);

            // Sets up the player camera state for use.
            m_playerCamera.transform.eulerAngles = new Vector3(0, 0, 0);

            GameController.Get().SetCamera(m_playerCamera);

            // Re-enables the InputModule.
            PCBSInput.m_isInputEnabled = true;

            // Renables the player controller.
            m_mouseLook.enabled = true;

            m_playerWalkScript.enabled = true;

            CommonUI.EnableCrosshair();
            m_itSupportUi.SetActive(true);

            GameController.Get().SetCurrentStateAndClearPrevious(new WalkingState());
        }

        /// <summary>
        /// Disables all input and interaction.
        /// </summary>
        public void DisableAllInteractionAndUI()
        {
            PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance.SetFadeBackgroundEnabled(true);

            // Hides the tablet.
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.HideTablet();

            // Hides the IT support UI.
            m_itSupportUi.SetActive(false);

            // Disable the player controller.
            m_mouseLook.enabled = false;
            m_playerWalkScript.enabled = false;

            // Disable the cursor and crosshair and regular input
            InputModule.SetCursorVisible(false);
            CommonUI.DisableCrosshair();
            // Input stays off until EnableAllInteractionAndUI runs after the reload.
            PCBSInput.m_isInputEnabled = false;
            CommonUI.backButton.gameObject.SetActive(false);
        }

        private void UpdateFloorDisplaysWithCurrentFloor()
        { 
            // Find the new floor
            OfficeFloor retrievedFloor =
                Array.Find(m_liftController.m_floorOfficeLookup, element =>
                    element.associatedFloor == Data.m_currentFloor);

            // Updates the two floor displays to reflect the current floor
            m_floorNumberInside.text = retrievedFloor.buttonName.Trim(new[] { '_' });
            m_floorNumberOutside.text = retrievedFloor.buttonName.Trim(new[] { '_' });
        }

        /// <summary>
        /// Reloads with the correct save to go to the new floor.
        /// </summary>
        /// <param name="floorName">Floor name to load.</param>
        public void LoadFloor(string floorName)
        {
            StartCoroutine(Load(floorName));
        }
    }
}
