using UnityEngine;
using SolviTro.Tools.ObjectPoolSystem;

namespace SolviTro.Enviroment.Cars
{
    /// <summary>
    /// Spawns traffic cars on a timer whose interval cycles between heavy, medium and light. Only
    /// the first AIManager found stays enabled.
    /// </summary>
    [RequireComponent(typeof(MutiplePooling))]
    public class AIManager : MonoBehaviour
    {

        //Implements a singleton design pattern 
        private static AIManager instance;

        //Used to access our array of cars that we can spawn
        GameObject[] carPrefabs;

        public Transform[] laneTransforms;
        public Texture2D[] carTexColors = new Texture2D[numCarColors];

        MutiplePooling multiPool;

        /// <summary>
        /// Starts at 2 so the first NextCycle call wraps to 0, which is heavy.
        /// </summary>
        int trafficCycle = 2;
        /// <summary>
        /// These are seconds between spawns, so a smaller value means denser traffic.
        /// </summary>
        public const float heavyTraffic = 4;
        public const float mediumTraffic = 5;
        public const float lightTraffic = 7;
        public float timeBetwSpawns;
        public float trasitionCycleTime = 30;
        float trafficTimer;

        float currentTime = 0;


        /// <summary>
        /// Must match the sixteen assignments in Awake and the 15.999 bound in Update.
        /// </summary>
        public const int numCarColors = 16;

        /// <summary>
        /// This functon will return an instance of AIManger class. 
        /// </summary>
        /// <value></value>
        //Setup to return the singleton instance
        public static AIManager Instance
        {
            get
            {
                return AIManager.instance;
            }
        }

        /// <summary>
        /// Switch between traffic modes
        /// </summary>
        /// <value></value>
        float NextCycle
        {
            get
            {
                trafficCycle = (trafficCycle + 1) % 3;
                switch (trafficCycle)
                {
                    //green traffic
                    case 0:
                        return heavyTraffic;
                    //yellow traffic
                    case 1:
                        return mediumTraffic;
                    //red traffic
                    default:
                    case 2:
                        return lightTraffic;
                }
            }
        }

        /// <summary>
        /// Implements singlton for AI manger, progresses car traffic based on traffic color cycle and
        /// spawns cars in the scene. 
        /// </summary>
        void Awake()
        {
            //Find the AI Manager in the scene
            AIManager firstManager = GameObject.FindObjectOfType<AIManager>();
            //Setup for singlton and asserting one instance of AI Manager
            if (firstManager == this)
                instance = this;
            else
                enabled = false;

            // LoadAll returns an empty array rather than null when nothing is found.
            carPrefabs = Resources.LoadAll<GameObject>("prefabs/spawnables/cars");

            if(carPrefabs == null) {
                Debug.LogError("Car prefabs not found. Adress the problem");
            }

            // Set traffice qeued
            timeBetwSpawns = heavyTraffic;

            multiPool = GetComponent<MutiplePooling>();

            //Setting up car color textures.
            carTexColors[0] = Resources.Load("CarColorTextures/TEX_car05_BC_black") as Texture2D;
            carTexColors[1] = Resources.Load("CarColorTextures/TEX_car05_BC_brown") as Texture2D;
            carTexColors[2] = Resources.Load("CarColorTextures/TEX_car05_BC_gray") as Texture2D;
            carTexColors[3] = Resources.Load("CarColorTextures/TEX_car05_BC_brown") as Texture2D;
            carTexColors[4] = Resources.Load("CarColorTextures/TEX_car05_BC_black") as Texture2D;
            carTexColors[5] = Resources.Load("CarColorTextures/TEX_car05_BC_red") as Texture2D;
            carTexColors[6] = Resources.Load("CarColorTextures/TEX_car05_BC_red") as Texture2D;
            carTexColors[7] = Resources.Load("CarColorTextures/TEX_car05_BC_blue") as Texture2D;
            carTexColors[8] = Resources.Load("CarColorTextures/TEX_car05_BC_blue") as Texture2D;
            carTexColors[9] = Resources.Load("CarColorTextures/TEX_car05_BC_red") as Texture2D;
            carTexColors[10] = Resources.Load("CarColorTextures/TEX_car05_BC_blue") as Texture2D;
            carTexColors[11] = Resources.Load("CarColorTextures/TEX_car05_BC_black") as Texture2D;
            carTexColors[12] = Resources.Load("CarColorTextures/TEX_car05_BC_white") as Texture2D;
            carTexColors[13] = Resources.Load("CarColorTextures/TEX_car05_BC_red") as Texture2D;
            carTexColors[14] = Resources.Load("CarColorTextures/TEX_car05_BC_gray") as Texture2D;
            carTexColors[15] = Resources.Load("CarColorTextures/TEX_car05_BC_blue") as Texture2D;

        }


        /// <summary>
        /// Runs Traffic Color cycle and Uses multipool object pooling to spawn 
        /// cars into the traffic scene. 
        /// </summary>
        void Update()
        {
            //If we are actively spawning then loop through the transitions
            currentTime += Time.deltaTime;
            // We check to see if current time has reached the transition time. 
            if (currentTime > timeBetwSpawns)
            {
                // The timer is reset rather than reduced, so any overshoot past the interval is
                // dropped.
                currentTime = 0;

                // Grabbing the car to spawn in
                GameObject carObj = multiPool.GetPooledGameObj();
                // Truncating a float up to 15.999 gives an index from 0 to 15, each roughly
                // equally likely.
                int colorIndex = (int)UnityEngine.Random.Range(0f, 15.999f);

                // Accessing .material creates a per-car material instance, so recolouring one car
                // does not change the others.
                carObj.GetComponent<Renderer>().material.mainTexture = carTexColors[colorIndex];

                carObj.SetActive(true);
                // Each spawn adds a new AiParallax. It removes itself once the car reaches the
                // flat section.
                carObj.AddComponent<AiParallax>();
                // Lane index 0, 1 and 2 map to Left, Center and Right below. Any index above 1 is
                // treated as Right.
                int randomSegment = UnityEngine.Random.Range(0, laneTransforms.Length);
                carObj.transform.position = laneTransforms[randomSegment].position;

                // Line up the cars
                CarAI car = carObj.GetComponent<CarAI>();

                if (randomSegment == 0)
                    car.Lane = CarAI.CarLane.Left;
                else if (randomSegment == 1)
                    car.Lane = CarAI.CarLane.Center;
                else
                    car.Lane = CarAI.CarLane.Right;

            }
            
            trafficTimer += Time.deltaTime;

            //Cycle between traffic colors i.e. (heavy, medium, light traffic)
            if (trafficTimer > trasitionCycleTime)
            {
                trafficTimer = 0;
                // Changes the spawn interval every trasitionCycleTime seconds, 30 by default.
                timeBetwSpawns = NextCycle;
            }
        }
    }
}
