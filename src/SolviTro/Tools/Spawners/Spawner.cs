using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Tools.Util;
using UnityEngine;

namespace SolviTro.Tools.Spawners
{
    /// <summary>
    /// Base of the spawners: takes a random object from its pool and places it with a random size
    /// and rotation within the ranges set.
    /// </summary>
    public class Spawner : MonoBehaviour
    {
        protected MutiplePooling objPool;
        [SerializeField]
        protected bool onlywhenGameInProgress = true;
        protected float startTime;

        [Header("Spawning")]
        public float initDelay;
        public bool spawning = true;

        [Header("Size")]
        public bool perserveRatio;
        public Vector3 minSize = Vector3.one;
        public Vector3 maxSize = Vector3.one;

        [Header("Rotation")]
        public Vector3 minRotation;
        public Vector3 maxRotation;

        protected virtual void Awake()
        {
            startTime = Time.time;
        }

        /// <summary>
        /// Returns null outside GameInProgress when onlywhenGameInProgress is set, during initDelay,
        /// while not spawning, or when the pool has nothing to give.
        /// </summary>
        public virtual GameObject Spawn(Vector3 pos, bool triggerActivation = true)
        {
            if (onlywhenGameInProgress && GameManager.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                return null;
            }
            if (Time.time - startTime < initDelay || !spawning)
            {
                return null;
            }

            GameObject objToSpawn = objPool.GetPooledGameObj();
            if (objToSpawn == null)
                return null;

            if (!perserveRatio)
            {
                objToSpawn.transform.localScale = MathHelper.Random3dVec(minSize, maxSize);
            }
            else
            {
                objToSpawn.transform.localScale = Vector3.one * Random.Range(minSize.x, maxSize.x);
            }

            objToSpawn.transform.position = pos;
            objToSpawn.transform.eulerAngles = MathHelper.Random3dVec(minRotation, maxRotation);

            objToSpawn.SetActive(true);
            if (triggerActivation && objToSpawn.GetComponent<PoolableObj>() != null)
            {
                objToSpawn.GetComponent<PoolableObj>().TriggerOnSpawnComplete();
            }

            return objToSpawn;
        }
    }
}
