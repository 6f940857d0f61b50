using UnityEngine;
using SolviTro.Tools.ObjectPoolSystem;

namespace SolviTro.Spawners
{
    [RequireComponent(typeof(ResourcePooling))]
    public class RoadSpawner : Tools.Spawners.Spawner
    {
        /// <summary>
        /// Static values shared by every spawner: tiles are 20 units long and placed 4 units back
        /// in z.
        /// </summary>
        [HideInInspector]
        public static int roadLength = 20;
        [HideInInspector]
        public static int zOfst = 4;
        public static RoadSpawner Instance;

        private GameObject nextObject;

        [HideInInspector]
        public GameObject accLast;
        [HideInInspector]
        public GameObject accCurr;

        private int[] areas;
        public int curArea = 1;
        [HideInInspector]
        public int areaMin;
        [HideInInspector]
        public int areaMax;
        private int lastArea;
        private float lerpTime = 2f;
        [HideInInspector]
        public float roadLowAngle = 15;
        private bool initB = true;

        protected override void Awake()
        {
            Instance = this;

            onlywhenGameInProgress = false;

            // Placed at the far end of the initial pool, e.g. a pool of 5 gives z = 4 * 20 - 4 =
            // 76.
            transform.position = new Vector3(0, 0, (GetComponent<MutiplePooling>().poolSize - 1) * roadLength - zOfst);
            
            int index = -1;
            Object[] objs;
            // Counts area folders area0, area1 and so on until the first empty one.
            do
            {
                index++;
                objs = Resources.LoadAll(GetComponent<ResourcePooling>().resourceDir +
                         "/area" + index);
            }while(objs.Length > 0);

            // index is the first empty folder, so with area0 to area3 present the array holds 4
            // entries.
            areas = new int[index];

            for (int i = 0; i < areas.Length; i++)
            {
                areas[i] = Resources.LoadAll(GetComponent<ResourcePooling>().resourceDir +
                    "/area" + i).Length;
            }

            UpdateAreaRange();
            
            // Zero-delay Invoke defers the initial spawn until after Awake and the OnEnable
            // subscriptions.
            Invoke("SpawnRoadInit", 0f);
        }

        void OnEnable()
        {
            Environment.LevelManager.Instance.transitionStartEvent += OnTransitionStart;
            Environment.LevelManager.Instance.transitionEndEvent += OnTransitionEnd;
        }

        void OnDisable()
        {
            Environment.LevelManager.Instance.transitionStartEvent -= OnTransitionStart;
            Environment.LevelManager.Instance.transitionEndEvent -= OnTransitionEnd;
        }

        /// <summary>
        /// Pooled objects are grouped by area, so the current area covers the range from the sum of
        /// earlier area sizes up to that plus its own size, e.g. sizes 3,4,5 with area 2 give 7 to
        /// 12.
        /// </summary>
        public void UpdateAreaRange()
        {
            //Calculates the min area
            this.areaMin = 0;
            for (int x = 0; x < curArea; x++)
            {
                this.areaMin += areas[x];
            }

            //Sets the max area based on minArea
            this.areaMax = areaMin + areas[curArea];
        }

        public virtual void OnTransitionStart()
        {
            lastArea = curArea;
            // Area 0 is used while a transition is running.
            curArea = 0;
        }

        public virtual void OnTransitionEnd()
        {
            int index;
            // Picks any area except 0 and, when there is another to pick, the previous one.
            do
                index = Random.Range(1, areas.Length);
            while (index == lastArea && areas.Length > 2);

            this.curArea = index;
        }

