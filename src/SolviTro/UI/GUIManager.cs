using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SolviTro.UI
{
    /// <summary>
    /// Shows, hides and fades the four canvases whenever GameManager's status changes.
    /// </summary>
    public class GUIManager : MonoBehaviour
    {
        #region Singleton
        protected static GUIManager _instance = null;
        public static GUIManager Instance { get { return _instance; } }
        #endregion Singleton

        #region "Canvases"

        [Header("Canvas Objects")]
        [SerializeField]
        private GameObject mainMenuCanvas;
        [SerializeField]
        private GameObject PauseCanvas;
        [SerializeField]
        private GameObject HUDCanvas;
        [SerializeField]
        private GameObject GameOverCanvas;

        #endregion "Canvases"

        #region "Panels"

        [Header("Panel Objects")]
        [SerializeField]
        private GameObject LeaderboardPanel;
        [SerializeField]
        private GameObject OptionsPanel;

        #endregion "Panels"

        #region "Fade Scripts"

        [Header("Fade Script References")]
        [SerializeField]
        private fadeIn mainMenuFade;
        [SerializeField]
        private fadeIn pauseFade;
        [SerializeField]
        private fadeIn HUDFade;
        [SerializeField]
        private fadeIn gameOverFade;

        #endregion "Fade Scripts"

        /// <summary>
        /// Starts at the enum's default value. Update reacts only when the status differs from
        /// this, so each case runs once per change.
        /// </summary>
        private GameManager.GameStatus lastStatus;

        /// <summary>
        /// Subscriptions are forwarded to the HUDHandler on HUDCanvas. HUDCanvas must be assigned
        /// and must carry a HUDHandler when anyone subscribes.
        /// </summary>
        public event HUDHandler.dropOffButton buttonPress
        {
            add
            {
                HUDCanvas.GetComponent<HUDHandler>().buttonPress += value;
            }
            remove
            {
                HUDCanvas.GetComponent<HUDHandler>().buttonPress -= value;
            }
        }

        public void Awake()
        {
            if (Instance != null)
            {
                Debug.LogWarning("GUIManager is already in play. Deleting old, instantiating new!", this.gameObject);
                GameObject.Destroy(Instance.gameObject);
                // The newest manager replaces the old one and becomes Instance.
                _instance = this;
            }
            else
            {
                _instance = this;
            }
            // Runs in Awake, so every canvas is already off before the first Update picks a
            // status.
            Initialize();
        }

        private void Update()
        {
            if (lastStatus != GameManager.Instance.Status)
            {
                lastStatus = GameManager.Instance.Status;

                switch (GameManager.Instance.Status)
                {
                    //if lastStatus doesn't exist then set all UI elements to false
                    case GameManager.GameStatus.none:
                        SetArrayToActiveState(false, new GameObject[] { mainMenuCanvas, PauseCanvas, HUDCanvas, GameOverCanvas });
                        break;
                    //if status is ready to play game is main menu, so set main menu to on and fade
                    case GameManager.GameStatus.BeforeGameStart:
                        // The canvas is switched on first so it is visible while its fade runs.
                        mainMenuCanvas.SetActive(true);
                        mainMenuFade.StartFade(1);
                        break;
                    //if "START" has been pressed then it is time for HUD to fade in and main menu to fade away
                    case GameManager.GameStatus.GameInProgress:
                        HUDCanvas.SetActive(true);
                        HUDFade.StartFade(1, true);
                        // The incoming HUD fades in while the main menu fades out. The false flag
                        // and the canvas are passed to fadeIn for the outgoing screen.
                        mainMenuFade.StartFade(1, false, mainMenuCanvas);
                        break;
                    //game is over, GameOverCanvas fades in,and HUD fades away
                    case GameManager.GameStatus.GameOver:
                        GameOverCanvas.SetActive(true);
                        gameOverFade.StartFade(1);
                        HUDFade.StartFade(1, false, HUDCanvas);
                        break;
                    // MistakeDone and Transition leave the canvases as they are.
                    case GameManager.GameStatus.MistakeDone:
                        break;
                    //game is paused, so the pause menu fades in and the HUD fades out
                    case GameManager.GameStatus.Paused:
                        PauseCanvas.SetActive(true);
                        // Pause fades take 0.5 seconds instead of the 1 second used for the other
                        // screens.
                        pauseFade.StartFade(0.5f, true);
                        HUDFade.StartFade(0.5f, false, HUDCanvas);
                        break;
                    case GameManager.GameStatus.Transition:
                        break;
                }
            }
        }

        #region "Button Functions"
        /// <summary>
        /// Mirrors the Paused case: the HUD comes back and the pause canvas fades out.
        /// </summary>
        public virtual void OnGameUnPause()
        {
            HUDCanvas.SetActive(true);
            HUDFade.StartFade(0.5f);
            pauseFade.StartFade(0.5f, false, PauseCanvas);
        }
        #endregion "Button Functions"

        /// <summary>
        /// listens for the "UnPause" event and turns all canvases off
        /// </summary>
        protected virtual void Initialize()
        {
            // OnGameUnPause runs whenever "UnPause" is raised through EventSystemManager.
            EventSystemManager.StartListening("UnPause", OnGameUnPause);
            SetArrayToActiveState(false, new GameObject[] { mainMenuCanvas, PauseCanvas, HUDCanvas, GameOverCanvas });
        }

        /// <summary>
        /// A replaced manager stops listening, so "UnPause" no longer reaches its canvases.
        /// </summary>
        private void OnDestroy()
        {
            EventSystemManager.StopListening("UnPause", OnGameUnPause);
        }

        #region "HelperFunctions"
        /// <summary>
        /// given an array set the active state of each gameObject
        /// </summary>
        /// <param name="state"></param>
        /// <param name="objectArr"></param>
        public static void SetArrayToActiveState(bool state, GameObject[] objectArr)
        {
            for (int i = 0; i < objectArr.Length; i++)
            {
                objectArr[i].SetActive(state);
            }
        }

        #endregion "HelperFunctions"
    }
}
