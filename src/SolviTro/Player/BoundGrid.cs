using System.Collections;
using UnityEngine;

namespace SolviTro.Player {
    /// <summary>
    /// Drops, in the form of 3 invisible collision objects without freeze rotation
    /// to allow for objects in our environment to trigger the Roll quicktime event, and
    /// instantiate new lanes for spawning
    /// Variables are incremented here, and reset upon gameover, to allow for the calculations
    /// </summary>
    [RequireComponent (typeof (BoxCollider))]
    public class BoundGrid : MonoBehaviour {
        /// <summary>
        /// Tracks which of three lanes around the player a nearby car overlaps.
        /// </summary>
        protected static BoundGrid _instance;
        public static BoundGrid Instance {
            get {
                return _instance;
            }
        }

        /// <summary>
        /// Setting bounds (smaller than the lane bounds)without the direction.
        /// DIrection conferal happens in the TagChange Or middle)
        /// setting class boolean for later sanity check when player reaches
        /// dodgeless zone.
        /// </summary>

        public Bounds LeftBound;
        public Bounds CenterBound;
        public Bounds RightBound;

        public bool LeftGrid;
        public bool CenterGrid;
        public bool RightGrid;

        private BoxCollider col;
        private Bounds otherBound;

        /// <summary>
        /// Lane bounds sit one LaneWidth left and right of the player; the trigger is centered on
        /// the player, one unit lower.
        /// </summary>
        public void Start () {
            Vector3 pos = PlayerCon.Instance.transform.position;
            LeftBound.center = new Vector3 (pos.x - PlayerCon.Instance.LaneWidth, pos.y, pos.z);
            CenterBound.center = pos;
            RightBound.center = new Vector3 (pos.x + PlayerCon.Instance.LaneWidth, pos.y, pos.z);

            col = GetComponent<BoxCollider> ();
            col.isTrigger = true;
            col.center = new Vector3 (pos.x, pos.y - 1, pos.z - transform.position.z);
        }

        public void Awake () {
            if (_instance != null) {
                Debug.LogWarning ("Bound Grid has already been instantiated. Deleting old , instantiating new");
                // A second instance destroys the existing one and takes its place.
                Destroy (Instance.gameObject);
                _instance = this;
            } else {
                _instance = this;
            }

        }

        #region Trigger

        /// <summary>
        /// Filters tag, since not all objects need to be detected by this and to prevent errors.
        /// Sets bounds.
        /// </summary>
        /// <param name="other"></param>
        void OnTriggerStay (Collider other) {
            if (other.tag == "Car") {
                otherBound = other.bounds;
                Check ();
            }
        }

        /// <summary>
        /// Upon the car exiting the bounds.
        /// Trigger is done, each grid is set to false.
        /// </summary>
        void OnTriggerExit (Collider other) {
            // Any car leaving clears all three lanes, even if another car still overlaps.
            if (other.tag == "Car") {
                resetGrid ();
            }
        }

        /// <summary>
        /// Upon the entrance of a car, each bound it intersects
        /// is set to true. (booleans declared above)
        /// </summary>
        void OnTriggerEnter (Collider other) {
            if (other.tag == "Car") {
                otherBound = other.bounds;
                Check ();
            }
        }
        #endregion

        #region MemberFunctions

        private void resetGrid () {
            CenterGrid = false;
            LeftGrid = false;
            RightGrid = false;
        }
        /// <summary>
        /// Each lane flag reflects the latest car's bounds only; with several cars the last
        /// reported one wins.
        /// </summary>
        public void Check () {
            if (LeftBound.Intersects (otherBound))
                LeftGrid = true;
            else
                LeftGrid = false;

            if (CenterBound.Intersects (otherBound))
                CenterGrid = true;
            else
                CenterGrid = false;

            if (RightBound.Intersects (otherBound))
                RightGrid = true;
            else
                RightGrid = false;

        }
        #endregion
        #region Coroutine
        /// <summary>
        /// Re-checks the last stored car bounds every 1.25 seconds, forever, until the coroutine is
        /// stopped.
        /// </summary>
        public IEnumerator BoundCheck () {
            while (true) {
                LeftGrid = LeftBound.Intersects (otherBound);
                CenterGrid = CenterBound.Intersects (otherBound);
                RightGrid = RightBound.Intersects (otherBound);
                yield return new WaitForSeconds (1.25f);
            }
        }

        #endregion
    }
}
