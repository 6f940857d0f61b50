/*
 * Runs the pause menu. Each time it is enabled, it posts the Pause sound event on the
 * Player-tagged object, sends a stop trigger to the bus, and hooks the pause button to resume.
 * Disabling posts UnPause and unhooks that button. The resume, main-menu and restart buttons
 * forward to the game manager, and resume also sends the bus start trigger. As with the main menu,
 * the newest instance replaces any earlier one as the singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SolviTro.Player;

namespace SolviTro.UI
{
    public class PauseMenuHandler : MonoBehaviour
    {
        protected static PauseMenuHandler _instance;
        public static PauseMenuHandler Instance { get { return _instance; } }

        [SerializeField]
        private Button resumeButton;
        [SerializeField]
        private Button mainMenuButton;
        [SerializeField]
        private Button restartButton;
        [SerializeField]
        private Button pauseButton;

        /// <summary>
        /// Set after the first wiring, so the three menu buttons get their lambdas only once across
        /// repeated enables.
        /// </summary>
        private bool listenersInitialized;

        private void Awake()
        {
            if (_instance != null)
            {
                Debug.LogWarning("PauseMenuHandler is already in play. Deleting old, instantiating new!", gameObject);
                Destroy(Instance.gameObject);
                _instance = this;
            }
            else
            {
                _instance = this;
            }
        }

        #region Enable Disable
        protected virtual void OnEnable()
        {
            AkSoundEngine.PostEvent(AkSoundEngine.GetIDFromString("Pause"), GameObject.FindGameObjectWithTag("Player"));
            InitializeListeners();
            // The method group is added on every enable and removed with the same group in
            // OnDisable. This way, the pause button acts as resume only while this menu is active.
            pauseButton.onClick.AddListener(ResumeButton);
            AkSoundEngine.PostTrigger(AudioConstants.Triggers.BusStop, Bus.Instance.gameObject);
        }
        protected virtual void OnDisable()
        {
            AkSoundEngine.PostEvent("UnPause", gameObject);
            pauseButton.onClick.RemoveListener(ResumeButton);
        }
        #endregion Enable Disable

        void ResumeButton()
        {
            GameManager.Instance.UnPause();
            // Mirrors the BusStop trigger posted on enable, so the bus sound restarts when play
            // resumes.
            AkSoundEngine.PostTrigger(AudioConstants.Triggers.BusStart, Bus.Instance.gameObject);
        }

        void MainMenuButton()
        {
            GameManager.Instance.BackToMainMenu();
        }

        void RestartButton()
        {
            GameManager.Instance.ResetGame();
        }

        void InitializeListeners()
        {
            if (listenersInitialized)
                return;

            //Main Buttons
            resumeButton.onClick.AddListener(() => { ResumeButton(); });
            mainMenuButton.onClick.AddListener(() => { MainMenuButton(); });
            restartButton.onClick.AddListener(() => { RestartButton(); });

            listenersInitialized = true;
        }
    }
}
