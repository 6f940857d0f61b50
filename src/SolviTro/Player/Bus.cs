using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SolviTro.Environment;
using SolviTro.Environment.BusStops;
using SolviTro.Environment.Pedestrians;
using SolviTro.Tools.Effects;
using SolviTro.UI;
using System.Collections.Generic;


namespace SolviTro.Player
{
    /// <summary>
    /// Bus driven by both AI and the players controls. This is where pedestrian pick up/drop off is handled.
    /// </summary>
    public class Bus : MonoBehaviour
    {   
        [SerializeField] 
        private Passengers passengers;
    
        [HideInInspector]
        public bool dropOffVacSwitch = false;

        private Transform closestBusStopTransform;
        private PassengerType inRangeBusStop;
        public Text count;
        private bool isRotating;
        private MeshRenderer meshRendComp;
        private Text passengerTextCounter;
        [SerializeField] 
        private float RoadWidth = 2.1f;
        [SerializeField] 
        private float DropOffLength = 6f;
        private bool runOnce = true;
        private InputManager.input dropOffPurple, dropOffGreen, dropOffOrange, dropOffYellow;

        [Space(5)]
        [Header("Bus Rotation Variables")]
        [Tooltip("How long the object takes to rotate from one side to another")]
        public float rotDuration = 1f;
        [Tooltip("How long the object will continue to rotate")]
        public float rotTimer = 5f;
        [Tooltip("Degrees in which the object will Ping Pong its rotation by")]
        public float rotDegrees = 10f;

        [Space(5)]
        [Header("Bus Flashing Variables")]
        public float intervals = 5f;

        public Bus(){ }

        /// <summary>
        /// SINGLETON implementation
        /// </summary>
        /// <value>The instance.</value>
        public static Bus Instance { get; private set; }
        /// <summary>
        /// Event for passenger drop off.
        /// </summary>
        public event PassengerEvent PassengerDropOff;




        /// <summary>
        /// Max amount of passengers the bus can carry
        /// </summary>
        /// <value>The max passengers.</value>
        public int MaxPassengers
        {
            get { return passengers.Max; }
        }


        /// <summary>
        /// Gets or sets the <see cref="SolviTro.Player.Bus"/> next bus stop type.
        /// </summary>
        /// <value>The type of the next bus stop.</value>
        public PassengerType nextBusStopType { get; private set; }

        // get transform of object
        private Transform ClosestBusStopTransform
        {
            get
            {
                return closestBusStopTransform;
            }
            set
            {
                closestBusStopTransform = value;
            }
        }

        // Need this so the Mesh Component can "Flash" when it's rotating
        public bool IsRotating
        {
            get
            {
                return isRotating;
            }
            private set
            {
                isRotating = value;
            }
        }

        public bool left { get; private set; }
        public bool inRange { get; private set; }
        
        /// <summary>
        /// Called when component is created. Responsible for establishing SINGLETON
        /// </summary>
        public void Awake()
        {
            // Replacing an existing Instance destroys the older bus's whole GameObject, so the
            // newest Bus to wake always wins the singleton slot.
            if (Instance != null)
            {
                Debug.LogWarning("Destroying old bus.\n", gameObject);
                Destroy(Instance.gameObject);
            }
            Instance = this;
        }

        private void Start()
        {
            // The input event names and the passenger colours differ on purpose here: the blue
            // button drops Purple and the red button drops Orange, matching the tag mapping in
            // PickUp.
            InputManager.Instance.DropOffBluePassenger += dropOffPurple = () => DropOff(PassengerType.Purple);
            InputManager.Instance.DropOffGreenPassenger += dropOffGreen = () => DropOff(PassengerType.Green);
            InputManager.Instance.DropOffRedPassenger += dropOffOrange = () => DropOff(PassengerType.Orange);
            InputManager.Instance.DropOffYellowPassenger += dropOffYellow = () => DropOff(PassengerType.Yellow);

            // Gets Components
            meshRendComp = GetComponent<MeshRenderer>();
            passengerTextCounter = GetComponentInChildren<Text>();
        }

