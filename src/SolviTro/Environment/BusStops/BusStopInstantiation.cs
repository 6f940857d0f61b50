using UnityEngine;
using System.Collections.Generic;
using SolviTro.Tools.Spawners;
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Player;
using System;

namespace SolviTro.Environment.BusStops
{
    /// <summary>
    /// Stops are picked from the pool by a "BusStop" key plus the colour's number, so the pool
    /// needs one entry per colour.
    /// </summary>
    [RequireComponent(typeof(MutiplePooling))]  
    public class BusStopInstantiation : Spawner
    {
        private Bus bus;
        public int numberOfBusStopSpawns = 2;
        public float spawnDistance;
        private Vector3 spawnLocation;
        public Transform[] busStopSpawnLocations;
        private List<GameObject> stopList = new List<GameObject>();
        private int stopCount;
        /// <summary>
        /// The capacity used for fill percentages, e.g. 16 passengers gives 0.8.
        /// </summary>
        private int maxPassengers = 20;
        private bool isTransitionOn = false;

        [Header("Timing variables")]
        public float timeWithMaxPassengersCap = 5;
        public float overSeventyPercentTimeCap = 15f;
        public float betweenSeventyFivetyPercCap = 20;
        public float lowerThanTwentyFivePercCap = 25;
        public float betweenTwentyFiveFivetyPercCap = 30;

        [Space(5)]
        [Header("Debug Logs Switch")]
        public bool debug = false;
        public float timer = 2f;

        /// <summary>
        /// Needs an object tagged "Player" with a Bus component, plus two scene objects with the
        /// exact names below. Otherwise the spawn array keeps null entries.
        /// </summary>
        protected override void Awake()
        {
            objPool = GetComponent<MutiplePooling>();
            //Grab the Bus from the Scene so we can access the Passengers in it
            GameObject BusObj = GameObject.FindGameObjectWithTag("Player");
            bus = BusObj.GetComponent<Bus>();
            //We then initialize busStopSpawnLocations to the numberOfBusStopSpawns
            busStopSpawnLocations = new Transform[numberOfBusStopSpawns];
            //We then link the spawn locations to our objects in the scene.
            GameObject BusStopLeftSpawn = GameObject.Find("LeftBusStopSpawn");
            GameObject BusStopRightSpawn = GameObject.Find("RightBusStopSpawn");

            //First error check to make sure the bus stop spawn locations are not null in the scene. 
            if (BusStopLeftSpawn == null || BusStopRightSpawn == null)
            {
                Debug.LogError("Spawn for left and/or right bus stop was not found");
            }
            else
            {
                // Index 0 and 1 are what busStopDebug prints as left and right.
                busStopSpawnLocations[0] = BusStopLeftSpawn.transform;
                busStopSpawnLocations[1] = BusStopRightSpawn.transform;
            }
        }
	
		// Update is called once per frame
		void Update () {
            // We use this script to randomly spawn bus stops with a the add onto.
            // We cannot spawn if our timer is 0 or less and this is based from when the pipes are still active.
            timer -= Time.deltaTime;
            // Spawning stops while the level's spawner-end event is in force. The timer keeps
            // running down, so a stop can appear right after the start event.
            if (timer <= 0 && !isTransitionOn)
            {
                SpawnBusStop();
                //We reset the timer which we use depending on the amount of passengers we have in the bus. 
                timer = Timer();
            }
        }

        /// <summary>
        /// We use the script in the OnEnable, so we know when to spawn og not and when the levelManger gets a Start or End Event. 
        /// </summary>
        void OnEnable()
        {
            // Requires LevelManager.Instance to exist when this enables, and the handlers must be
            // removed in OnDisable to avoid calls on a disabled spawner.
            LevelManager.Instance.spawnerStartEvent += OnSpawnerStart;
            LevelManager.Instance.spawnerEndEvent += OnSpawnerEnd;
        }

