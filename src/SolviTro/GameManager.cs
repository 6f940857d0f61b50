using SolviTro.AudioConstants;
using SolviTro.Environment;
using SolviTro.Player;
using SolviTro.Store;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolviTro {
    /// <summary>
    /// Used for all the game logic pertaining to the game's actual
    /// scene, such as game status, points, etc. 
    ///
    /// Singleton, reachable through Instance. The redraw event lets an
    /// inspector refresh whenever a new status is set.
    /// </summary>
    public class GameManager : MonoBehaviour {

        /// <summary>
        /// Set by the first Awake; a later duplicate destroys only its own component.
        /// </summary>
        protected static GameManager _instance;
        public static GameManager Instance {
            get {
                return _instance;
            }
        }

        public delegate void GameManagerInspectorRedraw ();

        public event GameManagerInspectorRedraw GameManagerInspectorNeedRedraw;

        /// <summary>
        /// This is the master list of Game Statuses. If you need to add more statuses (Paused is a good idea for
        /// X or Y amount of reasons) Add a new one here. If you need some sort of logic Nesting,
        /// add more than one here. Challenge this list to meet your design needs.
        /// </summary>
        public enum GameStatus {
            none,
            BeforeGameStart,
            GameInProgress,
            Paused,
            MistakeDone,
            GameOver,
            Transition
        };
        public float Points { get; protected set; }
        public GameStatus Status { get; protected set; }
        public float TimeSinceStartedRunning;
        public float timeScale;
        public bool showHUDDebug;

        #region Playerinventory
        /// <summary>
        /// This gameobject has the StorageInventory script attached. It is used for saving currency
        /// from the game to disk. It will be a reference to the persistance gameObject 
        /// </summary>
        [SerializeField]
        private Inventory playerInventory;
        #endregion 
        #region eventStrings
        public const string gameStart = "GameStart";
        public const string gameInitialize = "GameInitialize";
        public const string pause = "Pause";
        public const string unpause = "UnPause";
        public const string gameOver = "GameOver";
        #endregion
        #region Points
        private int _multiplier;
        #endregion

        protected float savedTimeScale;

        protected System.Collections.IEnumerator ScoreCoroutine;

        /// <summary>
        /// Mainly for Statuses, since GameManager is an Awake object.
        /// </summary>
        public void Awake () {
            if (_instance != null) {
                Debug.LogWarning ("Game Manager is already in play. Deleting old, instantiating new!", gameObject);
                Destroy (this);

            } else {
                _instance = this;
            }

        }

        void Start () {
            Status = GameStatus.none;
        }

        /// <summary>
        /// Called every frame.
        /// While no status is set, if the GUIManager object is found the main menu
        /// is initialized and time is stopped.
        /// </summary>
        void Update () {
            // Until a status is set, each frame searches for the GUI object; once found the menu
            // status stops the search and time is stopped.
            if (Status == GameStatus.none)
                if (GameObject.Find ("GUIManager")) {
                    InitializeMainMenu ();
                    SetTimeScale (0);
                }

        }

        /// <summary>
        /// Called whenever a new status is set
        /// Gets past the object reference
        /// </summary>
        public virtual void SetNewStatus (GameStatus newStatus) {
            Status = newStatus;
            if (GameManagerInspectorNeedRedraw != null) {
                GameManagerInspectorNeedRedraw ();
            }
        }
        #region PublicAccessors
        /// <summary>
        /// Pauses the playthrough, remembering the current status, or unpauses it
        /// when time is already stopped.
        /// </summary>
        public virtual void Pause () {
            // Pause also toggles: with time already stopped it unpauses instead.
            if (Time.timeScale > 0) {
                Instance.SetTimeScale (0);
                // The previous status is restored on unpause, so pausing twice without unpausing
                // would save Paused itself.
                statusBeforePaused = Instance.Status;
                Instance.SetNewStatus (GameStatus.Paused);
                EventSystemManager.TriggerEvent (GameManager.pause);
            } else {
                UnPause ();
            }

        }
        protected GameManager.GameStatus statusBeforePaused;

        /// <summary>
        /// Removes the pause status from the game and allows it to continue where it left off before being paused.
        /// </summary>
        public virtual void UnPause () {
            // Restores the time scale saved by the last SetTimeScale call, which for a pause is
            // the value before pausing.
            Instance.ResetTimeScale ();
            Instance.SetNewStatus (statusBeforePaused);
            EventSystemManager.TriggerEvent (GameManager.unpause);

        }

        /// <summary>
        /// Returns the game back to the Main Menu
        /// and clears the status and the registered events.
        /// </summary>
        public virtual void BackToMainMenu () {

            // Scene index 1 is loaded for both the menu and a restart; listeners are cleared after
            // the load call.
            SceneManager.LoadScene (1);
            Status = GameStatus.none;

            //Clears Dictionary
            EventSystemManager.HardInit ();
        }

        /// <summary>
        /// Helper function for Game Restarts.
        /// Sets the game status to game in progress, reloads the scene
        /// and turns time scale to 1, to run the game normally.
        /// </summary>
        public virtual void ResetGame () {

            Status = GameStatus.GameInProgress;
            SceneManager.LoadScene (1);
            //Clears Dictionary
            EventSystemManager.HardInit ();
            Instance.SetTimeScale (1);
        }

        /// <summary>
        /// Ends the playthrough: saves the currency earned, sets the
        /// game over status and stops time.
        /// </summary>
        public void GameOver () {
            // Currency is saved before the status changes so the earned score is taken from the
            // running level.
            SaveCurrencyEarned ();
            Status = GameStatus.GameOver;
            Instance.SetTimeScale (0);

        }

        /// <summary>
        /// Sets the time scale, remembering the previous one.
        /// </summary>
        /// <param name="newTimeScale">New time scale.</param>
        public virtual void SetTimeScale (float newTimeScale) {
            // Only one previous value is kept; two calls in a row lose the first.
            savedTimeScale = Time.timeScale;
            Time.timeScale = newTimeScale;
        }

        public virtual void ResetTimeScale () {
            Time.timeScale = savedTimeScale;
        }



        #endregion
        #region MainStatusses
        /// <summary>
        /// Sets the status for the main menu before the game starts.
        /// </summary>

        public void InitializeMainMenu () {
            Status = GameStatus.BeforeGameStart;
        }

        /// <summary>
        /// Starts the music and the bus sound, sets the game in progress and runs time normally.
        /// Shows the tutorial on the first run.
        /// </summary>
        public void StartGame () {
            AkSoundEngine.SetState(States.Music, States.Background);
            AkSoundEngine.PostTrigger(Triggers.BusStart, Bus.Instance.gameObject);
            Status = GameStatus.GameInProgress;
            Instance.SetTimeScale (1);
            // The tutorial is shown once; the flag is cleared before loading the canvas.
            if(this.playerInventory.runTutorial == true)
            {
                this.playerInventory.runTutorial = false;
                GameObject tutorialCanvas = Instantiate(Resources.Load("prefabs/Gameplay/TutorialCanvas")) as GameObject;
                tutorialCanvas.name = "TutorialCanvas";
            }

            
        }
        #endregion
        #region PointsEconomy

        /// <summary>
        /// Saves currency.
        /// </summary>
        public void SaveCurrencyEarned () {
            ScoreInfo score = LevelManager.Instance.scoreInfo ();
            playerInventory.depositMoney (score.Currency);
        }
        #endregion
    }
}
