using System.Collections;
using UnityEngine;

namespace SolviTro.Player
{
	/// <summary>
	/// The PlayerController Component
	/// </summary>
	public class PlayerCon : MonoBehaviour
	{
		/// <summary>
		/// The Singleton Reference.
		/// </summary>

		protected static PlayerCon _instance;

		[Space(5)]// For Engineers
		[Header("Engineering")]
		public Vector3 CurrentPosition;

		private Vector3 startPosition;

		[Range(0.1f, 2.5f)]
		private float acceleration;
		protected int currentLane;

		[HideInInspector]// for Designers
		public bool isMoving;

        [Space(5)]
        [Header("Design")]
		// Speed at which bus moves forward
        public float moveSpeed = 2.0f;
		// Width of a single lane
		public float LaneWidth = 2.0f;
		// Speed of change when lane changing
        public float LaneChangeSpeed = 0.5f;
		// The number of lanes there are 
        public int NumberOfLanes = 3;
        public bool canMove = true;

		/// <summary>
		/// Gets the player's <see cref="SolviTro.Player.PlayerCon"/> instance.
		/// </summary>
		/// <value>The instance.</value>
		public static PlayerCon Instance
		{
			get
			{
				return _instance;
			}
		}

		public void Awake()
		{

			// When one already exists, the old object is destroyed and this new one takes its place.
			if (_instance != null)
			{
				Debug.LogWarning("Player Controller is already in play. Deleting old, instantiating new!", this.gameObject);
				Destroy(Instance.gameObject);
				_instance = this;
			}
			else
			{
				_instance = this;
			}
			
			// Center lane
			CurrentPosition = transform.position;
			// Lanes count from 1, so with 3 lanes 3 / 2 = 1 and the odd-lane step below raises it
			// to the middle lane, 2.
			currentLane = NumberOfLanes / 2;
			
			// If there's odd number of lanes, increment for the middle lane
			if (NumberOfLanes % 2 == 1)
			{
				currentLane++;
			}
		}
		// Use this for initialization
		public void Start()
		{
            startPosition = transform.position;
            // A bus that starts off centre is assumed to be in an outer lane, which only fits a
            // three-lane road.
            if (startPosition.x != 0)
				// Lane 3 (Right-Most) or Lane 1 (Left-Most)
                currentLane = startPosition.x > 0 ? 3 : 1;
		}

		// Update is called once per frame
		public void Update()
		{
		}
		

		/// <summary>
		/// Represented as "leftArrowTrigger" under INPUT MANAGER
		/// </summary>
        public void LeftStart()
        {
            // Lane 1
            if (currentLane <= 1)
            {
                return;
            }
            // Prevents multiple movements
            if (isMoving)
            {
                return;
            }


            // The lane index changes at once, even though the move takes LaneChangeSpeed seconds
            // to finish.
            StartCoroutine(MoveTo(transform.position + Vector3.left * LaneWidth, LaneChangeSpeed));
            currentLane--;
        }
		/// <summary>
		/// Represented as "rightArrowTrigger" under INPUT MANAGER
		/// </summary>
		public void RightStart()
        {
            // Last lane
            if (currentLane == NumberOfLanes)
            {
                return;
            }
            // Prevents multiple movements
            if (isMoving)
            {
                return;
            }

            StartCoroutine(MoveTo(transform.position + Vector3.right * LaneWidth, LaneChangeSpeed));
            currentLane++;

        }

        protected IEnumerator MoveTo(Vector3 destination, float moveDuration)
        {
            float elapsedTime = 0f;
            Vector3 initPos = transform.position;
            isMoving = true;

            float SqrRemDistanceMag = (transform.position - destination).sqrMagnitude; // Remaining distance to check for float.Epsilon
            // Lerp reaches the destination exactly once elapsed passes the duration, since its
            // factor clamps at 1, so the loop ends.
            while (SqrRemDistanceMag > float.Epsilon)
            {
                elapsedTime += Time.deltaTime;
                transform.position = Vector3.Lerp(initPos, destination, elapsedTime / moveDuration);
                SqrRemDistanceMag = (transform.position - destination).sqrMagnitude;
                yield return null;
            }
            isMoving = false;
        }

        public Bounds getBusBounds()
        {
            return GetComponent<Collider>().bounds;
        }
    }
}
