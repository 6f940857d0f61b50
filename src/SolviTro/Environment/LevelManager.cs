/*
 * Holds the single scene-wide record of level speed, distance, running time, score and player
 * inventory, and drives the level's repeating zone and tunnel cycle. Awake registers the instance
 * and loads the inventory. Start spawns the player if none is tagged, starts the cycle coroutine
 * and begins a new game. While GameManager reports a game in progress, each frame advances
 * distance and running time and ends the game when health runs out; the running time is pushed to
 * GameManager every frame, and FixedUpdate raises speed toward maxSpeed. Parallax movers read
 * speed and the curve settings through Instance. Status changes travel as named events through
 * EventSystemManager and come back to set GameManager's status.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Collections;
using SolviTro.Player;
using SolviTro.Store;
using SolviTro.Environment.BusStops;

namespace SolviTro.Environment {
	public class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// Filled by add and remove calls from other objects. getPedestrians hands out a copy.
        /// </summary>
        private List<GameObject> pedestrians = new List<GameObject>();

        private List<BusStop> busStops = new List<BusStop>();

        /// <summary>
        /// Set by the first instance that wakes. Later instances remove themselves.
        /// </summary>
        protected static LevelManager _instance;
        [Space(5)]
        [Header("Parallax System Settings:")]
        public float initSpeed;
        public float maxSpeed;
        [Range (0.1f, 1f)] public float acceleration;
        /// <summary>
        /// Current level speed. Movers multiply it by their own localSpeed every frame, and it is
        /// set to initSpeed in Start and again after a reset.
        /// </summary>
        public float speed;
        [Space(5)]
        [Header("Player Settings:")]
        public GameObject playerObj;
        public Transform playerStartPos;
        [Space(5)]
        [Header("Bound extensions:")]
        public Bounds recycleBound;
        public Bounds deathBounds;
        [Space(5)]
        [Header("Debug Logs Switch:")]
        public bool debug;
        private float runningTime;
        [Space(5)]
        [Header("Distance")]
        [SerializeField] private float distance;
        private int playerMistakes;
        private float recycleTime;
        private PlayerManager playerManagerInstance;
        private GameObject playerPrefab;
        private BoundGrid boundGrid;
        private bool running;
        [SerializeField] private ScoreConstants scoreConstants;
        [SerializeField] private Inventory playerInventory;
        /// <summary>
        /// CurvedParallax reads this as the radius of the circle that objects follow beyond
        /// curveTop_Z, the z where the flat stretch ends.
        /// </summary>
        [Range(300,2048)] public float curveRadius = 400f;//radius (horizontal balance)
        public float curveTop_Z = 40f;//top of curve
        [Space(5)]
        [Header("Level event timing:")]
        [Tooltip("in seconds")] public float zoneDuration = 6;
        [Tooltip("in seconds")] public float transitionDuration = 3;
        [Tooltip("Turn tunnel transitions on/off")] public bool tunnelTransitions = true;

        public static LevelManager Instance{
            get {
                return _instance;
            }
        }

        /// <summary>
        /// Switches TransitionDebug between its start and end labels.
        /// </summary>
        bool toggle = true;

        public event Action transitionStartEvent;
        public event Action transitionEndEvent;
        public event Action spawnerEndEvent;
        public event Action spawnerStartEvent;

        public float RunTime
        {
            get
            {
                return runningTime;
            }
            set
            {
                runningTime = value;
            }
        }

        public float DistanceTraveled {
            get {
                return distance;
            }
            set {
                distance = value;
            }
        }

        public float RecycleTime {
            get {
                return recycleTime;
            }
            set {
                recycleTime = value;
            }
        }

        public int PlayerMistakes {
            get {
                return playerMistakes;
            }
            set {
                playerMistakes = value;
            }
        }

        //Public Functions
        public void addPedestrian(GameObject pedestrian)
        {
            if (pedestrians == null)
            {
                pedestrians = new List<GameObject>();
            }
            pedestrians.Add(pedestrian);
        }

        /// <summary>
        /// Returns a snapshot array, which later adds and removes do not change.
        /// </summary>
        public GameObject[] getPedestrians()
        {
            GameObject[] val = new GameObject[pedestrians.Count];
            pedestrians.CopyTo(val);
            return val;
        }

        public void removePedestrian(GameObject pedestrian)
        {
            pedestrians.Remove(pedestrian);
        }

        public void addStop(BusStop busStop)
        {
            if (busStops == null)
            {
                busStops = new List<BusStop>();
            }
            busStops.Add(busStop);
        }

        public BusStop[] getStops()
        {
            BusStop[] val = new BusStop[busStops.Count];
            busStops.CopyTo(val);
            return val;
        }

        public void removeStop(BusStop busStop)
        {
            busStops.Remove(busStop);
        }

        //Monobehavior functions

        void Awake () {
			if (_instance != null) {
				Debug.LogWarning ("Level Manager has already been instantiated.  Keeping old.");
				// Destroys only this component, so the duplicate's game object stays alive.
				Destroy (this);
				return;
			}
            _instance = this;
            Inventory inventory;
            // The serialized inventory is passed in along with its path, and the field is replaced
            // by the inventory returned through out.
            Inventory.getInstance(playerInventory.Path, out inventory, playerInventory);
            playerInventory = inventory;
		}

		// Use this for initialization
		void Start () {
			try {
				// A failure here is logged, and Start still goes on to the cycle and the new game.
				init ();
			} catch (Exception e) {
				Debug.Log (e.Message);
			}
            if (tunnelTransitions)
            {
                // The coroutine runs up to its first wait straight away. That wait does not divide
                // by speed, and speed is set below before any wait that does.
                StartCoroutine(AreaChange());
            }
            speed = initSpeed;
            newGame();
		}

		public void OnEnable()
		{
			// Each subscription made here is removed in OnDisable, so a disabled manager stops
			// reacting to status events.
			EventSystemManager.StartListening ("BeforeGameStart", OnBeforeGameStart);
			EventSystemManager.StartListening ("GameInProgress", OnGameInProgress);
			EventSystemManager.StartListening ("GameOver", OnGameOver);
		}

		public void OnDisable()
		{
            EventSystemManager.StopListening ("BeforeGameStart", OnBeforeGameStart);
			EventSystemManager.StopListening ("GameInProgress", OnGameInProgress);
			EventSystemManager.StopListening ("GameOver", OnGameOver);
		}

		// Update is called once per frame
		void Update () {
			try {
				if (GameManager.Instance == null) {
					throw new Exception ();
				}
				if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress) {
                    // Distance grows by speed times frame time. For example, speed 20 at 60 frames
                    // per second adds about 0.33 per frame.
                    distance += Time.deltaTime * speed;
                    sendRunningTime();
                }
                // Runs every frame whatever the status, so GameManager always holds the latest
                // total. RunTime is advanced later in LateUpdate, so the value sent here is from
                // the previous frame.
                sendRunningTime ();
            } catch (Exception e) {
				Debug.Log (e.Message);
			}
            // The score is updated every frame whatever the status.
            score.Update();
            if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
            {
                checkHealth();
            }

        }

        protected virtual void FixedUpdate()
        {
            // Runs at the fixed physics rate, so acceleration is applied in fixed steps.
            setSpeed();
        }

        private void LateUpdate()
        {
            try
            {
                if (GameManager.Instance == null)
                {
                    throw new Exception();
                }
                if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
                {
                    RunTime += Time.deltaTime;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        void init () {
            //Managers configuration
            playerManagerInstance = PlayerManager.Instance;
            characterInstantiate ();
            boundGrid = BoundGrid.Instance;
        }

        /// <summary>
        /// Each cycle stays in the zone for zoneDuration, stops the spawners, waits 2/speed, starts
        /// the transition, holds it for transitionDuration, ends it, waits 6/speed and restarts the
        /// spawners. At speed 20 the two speed-based waits are 0.1 and 0.3 seconds, using the speed
        /// at the moment each wait begins. All the waits use scaled time.
        /// </summary>
        IEnumerator AreaChange()
        {
            while (true)
            {
                yield return new WaitForSeconds(zoneDuration); //hold for zone duration
                // Called once before the start trigger and once before the end trigger, so the
                // alternating label matches the event.
                TransitionDebug();
                SpawnerEndTrigger();
                yield return new WaitForSeconds(2/speed);//give time to for players to rev in tunnel/give time for objects to clear the lanes
                TransitionStartTrigger();
                yield return new WaitForSeconds(transitionDuration); //hold for the transition
                TransitionDebug();
                TransitionEndTrigger();
                yield return new WaitForSeconds(6/speed);//dont re-spawn while the last set of objects is still lined up
                SpawnerStartTrigger();
                //enter the next zone
            }
        }

        void TransitionDebug()
        {
            if (debug)
            {
                if (toggle)
                {
                    UnityEngine.Debug.Log("TransitionStartTrigger: " + Time.time);
                }
                else
                {
                    UnityEngine.Debug.Log("TransitionEndTrigger: " + Time.time);
                }

                toggle = !toggle;
            }
        }

        /// <summary>
        /// Spawns the player only when no object tagged Player exists. Otherwise playerPrefab stays
        /// unset.
        /// </summary>
        void characterInstantiate () {
			//Character creation
			if (GameObject.FindWithTag ("Player") == null) {
				playerPrefab = Instantiate (playerObj, playerStartPos.position, playerObj.transform.rotation);
			}
		}

		/// <summary>
		/// Centers the recycle box on the spawned player, or on the prefab's own position when none
		/// was spawned. deathBoundPos does the same for the death box.
		/// </summary>
		void recycleBoundPos () {
			if (playerPrefab != null) {
				recycleBound.center = playerPrefab.transform.position;
			} else {
				recycleBound.center = playerObj.transform.position;
			}
		}

		void deathBoundPos () {
			if (playerPrefab != null) {
				deathBounds.center = playerPrefab.transform.position;
			} else {
				deathBounds.center = playerObj.transform.position;
			}
		}

		void destroyCharacter () {
			Destroy (playerPrefab);
		}

        void setSpeed () {
            // Speed climbs by acceleration per second until it passes maxSpeed, so it can
            // overshoot by one step. With a max of 10, speed 9.99, acceleration 1 and a 0.02 step,
            // it ends at 10.01 and stays there.
            if (speed <= maxSpeed)
            {
                speed += acceleration * Time.deltaTime;
            }
            else
            {
                return;
            }
        }

        void checkHealth () {
            // The status check keeps GameOver from being called again on later frames once health
            // has reached zero.
            if (scoreInfo().healthPercent <= 0f)
            {
                if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
                {
                    GameManager.Instance.GameOver();
                }
            }

            if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
            {
                running = true;
            }
            else
            {
                running = false;
            }
        }

        //Public functions to reset level
        public void ResetLevel () {
			GameManager.Instance.UnPause ();
            StartCoroutine (resetHandler ());
        }

		public void ResetGame () {
            ResetLevel ();
		}

        /// <summary>
        /// Speeds the world up for a fast reset: speed 25 and time scale 10 for 5 scaled seconds,
        /// about half a real second. It then restores time and speed and starts a new game.
        /// </summary>
        IEnumerator resetHandler () {
            speed = 25f;
            Time.timeScale = 10;
            yield return new WaitForSeconds(5);
            Time.timeScale = 1;
            speed = initSpeed;
            newGame();
            // Distance is zeroed only after the new game starts.
            distance = 0;
        }

        //Public functions of GameEvents
        public virtual void BeforeGameStart() {
            // Status goes through the event system. OnBeforeGameStart, subscribed in OnEnable, is
            // what sets GameManager's status.
            EventSystemManager.TriggerEvent ("BeforeGameStart");
		}

		public virtual void GameInProgress() {
            EventSystemManager.TriggerEvent ("GameInProgress");
		}

		public virtual void GameOver() {
            EventSystemManager.TriggerEvent ("GameOver");
		}

		public virtual void PlayerMistake() {
			// This manager subscribes no handler of its own for Mistake.
			EventSystemManager.TriggerEvent ("Mistake");
		}

		//Private functions of GameEevents to set correct status
		void OnGameInProgress()
		{
			// Throws when no GameManager is in the scene.
			if (GameManager.Instance != null) {
				GameManager.Instance.SetNewStatus (GameManager.GameStatus.GameInProgress);
			} else {
				throw new Exception ();
			}
		}

		void OnGameOver()
		{
			if (GameManager.Instance != null) {
				UnityEngine.Debug.Log ("Game Over");
				GameManager.Instance.SetNewStatus (GameManager.GameStatus.GameOver);
			} else {
				throw new Exception ();
			}
		}

		void OnBeforeGameStart()
		{
			if (GameManager.Instance != null) {
					GameManager.Instance.SetNewStatus (GameManager.GameStatus.BeforeGameStart);
				} else {
					throw new Exception ("GameManager instance is null, add GameManager prefab to the scene");
				}
		}

        //Custom Level Manager Functions

        public virtual void TransitionStartTrigger()
        {
            // Listeners are invoked only if at least one is attached; otherwise a message is
            // logged. The other three triggers follow the same pattern.
            if (transitionStartEvent != null)
            {                
                transitionStartEvent();
            }
            else
            {
                UnityEngine.Debug.Log("Level Manager Delegate Instance is null");
            }
        }

        public virtual void TransitionEndTrigger()
        {
            if (transitionEndEvent != null)
            {
                transitionEndEvent();
            }
            else
            {
                UnityEngine.Debug.Log("Level Manager Delegate Instance is null");
            }
        }

        public virtual void SpawnerStartTrigger()
        {
            if (spawnerStartEvent != null)
            {
                spawnerStartEvent();
            }
            else
            {
                UnityEngine.Debug.Log("Level Manager Delegate Instance is null");
            }
        }

        public virtual void SpawnerEndTrigger()
        {
            if (spawnerEndEvent != null)
            {
                spawnerEndEvent();
            }
            else
            {
                UnityEngine.Debug.Log("Level Manager Delegate Instance is null");
            }
        }

        void sendRunningTime()
        {
            GameManager.Instance.TimeSinceStartedRunning = runningTime;
        }

        public virtual bool CheckRecycleCondition(Bounds objectBounds, float destroyDistance)
        {
            // Bounds is a struct, so this copy grows without changing recycleBound. Each axis
            // extent gains destroyDistance, so extents of 10 become 15.
            Bounds input = recycleBound;
            input.extents += Vector3.one * destroyDistance;
            // Returns true, meaning recycle, only when the object lies entirely outside the
            // enlarged box.
            if (objectBounds.Intersects(input))
            {
                return false;
            }
            return true;
        }

        public Score score { get; private set; }

        public Inventory inventory
        {
            get
            {
                return playerInventory;
            }
        }

        public void newGame()
        {
            // Relies on the Bus singleton and on the inventory's active skin being present.
            SolviTro.Player.Bus.Instance.passengerReset();
            // A new Score built from the constants replaces the previous one.
            score = new Score(scoreConstants);
            SolviTro.Player.Bus.Instance.GetComponent<MeshFilter>().mesh = playerInventory.activeSkin.mesh;
            SolviTro.Player.Bus.Instance.GetComponent<MeshRenderer>().material = playerInventory.activeSkin.mat;
        }

        /// <summary>
        /// score is set in newGame, which Start calls before the first Update.
        /// </summary>
        public ScoreInfo scoreInfo()
        {
            return score.getInfo();
        }
	}
}