        /// <summary>
        /// Unsubscribing to the LevelManagers event handlers. 
        /// </summary>
        void OnDisable()
        {
            LevelManager.Instance.spawnerStartEvent -= OnSpawnerStart;
            LevelManager.Instance.spawnerEndEvent -= OnSpawnerEnd;
        }

        /// <summary>
        /// This function tills us when to spawn a bus stop based on the amount of passengers we have on the bus.
        /// </summary>
        /// <returns></returns>          
        protected virtual float Timer()
        {
            //Here were getting a value between zero and 1 of what percentage the bus is full.
            //So if we have ten passengers to there values to be 0.5f.
            float percFilled = (float)bus.passengerCount() / maxPassengers;

            //So we check to see if it's over 50% full.
            if (percFilled > 0.5f)
            {
                //We check to see if it's over 75% full
                if (percFilled > 0.75f)
                {
                    //We return a higher time that a new stop will spawn. 
                    return overSeventyPercentTimeCap;

                }
                else
                {
                    //We return a relativly lower time that a new stop will spawn. 
                    return betweenSeventyFivetyPercCap;
                }
                //We check to see if it's less that 25% full.
            }
            else if (percFilled < 0.25f)
            {
                //We return a low time that a new stop would spawn. 
                return lowerThanTwentyFivePercCap;
            }
            else
            {
                //We return the default time that a new stop will spawn if it between 25-50%
                return betweenTwentyFiveFivetyPercCap;
            }
        }

        /// <summary>
        /// This function determines what color a bus stop will be.
        /// </summary>
        /// <returns></returns>
        private PassengerType StopSelection()
        {
            // We determine the amount of passengers are currently on the bus.
            float passengers = bus.passengerCount();
            // We create a ratio for the percentage of passenger we have in the bus.
            float allAvailPassengers = 100 / passengers;
            // We get the relative percentages for each color.
            float orangePercInBus = allAvailPassengers * bus.passengerCount(PassengerType.Orange);
            // Each value is that colour's share of the bus in percent. With 10 passengers each
            // passenger counts 10, so 4 orange gives 40.
            float purplePercInBus = allAvailPassengers * bus.passengerCount(PassengerType.Purple);
            float greenPercInBus = allAvailPassengers * bus.passengerCount(PassengerType.Green);
            float yellowPercInBus = allAvailPassengers * bus.passengerCount(PassengerType.Yellow);
            // This first check is to see if the amount of passengers in the bus is zero. 
            // If it is zero we give the stop a default random color.
            if (passengers == 0)
            {
                // The int overload excludes the upper bound, so this yields enum values 1 to 4.
                return (PassengerType)UnityEngine.Random.Range(1, 5);
            }
            // We check to see if any of the colors is not within Reason. 
            // This is no color is not be spawned if it gets to a point when it's completly empty of that given color. 
            // Teaching the player to continue to fill up both color passengers.
            while (orangePercInBus < 15 || purplePercInBus < 15 || greenPercInBus < 15 || yellowPercInBus < 15)
            {
                while (orangePercInBus < 15)
                {
                    orangePercInBus += 1f;
                    purplePercInBus -= 0.33333334f;
                    greenPercInBus -= 0.33333334f;
                    yellowPercInBus -= 0.33333334f;
                }

                while (purplePercInBus < 15)
                {
                    orangePercInBus -= 0.33333334f;
                    purplePercInBus += 1;
                    greenPercInBus -= 0.33333334f;
                    yellowPercInBus -= 0.33333334f;
                }

                while (greenPercInBus < 15)
                {
                    orangePercInBus -= 0.33333334f;
                    purplePercInBus -= 0.33333334f;
                    greenPercInBus += 1f;
                    yellowPercInBus -= 0.33333334f;
                }

                while (yellowPercInBus < 15)
                {
                    orangePercInBus -= 0.33333334f;
                    purplePercInBus -= 0.33333334f;
                    greenPercInBus -= 0.33333334f;
                    yellowPercInBus += 1f;
                }
            }

            // Because the shares sum to 100, the warm branch is taken with probability equal to
            // the orange and purple share. For example, 40 + 20 means 60%.
            float randFirstCheck = UnityEngine.Random.Range(0f, 100f);
            //Using that relative random number between 0 and 100 we check to see if the random is less than or
            //equal to one of the desierable rate we discovered earlier.
            // This is a first level check to see if we will spawn a warm transition stop or a cool transtition stop.
            if (randFirstCheck < (orangePercInBus + purplePercInBus))
            {
                //If this condition is true then it will spawn a warm based transition stop.
                //We do another check on the warm based transition stop see if that will spawn either a Orange or a 
                //Purple stop.
                float randSecondCheckWarm = UnityEngine.Random.Range(0f, orangePercInBus + purplePercInBus);
                // Inside the warm branch, orange wins in proportion to its part of the warm total.
                if (randSecondCheckWarm < orangePercInBus)
                {
                    // Orange Stop Spawned
                    return PassengerType.Orange;
                }
                else
                {
                    // Purple Stop Spawned
                    return PassengerType.Purple;
                }
            }
            else
            {
                // If the first check is not true then we go into the cool based color stops, greenPercInBus and
                // yellowPercInBus being the desired color.
                if (UnityEngine.Random.Range(0f, greenPercInBus + yellowPercInBus) < greenPercInBus)
                {
                    // Green Stop Spawned
                    return PassengerType.Green;
                }
                else
                {
                    // Yellow Stop spawned
                    return PassengerType.Yellow;
                }
            }
        }

