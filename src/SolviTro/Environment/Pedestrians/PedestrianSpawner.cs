/*
 * Spawns pooled passengers in short bursts in front of this spawner. LateUpdate starts SpawningCo
 * whenever spawnMore is set and no transition is active. The coroutine calls CheckSpawn several
 * times, 0.1 s apart, then waits a random delay and sets spawnMore again, so the cycle repeats.
 * CheckSpawn decides whether a passenger is due, and PassengerSpawn places it relative to the
 * previous one, tracked in lastSpawnTransform. LevelManager start and end events toggle
 * isTransitionOn, which blocks new bursts.
 */
using System;
using System.Collections;
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Tools.Spawners;
using SolviTro.Tools.Util;
using UnityEngine;

namespace SolviTro.Environment.Pedestrians {
    public class PedestrianSpawner : Spawner {
        [Space (10f)]
        [Header("X Clamp")]
        public float minXClamp;
        public float maxXClamp;

        [Space (10f)]
        [Header("Y Clamp")]
        public float minYClamp;
        public float maxYClamp;

        [Space (10f)]
        [Header("Z Clamp")]
        public float minZClamp;
        public float maxZClamp;

        /// <summary>
        /// lastSpawnTransform is the most recent passenger that new ones are chained behind.
        /// nextSpawnDistance is how far, along the spawner's local z, that passenger must move back
        /// before the next one spawns.
        /// </summary>
        protected Transform lastSpawnTransform;
        protected float nextSpawnDistance;
        public string passenger;
        private bool isTransitionOn;


        [Header ("Gap")]
        public Vector3 minGap = new Vector3 (1, 1, 1);
        public Vector3 maxGap = new Vector3 (1, 1, 1);
        [Space (10f)]
        [Header ("Spawn Angle")]
        public bool spawnToRotatedToDirection = true;

        [Range (1, 7)]
        private int amount;
        public bool spawnMore = true;

        /// <summary>
        /// Reading this property also writes the passenger field. Dice results 1 to 4 pick a pool
        /// name, and any other result returns null while leaving passenger unchanged.
        /// </summary>
        private string SelectPassenger {
            get {
                switch (MathHelper.Dice (5)) {
                    case 1:
                        passenger = "Passenger1";
                        break;
                    case 2:
                        passenger = "Passenger2";
                        break;
                    case 3:
                        passenger = "Passenger3";
                        break;
                    case 4:
                        passenger = "Passenger4";
                        break;
                    default:
                        return null;
                }
                return passenger;
            }
        }

        protected virtual void Start () {
            objPool = GetComponent<MutiplePooling> ();
        }

        protected virtual void LateUpdate () {
            if (spawnMore && !isTransitionOn) {
                spawnMore = false;
                AutomaticSpawner (true);
            }
        }

        private void OnEnable () {
            LevelManager.Instance.spawnerStartEvent += OnSpawnerStart;
            LevelManager.Instance.spawnerEndEvent += OnSpawnerEnd;
        }

        private void OnDisable () {
            LevelManager.Instance.spawnerStartEvent -= OnSpawnerStart;
            LevelManager.Instance.spawnerEndEvent -= OnSpawnerEnd;
        }

        /// <summary>
        /// Returns null, spawning nothing, while the status check fails, during the base initDelay,
        /// or when spawning is off. It also returns null when the dice pick no name or the pool has
        /// no free object.
        /// </summary>
        public override GameObject Spawn (Vector3 pos, bool triggerActivation = true) {
            if (onlywhenGameInProgress) {
                if (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress) {
                    return null;
                }
                if (GameManager.Instance.Status == GameManager.GameStatus.Transition) {
                    return null;
                }
            }
            if (Time.time - startTime < initDelay || !spawning) {
                return null;
            }

            GameObject objToSpawn;

            string type = SelectPassenger;
            objToSpawn = type == null ? null : objPool.GetPooledGameObj (type);

            if (objToSpawn == null)
                return null;

            Vector3 objSize;
            if (!perserveRatio) {
                objSize = new Vector3 (UnityEngine.Random.Range (minSize.x, maxSize.x), UnityEngine.Random.Range (minSize.y, maxSize.y), UnityEngine.Random.Range (minSize.z, maxSize.z));
            } else {
                // Keeping the ratio gives a uniform scale taken from the x range only.
                objSize = Vector3.one * UnityEngine.Random.Range (minSize.x, maxSize.x);
            }

            objToSpawn.transform.localScale = objSize;

            if (objToSpawn.GetComponent<PoolableObj> () == null) {
                throw new Exception (gameObject.name + " is trying to spawn objects that do not have poolableObj component.");
            }

            objToSpawn.transform.position = pos;
            objToSpawn.transform.eulerAngles = new Vector3 (UnityEngine.Random.Range (minRotation.x, maxRotation.x), UnityEngine.Random.Range (minRotation.y, maxRotation.y), UnityEngine.Random.Range (minRotation.z, maxRotation.z));

            objToSpawn.gameObject.SetActive (true);
            // PassengerSpawn passes false so it can reposition the object before firing
            // TriggerOnSpawnComplete itself.
            if (triggerActivation)
                if (objToSpawn.GetComponent<PoolableObj> () != null)
                    objToSpawn.GetComponent<PoolableObj> ().TriggerOnSpawnComplete ();

            return objToSpawn;

        }