        /// <summary>
        /// The input manager can outlive this bus, so the drop-off handlers are taken off it here.
        /// </summary>
        private void OnDestroy()
        {
            if (InputManager.Instance == null)
                return;
            InputManager.Instance.DropOffBluePassenger -= dropOffPurple;
            InputManager.Instance.DropOffGreenPassenger -= dropOffGreen;
            InputManager.Instance.DropOffRedPassenger -= dropOffOrange;
            InputManager.Instance.DropOffYellowPassenger -= dropOffYellow;
        }






        private void Update()
        {
            // Display count over bus
            count.text = string.Empty + passengerCount();
            // When bus is full
            if (passengerCount() == MaxPassengers)
                count.color = Color.red;
            else
                count.color = Color.white;

            // Holding the mouse button, or pressing Action on that frame, tries a pick-up every
            // frame, but PickUp only takes one pedestrian per call.
            if (Input.GetMouseButton(0) || Input.GetButtonDown("Action"))
            {
                if (dropOffVacSwitch == false)
                {
                    // runOnce keeps the vacuum start sound from being posted every frame while the
                    // button is held; it is re-armed when the mouse button or Action is released.
                    if (runOnce && GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
                    {
                        runOnce = false;
                        AkSoundEngine.PostEvent(AudioConstants.Triggers.VacuumStart, GameObject.FindGameObjectWithTag("Player"));
                    }
                    PickUp();
                }
            }
            //Manage Wwise Sounds
            if (Input.GetMouseButtonUp(0) || Input.GetButtonUp("Action"))
            {
                runOnce = true;
                if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
                {
                    AkSoundEngine.PostEvent(AudioConstants.Triggers.VacuumStop, GameObject.FindGameObjectWithTag("Player"));
                }
                else if(GameManager.Instance.Status == GameManager.GameStatus.Paused)
                {
                    AkSoundEngine.StopAll(gameObject);
                }
            }

            // The scan below tracks two things: the closest stop not yet more than DropOffLength
            // behind the bus, for the lookahead, and the closest stop overall, for drop-off range.
            var upcomingBusStops = LevelManager.Instance.getStops();
            BusStop current = null;
            inRange = false;
            // Both best distances start at 100000 squared units, so a stop more than about 316
            // units away is never chosen.
            float closestSqrDistance = 100000;
            float nextSqrDistance = 100000;
            nextBusStopType = PassengerType.NONE;
            foreach (var busStop in upcomingBusStops)
            {
                // Find next bus stop type
                var dist = busStop.transform.position - transform.position;
                var magSqr = dist.sqrMagnitude;
                // A stop counts as upcoming until it is DropOffLength behind, so with the default
                // 6 a stop at z = -5 relative to the bus still counts.
                if (dist.z > -DropOffLength &&
                    magSqr < nextSqrDistance)
                {
                    nextSqrDistance = magSqr;
                    current = busStop;
                    ClosestBusStopTransform = busStop.transform;
                    // left is true when the stop lies at negative x from the bus; upcomingStop
                    // reports the inverse as onRight.
                    left = dist.x < 0f;
                }

                if (magSqr < closestSqrDistance)
                {
                    closestSqrDistance = magSqr;

                    // In range means within RoadWidth sideways and DropOffLength along the road,
                    // so 2.1 by 6 units with the defaults, tested only against the closest stop
                    // seen so far.
                    if (Mathf.Abs(dist.x) < RoadWidth &&
                        Mathf.Abs(dist.z) < DropOffLength)
                    {

                        inRange = true;
                        inRangeBusStop = busStop.Type;
                    }
                }
            }
            if (current != null)
                nextBusStopType = current.Type;
        }

        public PassengerType nextStop()
        {
            return nextBusStopType;
        }
        public UpcomingBusStopInfo upcomingStop()
        {
            // onRight is the negation of left, so a stop straight ahead at dist.x of zero is
            // reported as on the right.
            return new UpcomingBusStopInfo(nextBusStopType, !left);
        }
        /// <summary>
        /// Returns the bus passengers count, this is not the same as addtion all passenger types.
        /// </summary>
        /// <returns>The count.</returns>
        public int passengerCount()
        {
            return passengers.Count;
        }

        /// <summary>
        /// Returns the count of a specific passenger type, I recommend storing multiple of these bus objects,
        /// for each type of object. While this is true, if you don't mind constructing a temporary passenger type storage
        /// you can make multiple calls to this function, to get an accurate representation of the passenger types.
        /// </summary>
        /// <returns>The count.</returns>
        /// <param name="type">Type.</param>
        public int passengerCount(PassengerType type)
        {
            // NONE has no slot in the passenger store, so it returns -1 instead of a count, the
            // same value the indexer gives for unknown types.
            if(type == PassengerType.NONE) return -1;
            return passengers[type];
        }

        /// <summary>
        /// resets the passengers.
        /// </summary>
        public void passengerReset()
        {
            passengers.resetPassengers();
        }
        /// <summary>
        /// Handles DropOff to BusStop, if found in detection radius
        /// </summary>
        /// <param name="passenger">Passenger.</param>
        private void DropOff(PassengerType passenger)
        {
            // inRangeBusStop keeps its last value after the bus leaves range, so the inRange check
            // below is what blocks stale drop-offs.
            var busStop = inRangeBusStop;
            var args = new PassengerActionArgsBuilder();
            args.Passenger = passenger;
            args.BusStop = busStop;
            if (!inRange)
            {
                return;
            }
            // The pressed colour must match the stop's colour; a mismatch is reported as WrongType
            // even if the bus carries that colour.
            if (passenger != busStop)
            {
                args.Action = ActionType.WrongType;
            }
            else if (passengers[passenger] > 0)
            {
                passengers.removePassenger(busStop);
                args.Action = ActionType.DropOff;
                CannonDropOff.CannonFire(this, passenger, ClosestBusStopTransform);
            }
            else
            {
                args.Action = ActionType.NoPassengers;
            }
            // Subscribers get every outcome, including NoPassengers, and must read Action to tell
            // them apart.
            if (PassengerDropOff != null)
                PassengerDropOff(args);
        }

        private void PickUp()
        {
            if (passengers.Full)
                return;
            GameObject current = null;
            // 9 is a squared distance, so only pedestrians within 3 units of the bus centre can be
            // picked up.
            float closestSqrDistance = 9;

            // Find closest Pedestrian
            foreach (GameObject ped in LevelManager.Instance.getPedestrians())
            {
                var sqrMagnitude = (ped.transform.position - transform.position).sqrMagnitude;
                if (sqrMagnitude < closestSqrDistance)
                {
                    closestSqrDistance = sqrMagnitude;
                    current = ped;
                }
            }

            if (current != null)
            {
                // Grab the component and match the tag to the PassengerType
                PassengerType choice;

                // tag check here
                switch(current.tag)
                {
                    case "Passenger 1": choice = PassengerType.Purple;
                        break;
                    case "Passenger 2": choice = PassengerType.Yellow;
                        break;
					case "Passenger 3": choice = PassengerType.Green;
                        break;
					case "Passenger 4": choice = PassengerType.Orange;
                        break;
					default: choice = PassengerType.NONE;
                        break;

				}

                // Pick up passenger
                if (!current.GetComponent<AiPedestrian>().vacuumed)
                {
                    passengers.addPassenger(choice);
                    if (dropOffVacSwitch == false)
                    {
                        current.GetComponent<AiPedestrian>().vacuumed = true;
                        Vacuum.VacStart(current, this);
                    }

                }
            }
        }

		override public string ToString() {
			
			string message = base.ToString ();
			message += "\n";
			message += "Current Total Number of passengers: "+ passengers.Count + " Out of "+passengers.Max;
			message += "\n";
			message += "Current Passenger Multipliers and Individual ammount: ";
			message += "\n";
			message += "Red "+passengers[PassengerType.Orange];
			message += "\n";
			message += "Blue "+passengers[PassengerType.Purple];
			message += "\n";
			message += "Yellow "+passengers[PassengerType.Yellow];
			message += "\n";
			message += "Green "+passengers[PassengerType.Green];

			return message;
		}

        private void OnTriggerEnter(Collider other)
        {
            // IsRotating doubles as a grace period: a car hit during the wobble costs neither
            // health nor multiplier.
            if (other.tag == "Car" && !IsRotating)
            {
                LevelManager.Instance.score.onMistake();
                // Run Rotate animation
                StartCoroutine(Rotate(rotDegrees, rotTimer));
                // The impact effect is parented to the bus so it follows it, and it is destroyed
                // after 3 seconds.
                GameObject go = Instantiate(Resources.Load("prefabs/Particles/P_impact"), transform) as GameObject;
                Destroy(go, 3.0f);
                    
            }
            
        }

        public IEnumerator Rotate(float rDegrees, float timer)
        {
            float elapsedTime = 0f;
            float percentageComplete = 0f;            
            
            // this seems a little roundabout, but due to the angles always being positive, we need to get them truely into the negatives.
            float leftRotAngle = 360 - rotDegrees;
            float rightRotAngle = rotDegrees;

            // timer is an absolute duration: with rotTimer 5 the wobble runs for 5 seconds no
            // matter how often it swings.
            float loopTime = timer + Time.time;
            
            IsRotating = true;
            
            // We want this to loop for the set amount of time
            while (Time.time < loopTime)
            {
                elapsedTime += Time.deltaTime;
                percentageComplete = elapsedTime/rotDuration;

                // Just so it "Ping Pongs"
                float angle = Mathf.LerpAngle(leftRotAngle, rightRotAngle,Mathf.PingPong(percentageComplete, 1));
                transform.eulerAngles = new Vector3(0,angle,0);
                yield return null; 
            }

            // IsRotating stays true until ResetRotation has eased the bus back to 0 degrees,
            // keeping the car-hit grace period going through the reset.
            StartCoroutine(ResetRotation());
        }
        IEnumerator ResetRotation()
        {
            float elapsedTime = 0f;
            float percentageComplete = 0f;

            float initialAngle = 0f;
            float currentAngle = transform.eulerAngles.y;

            // The reset takes rotDuration seconds; at the final frame progress can pass 1, which
            // LerpAngle clamps to the end angle.
            while (percentageComplete < 1)
            {
                elapsedTime += Time.deltaTime;
                percentageComplete = elapsedTime/rotDuration;
                
                float angle = Mathf.LerpAngle(currentAngle, initialAngle,percentageComplete);
                transform.eulerAngles = new Vector3(0,angle,0);
                yield return null; 
            }
            IsRotating = false;
        
        }

        private IEnumerator MeshBlinker(float intervalTime)
        {
            bool meshState = true;
            // The blinker runs only while IsRotating is true and shows the mesh and counter again
            // once the rotation ends.
            while (IsRotating)
            {
                // If the mesh renderer is missing, this branch logs and loops without yielding
                // until IsRotating turns false.
                if (!meshRendComp)
                {
                    Debug.Log("Null");
                }
                else
                {
                    meshState = !meshState;
                    meshRendComp.enabled = meshState;
                    passengerTextCounter.enabled = meshState;
                    yield return new WaitForSeconds(intervalTime);
                }
            }
            meshState = true;
            meshRendComp.enabled = meshState;
            passengerTextCounter.enabled = meshState;
        }
    }