        /// <summary>
        /// This is how we spawn bus stops. 
        /// </summary>
        public void SpawnBusStop()
        {
            //We get a random number between zero and one and use that for a random spawn location around the bus.
            //So the buses can be spawned on either side.
            int randomStopSpawn = UnityEngine.Random.Range(0, 2);
            //We initalize the position to one of the two spawn locations around the bus. 
            Vector3 position = busStopSpawnLocations[randomStopSpawn].position;
            //Call the virtual spawning function and store the and instantaite the game object with busStop.
            GameObject busStop = Spawn(position);

            //Debugging for looking at what random spawn Locaiton we spawned a bus stop, and what object is was.
            if (debug && busStop != null)
            {
                Debug.Log("New Stop: " + busStop.transform.position);
            }
            // Spawn returns null while the game is not in progress, during the initial delay, when
            // spawning is off, or when the pooled object has no BusStop. The stop is then skipped
            // without being counted.
            if (busStop == null)
            {
                return;
            }
            if (busStop.GetComponent<PoolableObj>() == null)
            {
                throw new Exception(gameObject.name + " is trying to spawn object that don't have PoolableObj Component!");
            }
            // Getting the instantiated stops transform component and setting the position, 
            // Also setting its roatationas well as to rotae them towards the bus as there are long rectangular materials.
            busStop.transform.position = position;
            // This overrides the yaw that Spawn set, so the spawn transform's rotation is what the
            // stop ends up with.
            busStop.transform.rotation = busStopSpawnLocations[randomStopSpawn].rotation;
            if (debug)
            {
                busStopDebug(randomStopSpawn, busStop, position);
            }
            //To keep track of the bus stops that have been instaniated we add them to a list.
            stopList.Add(busStop);
            //We keep a count of the stops that have been spawned to delete in groups.
            stopCount++;
        }

