/*
 * Keeps a chain of pooled road segments laid end to end along z, each roadLength units long. Awake
 * places the spawner at the far end of the first run of segments. The first Update invokes
 * SpawnRoadInit, which lays poolSize segments. Each later Update adds a segment 20 units past the
 * newest one (accLast) once that segment has moved 20 units behind the spawner. Each new segment
 * starts tilted by roadLowAngle and eases flat using its Parallax moveVector. Segments come from
 * ResourcePooling within the area index range worked out from areas and curArea.
 */
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Tools.Spawners;
using UnityEngine;

namespace SolviTro.Environment.Roads {
    [RequireComponent (typeof (ResourcePooling))]

    public class RoadSpawner : Spawner {
        #region Properties
        /// <summary>
        /// Segments are 20 units long, and the chain is shifted back 4 units in z.
        /// </summary>
        static int roadLength = 20;
        static int zOfst = 4;

        GameObject nextObject;
        public bool isSpawningTransition;
        public GameObject accLast, accCurr;

        private int[] areas;
        private int areaMin;
        private int areaMax;
        float lerpTime = 2f;
        public float roadLowAngle = 15;
        public int curArea = 3;
        #endregion 

        private bool initB = true; 

        protected override void Awake () {
            // Because this flag is cleared, roads spawn whatever the GameManager status is.
            onlywhenGameInProgress = false;
            // With poolSize 5, the spawner's z is 4 × 20 − 4 = 76, and init segments sit at −4,
            // 16, 36, 56 and 76.
            transform.position = new Vector3 (0, 0, (GetComponent<MutiplePooling> ().poolSize - 1) * roadLength - zOfst);
            areas = new int[] { 1, 3, 2, 3, 2 };
        }

        private void Update () {
            // areaMin adds up the area sizes before curArea. With areas {1,3,2,3,2} and curArea 3,
            // areaMin is 6 and areaMax is 9. curArea must stay between 0 and 4, or this indexing
            // throws outside the try block.
            areaMin = 0;
            for (int i = 0; i < curArea; i++) {
                areaMin += areas[i];
            }
            areaMax = areaMin + areas[curArea];

            if (initB) {
                Invoke ("SpawnRoadInit", 0);
                initB = false;

            }

            try {
                // Until SpawnRoadInit sets accCurr, this exception is caught and only logged, so
                // the frame's spawn and tilt steps are skipped.
                if (accCurr == null) {
                    throw new System.Exception ("RoadSpawner.cs, accCurr is null");
                }
                // With the spawner at 76, a new segment is due once accLast reaches z 56 or less.
                if (accLast.transform.position.z <= transform.position.z - roadLength) {
                    Invoke ("SpawnRoad", 0);
                }

                // The lerp factor is −moveVector.z / 5. A moveVector.z of −1 gives 0.2, easing 15°
                // to 12° in the next frame.
                if (accCurr.transform.eulerAngles.x > 0) {
                    accCurr.transform.eulerAngles = new Vector3 (Mathf.Lerp (accCurr.transform.eulerAngles.x,
                        0,
                        ((accCurr.GetComponent<Parallax> ().moveVector.z * -1) / 5)),
                        accCurr.transform.eulerAngles.y,
                        accCurr.transform.eulerAngles.z);
                } else { 
                    accCurr.transform.eulerAngles = new Vector3 (0, 0, 0);
                }
            } catch (System.Exception e) {
                Debug.Log (e.Message);
            }
        }


        private void SpawnRoadInit () {
            for (int i = 0; i < GetComponent<MutiplePooling> ().poolSize; i++) {
                accLast = Spawn (areaMin,areaMax, new Vector3 (transform.position.x, transform.position.y, i * roadLength - zOfst));
            }
            accCurr = accLast;
        }

        private void SpawnRoad () {
            // The new segment starts tilted and the previous one is flattened, so only the newest
            // segment carries the slope.
            accCurr = Spawn (areaMin, areaMax, accLast.transform.position + new Vector3 (0, 0, roadLength));
            accCurr.transform.eulerAngles = new Vector3 (roadLowAngle, 0, 0);
            accLast.transform.eulerAngles = new Vector3 (0, 0, 0);
            accLast = accCurr;
        }

        /// <summary>
        /// aS and aF are passed straight through to ResourcePooling.GetPooledGameObj as the index
        /// range.
        /// </summary>
        public virtual GameObject Spawn (int aS, int aF, Vector3 pos, bool triggerActivation = true) {
            if (onlywhenGameInProgress && GameManager.Instance.Status != GameManager.GameStatus.GameInProgress) {
                return null;
            }
            if (Time.time - startTime < initDelay || !spawning) {
                return null;
            }
            GameObject objToSpawn;

            objToSpawn = this.GetComponent<ResourcePooling> ().GetPooledGameObj (aS, aF);

            if (objToSpawn == null)
                return null;

            Vector3 objSize;
            if (!perserveRatio) {
                objSize = new Vector3 (Random.Range (minSize.x, maxSize.x), Random.Range (minSize.y, maxSize.y), Random.Range (minSize.z, maxSize.z));
            } else {
                objSize = Vector3.one * Random.Range (minSize.x, maxSize.x);
            }

            objToSpawn.transform.localScale = objSize;

            if (objToSpawn.GetComponent<PoolableObj> () == null) {
                throw new System.Exception (gameObject.name + " is trying to spawn objects that do not have poolableObj component.");
            }

            objToSpawn.transform.position = pos;
            objToSpawn.transform.eulerAngles = new Vector3 (Random.Range (minRotation.x, maxRotation.x), Random.Range (minRotation.y, maxRotation.y), Random.Range (minRotation.z, maxRotation.z));

            objToSpawn.gameObject.SetActive (true);
            if (triggerActivation)
                if (objToSpawn.GetComponent<PoolableObj> () != null)
                    objToSpawn.GetComponent<PoolableObj> ().TriggerOnSpawnComplete ();

            return objToSpawn;
        }
    }
}
