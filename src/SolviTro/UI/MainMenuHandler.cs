/*
 * Drives the main menu. The newest handler is kept as a static singleton, and Awake wires the
 * play, leaderboard, close-leaderboard and store buttons to their actions. On each enable the
 * object's fadeIn alpha is reset to 0 and the Music state is switched to the main-menu state. Play
 * hands off to the game manager, store loads a scene directly, and the two leaderboard buttons
 * show or hide one panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SolviTro.UI
{
    public class MainMenuHandler : MonoBehaviour
    {
        protected static MainMenuHandler _instance;
        public static MainMenuHandler Instance { get { return _instance; } }

        [SerializeField]
        [Header("Buttons")]

        private Button playButton;
        [SerializeField]
        private Button leaderButton;
        [SerializeField]
        private Button exitLeaderButton;
        [SerializeField]
        private Button storeButton;

        [SerializeField]
        [Header("Panels")]

        private GameObject LeaderboardPanel;
        private bool isLeaderPanelOn;
        private bool isLeaderInitialized;

        private void Awake()
        {
            // A newer handler wins: the earlier instance's whole GameObject is destroyed and this
            // one becomes the singleton.
            if (_instance != null)
            {
                Debug.LogWarning("GUIManager is already in play. Deleting old, instantiating new!", gameObject);
                Destroy(Instance.gameObject);
                _instance = this;
            }
            else
            {
                _instance = this;
            }

            // References must be resolved before listeners are added, because InitializeListeners
            // uses the same button fields.
            SetInitialReferences();
            InitializeListeners();
        }

        private void OnEnable()
        {
            GetComponent<fadeIn>().SetAlpha(0);

            uint state;
            // The current Music state is read first, so the state is set only when it differs.
            // Re-enabling the menu therefore does not post the same state again.
            AkSoundEngine.GetState(AudioConstants.States.Music, out state);
            if (state != AudioConstants.States.MainMenu)
                AkSoundEngine.SetState(AudioConstants.States.Music, AudioConstants.States.MainMenu);
        }

        void Update()
        {
            MainActivity();
        }

        void SetInitialReferences()
        {
            //Buttons
            try { playButton = playButton.GetComponent<Button>(); }
            catch { Debug.Log("Error: playButton is unassigned."); }
            try { leaderButton = leaderButton.GetComponent<Button>(); }
            catch { Debug.Log("Error: leaderButton is unassigned."); }
            try { exitLeaderButton = exitLeaderButton.GetComponent<Button>(); }
            catch { Debug.Log("Error: exitLeaderButton is unassigned."); }

            //Set panel to be off
            LeaderboardPanel.SetActive(false);
        }

        void MainActivity()
        {
        }

        //Framework to add functionality to the top menus here
        public void PlayButton()
        {
            GameManager.Instance.StartGame();
        }

        void LeaderButton()
        {
            LeaderboardPanel.SetActive(true);
        }

        void ExitLeaderButton()
        {
            LeaderboardPanel.SetActive(false);
        }

        void InitializeListeners()
        {
            //Main Buttons
            playButton.onClick.AddListener(() => { PlayButton(); });
            leaderButton.onClick.AddListener(() => { LeaderButton(); });
            exitLeaderButton.onClick.AddListener(() => { ExitLeaderButton(); });
            // Loads the scene at build index 2, replacing the current one.
            storeButton.onClick.AddListener(() => { SceneManager.LoadScene(2); });

            // Marks the leader button as holding its listener, which MaintainListeners relies on.
            isLeaderInitialized = true;
        }

        /// <summary>
        /// Strips the leader button's listeners while the panel flag is on, and re-adds a single
        /// one when it is off. isLeaderInitialized keeps each branch from running twice, so the
        /// listener is never stacked.
        /// </summary>
        void MaintainListeners()
        {
            if (isLeaderPanelOn && isLeaderInitialized)
            {
                leaderButton.onClick.RemoveAllListeners();
                isLeaderInitialized = false;
            }
            if (!isLeaderPanelOn && !isLeaderInitialized)
            {
                leaderButton.onClick.AddListener(() => { LeaderButton(); });
                isLeaderInitialized = true;
            }
        }
    }
}
