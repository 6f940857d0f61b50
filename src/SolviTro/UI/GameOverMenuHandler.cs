/*
 * On enable, fills the game-over text fields from LevelManager's score info and distance, and
 * wires the restart and main-menu buttons to GameManager. Awake keeps one static instance. When a
 * second handler wakes, the earlier one's whole GameObject is destroyed. Because the text and
 * listeners are set in OnEnable rather than Start, they are refreshed each time the canvas is
 * switched on.
 */
using SolviTro.Environment;
using UnityEngine;
using UnityEngine.UI;

namespace SolviTro.UI
{
    public class GameOverMenuHandler : MonoBehaviour
    {
        [Header("Text Displays")]
        [SerializeField]
        private Text scoreText;
        [SerializeField]
        private Text multiplierText;
        [SerializeField]
        private Text distanceText;
        [SerializeField]
        private Text currencyText;

        [Header("Buttons")]
        [SerializeField]
        private Button restartButton;
        [SerializeField]
        private Button mainMenuButton;

        #region Singleton
        protected static GameOverMenuHandler _instance = null;
        public static GameOverMenuHandler Instance { get { return _instance; } }
        #endregion Singleton

        #region "Set Up Functions"

        /// <summary>
        /// A later handler replaces an earlier one, so the newest object in the scene is the one
        /// left running.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Debug.LogWarning("GameOverMenuHandler is already in play. Deleting old, instantiating new!", this.gameObject);
                GameObject.Destroy(Instance.gameObject);
                _instance = this;
            }
            else
            {
                _instance = this;
            }
        }

        /// <summary>
        /// GUIManager activates GameOverCanvas when the status becomes GameOver, so the score
        /// values are read at that moment, not when the scene loads.
        /// </summary>
        private void OnEnable()
        {
            InitializeListeners();
            SetTextFields();
        }

        #endregion "Set Up Functions"

        #region "Button Press Functions"

        private void MainMenuButton()
        {
            GameManager.Instance.BackToMainMenu();
        }

        private void RestartButton()
        {
            // Setting GameInProgress makes GUIManager's Update, which watches for status changes,
            // show the HUD again on its next frame.
            GameManager.Instance.SetNewStatus(GameManager.GameStatus.GameInProgress);
            GameManager.Instance.ResetGame();
        }

        #endregion "Button Press Functions"

        /// <summary>
        /// Get Score Info - Multiplier, Score, Toll Currency - and set the appropriate text fields to those values
        /// </summary>
        private void SetTextFields()
        {
            //Get Score Info and Distance Traveled
            ScoreInfo scoreInfo = LevelManager.Instance.scoreInfo();
            float dist = LevelManager.Instance.DistanceTraveled;

            scoreText.text = scoreInfo.Score.ToString();
            // The multiplier is shown with an "x" prefix, so a multiplier of 3 reads "x3".
            multiplierText.text = "x" + scoreInfo.Multiplier.ToString();
            // The cast drops the fraction toward zero, so 12.9 shows "12".
            distanceText.text = ((int)dist).ToString();
            currencyText.text = scoreInfo.Currency.ToString();
        }

        /// <summary>
        /// Initialize the listeners for scene change to main menu and to restart
        /// </summary>
        private void InitializeListeners()
        {
            // Runs on every enable, so the listeners of the last one are taken off first.
            mainMenuButton.onClick.RemoveAllListeners();
            mainMenuButton.onClick.AddListener(delegate { MainMenuButton(); });

            restartButton.onClick.RemoveAllListeners();
            restartButton.onClick.AddListener(delegate { RestartButton(); });
        }
    }
}
