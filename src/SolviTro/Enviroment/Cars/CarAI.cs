using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SolviTro.Enviroment.Cars
{
    /// <summary>
    /// Car behaviour is held on a state stack. The top entry is the active state, and Normal is
    /// always the base.
    /// </summary>
    public class CarAI : MonoBehaviour
    {
        // Car lanes
        public enum CarLane
        {
            Left = 0,
            Center = 1,
            Right = 2
        }

        // States that this Car can be in
        public enum CarState
        {
            Slow = 0,
            Normal = 1,
            Fast = 2,
            LaneSwitching = 3
        }

        public CarLane currentLane = CarLane.Center;
        /// <summary>
        /// Never left empty by OnEnable or ClearState, because Peek in Update would throw on an
        /// empty stack.
        /// </summary>
        private Stack<CarState> stateStack;
        private bool stateInitialized = false;

        private QuadrantRadar radar;
        private int numLeftLaneChanges;
        private int numRightLaneChanges;

        //Timers
        private float timeInState = 0;
        private bool isSwitchingLanes;

        public Light leftBlinker;
        public Light rightBlinker;

        private Rigidbody rb;

        /// <summary>
        /// Radar quadrant indices treated as blocking a move to the left or to the right.
        /// </summary>
        private int[] leftClosedQuadrants = { 5, 6 };
        private int[] rightClosedQuadrants = { 1, 2 };

        public float switchLaneTime = 2;
        private float timeToChangeState = 0;
        public float accellerationTimer = 3;
        public float timeInSlowState = 1;
        public float maxTimeInFastState = 2;
        private float timeOfLastFastState = 0;
        /// <summary>
        /// Passed to initSwitchLaneState.
        /// </summary>
        private float maxTimeInLaneSwitchState = 5;

        // For testing purposes only
        [Space(15)]
        [Header("Testing purposes only")]
        [Tooltip("This is a place for testing, only one boolean, should be checked at once")]
        public bool radarSweep, pushLaneSwitchState, pushPassState, pushSlowState, pushNormalState, pushFastState, checkBlocked, testState;


        #region Speed Control Variables
        float curVarySpeedTimer;
        public float varySpeedTimer = 1f;

        float aggression = .2f;

        public Vector3 normalCarSpeed = new Vector3(0, 0, 0);

        public Vector3 slowCarSpeed = new Vector3(0, 0, 0);
        public Vector3 fastCarSpeed = new Vector3(0, 0, 0);
        #endregion

        
        /// <summary>
        /// This function peeks at the top of the stack to see the recent state the Ai is in. 
        /// </summary>
        /// <value></value>
        public CarState CurrentState
        {
            get { return stateStack.Peek(); }
        }

        /// <summary>
        /// This function returns the current AI aggression level based on the AgressionLevel.
        /// </summary>
        /// <value></value>
        public float AgressionLevel
        {
            get { return aggression; }
        }

        /// <summary>
        /// This function gets the current lane the Ai is one. 
        /// </summary>
        /// <value></value>
        public CarLane Lane
        {
            get { return currentLane; }
            set { currentLane = value; }
        }

        /// <summary>
        /// This function sets up the AI car. 
        /// </summary>
        protected virtual void Awake()
        {
            stateStack = new Stack<CarState>();
            // Get Components
            rb = GetComponent<Rigidbody>();
            radar = GetComponentInChildren<QuadrantRadar>();

            if (rb == null)
            {
                enabled = false;
                Debug.LogWarning("CarAI cannot run properly without Rigidbody component");
            }

            if (radar == null)
            {
                enabled = false;
                Debug.LogWarning("CarAI cannot run properly without QuadrantRader script");
            }

            // Initialize State
            stateStack.Push(CarState.Normal);
        }

        /// <summary>
        /// Sets its state stack to normal. 
        /// </summary>
        /// <returns></returns>
        private void OnEnable()
        {
            stateStack.Clear();
            stateStack.Push(CarState.Normal);
        }


        /// <summary>
        /// Runs a method based on the most recent state in the stack state. 
        /// </summary>
        void Update()
        {
            // Testing
            if (testState)
            {
                testState = false;
                TestCode();
            }

            // Run state
            switch (stateStack.Peek())
            {
                case CarState.Normal:
                    NormalState();
                    break;
                case CarState.LaneSwitching:
                    LaneSwitchingState();
                    break;
                case CarState.Slow:
                    SlowState();
                    break;
                case CarState.Fast:
                    FastState();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pushes the state onto the stack. 
        /// </summary>
        /// <param name="newState"></param>
        public void PushState(CarState newState)
        {
            // timeInState is only initialised when it holds -1, the value InitStateTime returns
            // for LaneSwitching.
            if (timeInState == -1)
            {
                timeInState = InitStateTime(newState);
            }

            // Clearing the flag makes the new top state run its init on the next tick.
            stateInitialized = false;
            stateStack.Push(newState);
        }

        /// <summary>
        /// Pops the most recent state on the stack. 
        /// </summary>
        public void PopState()
        {
            stateInitialized = false;
            // Popping the last entry leaves the stack empty, so Peek would throw. Callers must
            // keep Normal underneath.
            stateStack.Pop();
        }

        /// <summary>
        /// Clears the stack to the base state of normal. 
        /// </summary>
        public void ClearState()
        {
            stateStack.Clear();
            stateStack.Push(CarState.Normal);
        }


        /// <summary>
        /// Function that allows to check if the Ai is blocked in the lane directly in front of the bus.
        /// </summary>
        /// <returns></returns>
        private bool[] FrontBlocked()
        {
            bool[] frontBlocked = new bool[3];
            // Front check
            List<GameObject> carsInQuadrant = radar.Sweep(90, Radar.Side.Front, radar.radius + 2, true);
            if (carsInQuadrant != null)
            {
                foreach (GameObject i in carsInQuadrant)
                {
                    CarAI AI = i.GetComponent<CarAI>();
                    switch (AI.Lane)
                    {
                        case CarLane.Left:
                            frontBlocked[0] = true;
                            break;
                        case CarLane.Center:
                            frontBlocked[1] = true;
                            break;
                        case CarLane.Right:
                            frontBlocked[2] = true;
                            break;
                    }
                }
            }
            return frontBlocked;
        }

        /// <summary>
        /// Fucntion that returns the status of the Ai is it's neightboring lanes, left or right. 
        /// </summary>
        /// <returns></returns>
        private bool[] BlockedLanes()
        {
            radar.FireRadar();
            var occupiedIndices = radar.GetOccupiedQuadrants();
            bool[] leftRight = new bool[2];

            // Index 0 is the left neighbour and index 1 is the right neighbour.
            if (isLaneBlockedRelative(occupiedIndices, CarLane.Left))
                leftRight[0] = true;

            if (isLaneBlockedRelative(occupiedIndices, CarLane.Right))
                leftRight[1] = true;

            return leftRight;
        }

        /// <summary>
        /// This function determines the current lanes in a Ai. 
        /// </summary>
        /// <param name="occQuadrants"></param>
        /// <param name="lane"></param>
        /// <returns></returns>
        private bool isLaneBlockedRelative(List<int> occQuadrants, CarLane lane)
        {
            // From an edge lane, the side off the road always counts as blocked. Otherwise a side
            // is blocked if any of its quadrants is occupied.
            if (currentLane == CarLane.Left)
            {
                if (lane == CarLane.Left)
                {
                    return true;
                }
                else if (lane == CarLane.Right)
                {
                    foreach (int i in occQuadrants)
                    {
                        for (int j = 0; j < rightClosedQuadrants.Length; ++j)
                        {
                            if (i == rightClosedQuadrants[j])
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (currentLane == CarLane.Center)
            {
                if (lane == CarLane.Left)
                {
                    foreach (int i in occQuadrants)
                    {
                        for (int j = 0; j < leftClosedQuadrants.Length; ++j)
                        {
                            if (i == leftClosedQuadrants[j])
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (lane == CarLane.Right)
                {
                    foreach (int i in occQuadrants)
                    {
                        for (int j = 0; j < rightClosedQuadrants.Length; ++j)
                        {
                            if (i == rightClosedQuadrants[j])
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                if (lane == CarLane.Right)
                {
                    return true;
                }
                else if (lane == CarLane.Left)
                {
                    foreach (int i in occQuadrants)
                    {
                        for (int j = 0; j < leftClosedQuadrants.Length; ++j)
                        {
                            if (i == leftClosedQuadrants[j])
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This function slows down the cars found behind this car. 
        /// </summary>
        private void CheckBack()
        {
            // A narrow 5-degree arc behind the car, reaching 5 units past the radar radius.
            List<GameObject> carsInQuadrant = radar.Sweep(5, Radar.Side.Back, radar.radius + 5, true);
            if (carsInQuadrant != null)
            {
                foreach (GameObject i in carsInQuadrant)
                {
                    CarAI AI = i.GetComponent<CarAI>();
                    if (AI.CurrentState != CarState.Slow)
                    {
                        AI.PushState(CarState.Slow);
                    }
                    // Applied every call, even to cars that are already slow.
                    AI.rb.AddForce(slowCarSpeed * 1.2f, ForceMode.Force);
                }
            }
        }

        /// <summary>
        /// We determine the specified time the car should be in each state. 
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private float InitStateTime(CarState state)
        {
            // Normal never times out. Fast and Slow last 4 seconds. LaneSwitching returns -1, the
            // value PushState checks for.
            float initTime = -1;
            switch (state)
            {
                case CarState.Normal:
                    initTime = float.MaxValue;
                    break;
                case CarState.Fast:
                    initTime = 4f;
                    break;
                case CarState.Slow:
                    initTime = 4f;
                    break;
                case CarState.LaneSwitching:
                    initTime = -1;
                    break;
                default:
                    initTime = float.MaxValue;
                    break;
            }

            return initTime;
        }

        private CarState ChooseRandomState()
        {
            // Draws 0 to 7. 0-2 gives Slow (3/8), 3-5 gives LaneSwitching (3/8), 7 gives Fast
            // (1/8), and 6 stays Normal (1/8).
            int val = UnityEngine.Random.Range(0, 8);
            CarState state = CarState.Normal;

            // slow
            if (val < 3)
            {
                state = CarState.Slow;
            }
            // Lane switching
            else if (val < 6)
            {
                state = CarState.LaneSwitching;
            }
            // Fast
            else if (val == 7)
            {
                state = CarState.Fast;
            }
            return state;
        }

        private void NormalState()
        {
            if (!stateInitialized)
            {
                initNormalState();
            }
            // Any failure adding the force is logged instead of stopping Update.
            try
            {
                rb.AddForce(normalCarSpeed, ForceMode.Force);
            }
            catch
            {
                Debug.Log("CarAI: Force not added | " + gameObject.name);
            }
        }


        private void initNormalState()
        {
            timeInState = 0;
            stateInitialized = true;
            // Picks a random dwell between 5 and 10 seconds.
            timeToChangeState = UnityEngine.Random.Range(5f, 10);
        }

        /// <summary>
        /// Function that chooses to switch lanes randomly i.e left lane gets switch and changes the bus car to the right position. 
        /// </summary>
        private void LaneSwitchingState()
        {
            // Swap Lanes only when we arent already swapping
            if (!stateInitialized)
            {
                initSwitchLaneState(maxTimeInLaneSwitchState);
            }

            // After done swapping change state
            if (!isSwitchingLanes)
            {
                // Pops once the SwitchLanes coroutine has cleared isSwitchingLanes.
                PopState();
            }
        }

        private void initSwitchLaneState(float timeForState)
        {
            isSwitchingLanes = true;
            stateInitialized = true;

            bool[] leftRight = BlockedLanes();

            // If middle lane is the only one available, slow down or speed up depending on what is in front
            if (leftRight.All(x => x))
            {
                // No lane switch runs, so the flag is cleared here instead of by SwitchLanes.
                isSwitchingLanes = false;
                if (radar.IsFront(10, true))
                {
                    PopState();
                    PushState(CarState.Slow);
                }
                else
                {
                    PushState(CarState.Fast);
                }
                
            }
            else
            {
                CarLane carDesiredLane = LaneSwitchDecision(leftRight);

                StartCoroutine(SwitchLanes(carDesiredLane));
            }
        }

        /// <summary>
        /// Function return the existing lanes to swtich lane values in the switchLanes Function. 
        /// </summary>
        /// <param name= "leftRight"></param>
        /// <returns></returns>
        private CarLane LaneSwitchDecision(bool[] leftRight)
        {
            // If left blocked then we have to go right
            // Else if right blocked we have to go left
            // Else we can go either way

            // Decide whether we can go left or right first
            if (numLeftLaneChanges % 2 == 0)
            {
                if (!leftRight[0])
                {
                    numLeftLaneChanges++;
                    return CarLane.Left;
                }
                else if (!leftRight[1])
                {
                    numRightLaneChanges++;
                    return CarLane.Right;
                }
            }
            else
            {
                if (!leftRight[1])
                {
                    numRightLaneChanges++;
                    return CarLane.Right;
                }
                else if (!leftRight[0])
                {
                    numLeftLaneChanges++;
                    return CarLane.Left;
                }
            }

            return CarLane.Center;
        }

        /// <summary>
        /// This function allows the Ai bus to switch lines when need through the use of traffic rules. 
        /// </summary>
        /// <param name="lane"></param>
        /// <returns></returns>
        private IEnumerator SwitchLanes(CarLane lane)
        {
            float offsetX = 2;
            bool enterLoop = false;

            // Targets are 2 units either side of the current x. With Center, no move happens but
            // isSwitchingLanes is still cleared.
            if (lane == CarLane.Left)
            {
                offsetX = transform.position.x - 2;
                enterLoop = true;
            }


            if (lane == CarLane.Right)
            {
                offsetX = transform.position.x + 2;
                enterLoop = true;
            }

            Vector3 newPos = new Vector3();

            while (enterLoop)
            {
                // Get distance in front
                newPos.Set(offsetX, transform.position.y, transform.position.z + normalCarSpeed.z * Time.deltaTime);

                // Each frame covers 5% of the remaining distance and moves forward by the normal
                // speed, so the approach eases in.
                transform.position = Vector3.Lerp(transform.position, newPos, 0.05f);

                Debug.DrawLine(transform.position, newPos, Color.green);

                yield return null;

                // Finishes once x is within 0.01 of the target.
                if (transform.position.x <= offsetX + .01f && transform.position.x >= offsetX - .01f)
                {
                    break;
                }
            }

            // Change Lane
            if (lane == CarLane.Left)
            {
                // Relies on the enum order Left=0, Center=1, Right=2, so moving left decreases the
                // value.
                currentLane--;

            }

            if (lane == CarLane.Right)
            {
                currentLane++;

            }


            isSwitchingLanes = false;
        }

        /// <summary>
        /// Simple way to blink blinkers 
        /// </summary>
        /// <param name="lane"></param>
        /// <returns></returns>
        private IEnumerator CarBlinker(CarLane lane)
        {
            bool blinkerOn = true;
            float time = 0;
            float timeBetweenBlinks = .5f;
            // Any lane other than Left uses the right blinker.
            var blinkLight = (lane == CarLane.Left) ? leftBlinker : rightBlinker;

            // Flips every 0.5 seconds and ends when the lane switch finishes, always leaving the
            // light off.
            while (true)
            {
                time += Time.deltaTime;
                if (time > timeBetweenBlinks)
                {
                    time = 0;
                    blinkerOn = !blinkerOn;
                }
                blinkLight.enabled = blinkerOn;
                if (!isSwitchingLanes)
                    break;

                yield return null;
            }
            Debug.Log("Exit Blinker");
            blinkLight.enabled = false;
        }

        private void SlowState()
        {
            if (!stateInitialized)
            {
                stateInitialized = true;
                timeInState = 0;
            }
            timeInState += Time.deltaTime;

            if (timeInState > timeInSlowState)
            {
                timeInState = 0;

                // Clearing and pushing Normal restores the base state, and the new Normal runs its
                // init on the next tick.
                stateStack.Clear();
                PushState(CarState.Normal);
            }

            // Check if the car in the back is a bus, if it is then we want to force the bus down
            CheckBack();

            rb.AddForce(slowCarSpeed);
        }

        private void FastState()
        {
            // When something is within 5 units ahead, the stack becomes Normal with Slow on top.
            if (radar.IsFront(5f, true))
            {
                stateStack.Clear();
                PushState(CarState.Normal);
                PushState(CarState.Slow);
            }




            Vector3 targetSpeed = Vector3.Lerp(rb.velocity, fastCarSpeed, .65f);

            // Change speed every varySpeedTimer seconds
            curVarySpeedTimer += Time.deltaTime;
            if (curVarySpeedTimer > varySpeedTimer)
            {
                // This drifts the shared fastCarSpeed field by up to ±5 per interval, and the
                // changes accumulate.
                fastCarSpeed.z += UnityEngine.Random.Range(-5f, 5f);
                curVarySpeedTimer = 0;
            }

            // This variable is to give the bus time to go to a new state
            timeInState += Time.deltaTime;
            // Pops back to the state below after maxTimeInFastState seconds.
            if (timeInState > maxTimeInFastState)
            {
                PopState();
                timeInState = 0;
            }

            rb.AddForce(targetSpeed);
        }

        

        // --- Testing Code ---
        private void TestCode()
        {
            if (pushLaneSwitchState)
            {
                // Make sure we arent already switching lanes before forcing state
                if (!isSwitchingLanes)
                {
                    PushState(CarState.LaneSwitching);
                }
            }
            else if (pushSlowState)
            {
                PushState(CarState.Slow);
            }
            else if (pushNormalState)
            {
                PushState(CarState.Normal);
            }
            else if (pushFastState)
            {
                PushState(CarState.Fast);
            }
            else if (checkBlocked)
            {
                bool[] blocked = FrontBlocked();
                if (blocked[0])
                {
                    Debug.Log("Front Left Blocked");
                }

                if (blocked[1])
                {
                    Debug.Log("Front center Blocked");
                }

                if (blocked[2])
                {
                    Debug.Log("Front Right Blocked");
                }
            }
            else if (radarSweep)
            {
                var carsBehind = radar.Sweep(5, Radar.Side.Back, true);

                foreach (var i in carsBehind)
                {
                    Debug.Log(i.name);
                }
            }
        }

    }

}