        /// <summary>
        /// If nothing spawned, the chain is dropped and a random z gap is chosen. Otherwise the new
        /// passenger is moved behind the previous one, if there is one, and becomes the new last.
        /// </summary>
        protected virtual void PassengerSpawn (Vector3 pos) {
            GameObject objToSpawn = Spawn (pos, false);

            if (objToSpawn == null) {
                lastSpawnTransform = null;
                nextSpawnDistance = UnityEngine.Random.Range (minGap.z, maxGap.z);
                return;
            }

            if (objToSpawn.GetComponent<PoolableObj> () == null) {
                throw new Exception (gameObject.name + " is trying to spawn object that don't have PoolableObj Component!");
            }
            if (lastSpawnTransform != null) {
                objToSpawn.transform.position = transform.position;
                // dist is the last passenger's depth measured along the spawner's own axes.
                float dist = transform.InverseTransformPoint (lastSpawnTransform.position).z;

                // Offsets along the spawner's z by the last passenger's depth plus half of each
                // size, so the two don't overlap.
                objToSpawn.transform.position += transform.rotation * Vector3.forward * ((dist + lastSpawnTransform.GetComponent<PoolableObj>().Size.z / 2 + objToSpawn.GetComponent<PoolableObj>().Size.z / 2));

                // Half of a random gap is clamped per axis and then rotated into the spawner's
                // frame.
                objToSpawn.transform.position += transform.rotation * ClampPosition (MathHelper.Random3dVec (minGap, maxGap) / 2.0f);
            }
            objToSpawn.GetComponent<PoolableObj> ().TriggerOnSpawnComplete ();
            // The next spawn waits until this passenger is half its own depth behind the spawner.
            nextSpawnDistance = objToSpawn.GetComponent<PoolableObj> ().Size.z / 2;
            lastSpawnTransform = objToSpawn.transform;
        }

        /// <summary>
        /// Leaving GameInProgress forgets the chain, so the first passenger after a resume starts a
        /// new one at a random offset.
        /// </summary>
        protected virtual void CheckSpawn () {
            if (onlywhenGameInProgress) {
                if (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress) {
                    lastSpawnTransform = null;
                    return;
                }
                if (GameManager.Instance.Status == GameManager.GameStatus.Transition) {
                    return;
                }
            }

            if (lastSpawnTransform == null || !lastSpawnTransform.gameObject.activeInHierarchy) {
                lastSpawnTransform = null;
                PassengerSpawn (transform.position + MathHelper.Random3dVec (minGap, maxGap));
            } else if (transform.InverseTransformPoint (lastSpawnTransform.position).z < -nextSpawnDistance) {
                PassengerSpawn (transform.position);
            }
        }

        protected virtual void AutomaticSpawner (bool status) {
            if (status) {
                StartCoroutine (SpawningCo ());
            } else {
                StopCoroutine (SpawningCo ());
            }
        }

        /// <summary>
        /// isTransitionOn is only read in LateUpdate, so a burst already running finishes.
        /// spawnMore stays true meanwhile, so the next burst starts in the first LateUpdate after
        /// the transition ends.
        /// </summary>
        public virtual void OnSpawnerStart () {
            isTransitionOn = false;
        }

        public virtual void OnSpawnerEnd () {
            isTransitionOn = true;
        }

        /// <summary>
        /// For example, with minXClamp -1 and maxXClamp 1, an x of 2.5 becomes 1.
        /// </summary>
        protected virtual Vector3 ClampPosition (Vector3 vectorToClamp) {
            vectorToClamp.x = Mathf.Clamp (vectorToClamp.x, minXClamp, maxXClamp);
            vectorToClamp.y = Mathf.Clamp (vectorToClamp.y, minYClamp, maxYClamp);
            vectorToClamp.z = Mathf.Clamp (vectorToClamp.z, minZClamp, maxZClamp);
            return vectorToClamp;
        }

        protected virtual IEnumerator SpawningCo () {
            amount = MathHelper.Dice (7);
            // The loop runs amount + 1 times; an amount of 3 gives 4 CheckSpawn calls over about
            // 0.3 s.
            while (amount >= 0) {
                CheckSpawn ();
                amount--;
                yield return new WaitForSeconds (.1f);
            }
            // The delay falls between 0 and 9.6 s; a random value of 0.5 gives 4.8 s.
            float delay = UnityEngine.Random.value * 4.8f;
            delay *= 2;
            yield return new WaitForSeconds (delay);
            spawnMore = true;
        }

    }

}