        /// <summary>
        /// This function is called from the SpawnBus Stop to call the bus stop functions and details. Such as the position,
        /// color, and whether it's activly spawning.
        /// </summary>
        /// <param name ="pos"></param>
        /// <param name = "triggerActivation"></param>
        /// <returns></returns>
        public override GameObject Spawn(Vector3 pos, bool triggerActivation = true)
        {
            //Making sure the game is spawning game objects and that the game is in progress
            if (onlywhenGameInProgress && (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress))
            {
                return null;
            }
            //Making sure that bus stops cannot spawn if the pipes are not completley down.
		    if (Time.time - startTime < initDelay || !spawning)
		    {
			    return null;
            }
            //Calling the init with gets the given passenger from the stop class and also instantiates the pooled game object. 
            GameObject o = InitBusStop();

            if (!o)
            {
                return null;
            }
            
            // With perserveRatio set, only minSize.x and maxSize.x are used, giving a uniform
            // scale.
            Vector3 size;
            //We check to see if the perserver the ratio.
            if (!perserveRatio)
            {
                //If we do not preserver the ratio we set the size to a random number between our min and max size.
                size = new Vector3(UnityEngine.Random.Range(minSize.x, maxSize.x), UnityEngine.Random.Range(minSize.y, maxSize.y), UnityEngine.Random.Range(minSize.z, maxSize.z));
            }
            else
            {
                //We set the size to a ratio of 1.
                size = Vector3.one * UnityEngine.Random.Range(minSize.x, maxSize.x);
            }
            o.transform.localScale = size;
            o.transform.position = pos;
            float eulerYAxisrotation;
            // We check to see if the x posititon is less than or greater than zero to correctly flip the bus stop to face the bus.
            if (pos.x < 0)
            {
                eulerYAxisrotation = 90;
            }
            else
            {
                eulerYAxisrotation = -90;
            }
            o.transform.eulerAngles = new Vector3(UnityEngine.Random.Range(minRotation.x, maxRotation.x), eulerYAxisrotation, UnityEngine.Random.Range(minRotation.z, maxRotation.z));

            // Activated before TriggerOnSpawnComplete, so completion handlers see an active
            // object.
            o.gameObject.SetActive(true);
            //We check to see if the game object has a poolable component and notify it that spawning is complete.
            if (triggerActivation && o.GetComponent<PoolableObj>() != null)
            {
                o.GetComponent<PoolableObj>().TriggerOnSpawnComplete();
            }


            return o;

        }

        /// <summary>
        /// This function picks the stop color and takes a matching bus stop from the object pool.
        /// </summary>
        /// <returns></returns>
        private GameObject InitBusStop()
        {
            // We call our stop selection function to determine our color.

            PassengerType passenger = StopSelection();
            // We get the pooled gameobject from the object pooling system.
            GameObject o = objPool.GetPooledGameObj("BusStop" + (int)passenger);
            // We call the stop class and set the Type.
            var stop = o.GetComponent<BusStop>();

            if (stop)
            {
                // A reused pooled stop keeps the type from its first use, because BusStop.Type
                // only accepts one assignment.
                stop.Type = passenger;
            }
            else
            {
                return null;
            }
            
            //Check to make sure the pooled object has a PoolableObj component. 
            if (o.GetComponent<PoolableObj>() == null)
            {
                throw new Exception(gameObject.name + " is trying to spawn objects that do not have poolableObj component.");
            }
            return o;
        }

        /// <summary>
        /// This function subscribes and marks that bus stops can be spawned again.
        /// </summary>
        public virtual void OnSpawnerStart()
        {
            isTransitionOn = false;
        }

        /// <summary>
        /// This function subscribes and marks that no bus stops should be spawned. 
        /// </summary>
        public virtual void OnSpawnerEnd()
        {
            isTransitionOn = true;
        }

        private void busStopDebug(int busStopLocation, GameObject currBusStop, Vector3 spawnlocation)
        {
            // Quick debug script that prints both the left and right stop with their spawn location and the object.
            if (busStopLocation == 0)
            {
                Debug.Log("Left Bus Stop Location: " + spawnlocation + ", Object: " + currBusStop);
            }
            else
            {
                Debug.Log("Right Bus Stop Location: " + spawnlocation + ", Object: " + currBusStop);
            }
        }
    }




}