    #region CustomEventArgs
    public class PassengerActionArgsBuilder
    {
        public PassengerType Passenger;
        public PassengerType BusStop;
        public ActionType Action;
        
        public PassengerActionArgsBuilder()
        {
            Passenger = PassengerType.NONE;
            BusStop = PassengerType.NONE;
            Action = ActionType.NoPassengers;
        }

        /// <summary>
        /// The builder converts implicitly, so it can be handed straight to a PassengerEvent that
        /// takes PassengerActionArgs.
        /// </summary>
        public static implicit operator PassengerActionArgs(PassengerActionArgsBuilder builder)
        {
            return new PassengerActionArgs(builder.Passenger, builder.BusStop, builder.Action);
        }
    }

    public class PassengerActionArgs : System.EventArgs
    {
        public PassengerActionArgs(PassengerType passenger, PassengerType busStop, ActionType action)
        {
            Passenger = passenger;
            BusStop = busStop;
            Action = action;
        }

        public PassengerType Passenger { get; private set; }
        public PassengerType BusStop { get; private set; }
        public ActionType Action { get; private set; }
    }
    #endregion

    public struct UpcomingBusStopInfo
    {
        public PassengerType type;
        public bool onRight;

        public UpcomingBusStopInfo(PassengerType type, bool onRight)
        {
            this.type = type;
            this.onRight = onRight;
        }
    }
}