        void Update()
        {
            UpdateAreaRange();

            // A new tile is added once the last tile has dropped a full road length behind the
            // spawner.
            if (accLast.transform.position.z <= this.transform.position.z - roadLength)
            {
                Invoke("SpawnRoad", 0f);
            }

            if (accCurr.transform.eulerAngles.x > 0)
            {
                try
                {
                    // Eases the newest tile's tilt back to flat at a rate set by its Parallax
                    // movement speed.
                    accCurr.transform.eulerAngles = new Vector3(Mathf.Lerp(accCurr.transform.eulerAngles.x, 0, -1 * accCurr.GetComponent<Environment.Parallax>().moveVector.z / 5),
                        accCurr.transform.eulerAngles.y, accCurr.transform.eulerAngles.z);
                    if (accCurr)
                    {
                        throw new System.Exception();
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(e);
                }
            }
            else
            {
                accCurr.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }

        void SpawnRoadInit()
        {
            for (int i = 0; i < GetComponent<MutiplePooling>().poolSize; i++)
            {
                accLast = Spawn(areaMin, areaMax, new Vector3(this.transform.position.x, this.transform.position.y,
                    i * roadLength - zOfst));
            }
            // The final initial tile becomes both last and current, so the tilt easing starts from
            // it.
            accCurr = accLast;
        }

        void SpawnRoad()
        {
            accCurr = Spawn(areaMin, areaMax, accLast.transform.position + new Vector3(0, 0, roadLength));
            // The new tile starts tilted by roadLowAngle and the one before it is flattened.
            accCurr.transform.eulerAngles = new Vector3(roadLowAngle, 0, 0);
            accLast.transform.eulerAngles = new Vector3(0, 0, 0);
            accLast = accCurr;
        }
        public virtual GameObject Spawn(int aS, int aF, Vector3 pos, bool triggerActivation = true)
        {
            // Returns null when spawning is blocked, so callers that use the result straight away
            // will fail.
            if (onlywhenGameInProgress && GameManager.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                return null;
            }

            //If InitDelay is still counting down, or
            //if spawning is not allowed for one reason or another
            //return null instead of spawning
            if ((Time.time - startTime < initDelay) || !spawning)
            {
                return null;
            }

            // Takes a pooled object only from the index range aS to aF.
            GameObject spawnedGameObject = GetComponent<ResourcePooling>().GetPooledGameObj(aS, aF);

            //Time to spawnGameObject
            if (spawnedGameObject == null)
            {
                //If there are no pooled game object to spawn
                return null;
            }

            //Scale our spawned GameObject
            Vector3 spawnedGameObjectScale;
            if (!perserveRatio)
            {
                //If we are scaling our gameObject
                //Randomizing each axis individually
                spawnedGameObjectScale = new Vector3(Random.Range(minSize.x, maxSize.x),
                                    Random.Range(minSize.y, maxSize.y),
                                    Random.Range(minSize.z, maxSize.z));
            }
            else
            {
                //Randomizing all axis at the same time
                //So that the ratios are the same
                spawnedGameObjectScale = Vector3.one * Random.Range(minSize.x, maxSize.x);
            }
            spawnedGameObject.transform.localScale = spawnedGameObjectScale;

            // The check comes after scaling, so the object is already changed when this throws.
            if (spawnedGameObject.GetComponent<PoolableObj>() == null)
            {
                throw new System.Exception(this.gameObject.name + " is trying to spawn objects that do not have poolableObj component.");
            }

            //Position our spawned GameObject
            spawnedGameObject.transform.position = pos;

            //Calculating our rotation
            Vector3 spawnedGameObjectRotate = new Vector3(Random.Range(minRotation.x, maxRotation.x),
                                                          Random.Range(minRotation.y, maxRotation.y),
                                                          Random.Range(minRotation.z, maxRotation.z));
            spawnedGameObject.transform.eulerAngles = spawnedGameObjectRotate;
            
            //Setting our Spawned GameObject to active
            spawnedGameObject.gameObject.SetActive(true); //If we use 'startActive' to true, 
                                                          //the gameObject won't be spawned because it'll keep repeat that the
                                                          //gameObject is already active in the pool.

            //Triggering the spawnComplete event
            //By default: with all its delay and self destruction attached
            //but can be skipped by passing triggerActivation as false
            if (triggerActivation && spawnedGameObject.GetComponent<PoolableObj>() != null)
            {
                spawnedGameObject.GetComponent<PoolableObj>().TriggerOnSpawnComplete();
            }

            return spawnedGameObject; //Returning our instance to whomever that requires that instance
        }
    }
}
