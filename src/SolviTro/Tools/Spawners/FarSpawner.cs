/*
 * CheckSpawn runs every frame. With no live last object it starts a chain at a random gap offset
 * from the spawner; otherwise it waits on nextSpawnDistance. DistanceSpawn places each following
 * object flush against the last one, plus a clamped random gap, and records it as the new last
 * object.
 */
using UnityEngine;
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Tools.Util;

namespace SolviTro.Tools.Spawners
{
    /// <summary>
    /// Places pooled objects in a chain along the spawner's rotated z axis. It spawns again once
    /// the last object has moved far enough behind.
    /// </summary>
    public class FarSpawner : Spawner
    {
        [HeaderAttribute("Gap")]
        public Vector3 minGap = new Vector3(1f, 1f, 1f);
        public Vector3 maxGap = new Vector3(1f, 1f, 1f);

        
        /// <summary>
        /// Clamp bounds apply only to the gap between chained objects; with both ends left at zero,
        /// that axis gets no offset.
        /// </summary>
        [Space(10)]
        [HeaderAttribute("X Clamp")]
        public float minXClamp;
        public float maxXClamp;

        
        [Space(10)]
        [HeaderAttribute("Y Clamp")]
        public float minYClamp;
        public float maxYClamp;

        
        [Space(10)]
        [HeaderAttribute("Z Clamp")]
        public float minZClamp;
        public float maxZClamp;

        
        protected Transform lastSpawnTransform;
        /// <summary>
        /// Distance behind the spawner, along its local z, that the last object must pass before
        /// the next spawn.
        /// </summary>
        protected float nextSpawnDistance;

        [Space(10)]
        [HeaderAttribute("Spawn Angle")]
        public bool spawnToRotatedToDirection = true;



        

        #region UnityCalled
        protected virtual void Start()
        {
            objPool = GetComponent<MutiplePooling>();
        }

        protected virtual void Update()
        {
            CheckSpawn();

        }
        #endregion

        protected virtual void DistanceSpawn(Vector3 pos)
        {
            GameObject spawnedObj = Spawn(pos, false);

            if (spawnedObj == null)
            {
                // With no object available the chain is dropped, so the next CheckSpawn starts a
                // new one.
                lastSpawnTransform = null;
                nextSpawnDistance = Random.Range(minGap.z, maxGap.z);
                return;
            }

            if (spawnedObj.GetComponent<PoolableObj>() == null)
            {
                throw new System.Exception(gameObject.name + " is trying to spawn object that don't have PoolableObj Component!");
            }


            if (lastSpawnTransform != null)
            {

                spawnedObj.transform.position = transform.position;


                float distance = transform.InverseTransformPoint(lastSpawnTransform.position).z;


                // Moves forward by the last object's local z plus half of each object's depth so
                // the two meet; a last object at z -2.5 with depth 4 and a new one with depth 2
                // give -2.5 + 2 + 1 = 0.5, which puts both touching edges at -0.5.
                spawnedObj.transform.position += (transform.rotation * Vector3.forward)
                                                 * (distance
                                                     + lastSpawnTransform.GetComponent<PoolableObj>().Size.z / 2
                                                     + spawnedObj.GetComponent<PoolableObj>().Size.z / 2);

                // Halves the random gap, clamps it per axis, then rotates it into the spawner's
                // frame.
                spawnedObj.transform.position += transform.rotation * ClampPosition(MathHelper.Random3dVec(minGap, maxGap) / 2);

            }

            // The first object of a chain keeps the position it was spawned at.
            spawnedObj.GetComponent<PoolableObj>().TriggerOnSpawnComplete();
            // The next spawn waits until this object's center is half its depth behind the
            // spawner, that is, until its front edge has passed it.
            nextSpawnDistance = spawnedObj.GetComponent<PoolableObj>().Size.z / 2;
            lastSpawnTransform = spawnedObj.transform;
        }

        protected virtual void CheckSpawn()
        {

            // Outside a running game the chain is forgotten, so it restarts when play resumes.
            if (onlywhenGameInProgress && GameManager.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                lastSpawnTransform = null;
                return;
            }


            // A last object that has been deactivated also starts a new chain.
            if (lastSpawnTransform == null || !lastSpawnTransform.gameObject.activeInHierarchy)
            {
                lastSpawnTransform = null;
                DistanceSpawn(transform.position + MathHelper.Random3dVec(minGap, maxGap));
            }

            else if (transform.InverseTransformPoint(lastSpawnTransform.position).z < -nextSpawnDistance)
            {
                DistanceSpawn(transform.position);
            }

        }

        protected virtual Vector3 ClampPosition(Vector3 vectorToClamp)
        {
            vectorToClamp.x = Mathf.Clamp(vectorToClamp.x, minXClamp, maxXClamp);
            vectorToClamp.y = Mathf.Clamp(vectorToClamp.y, minYClamp, maxYClamp);
            vectorToClamp.z = Mathf.Clamp(vectorToClamp.z, minZClamp, maxZClamp);

            return vectorToClamp;


        }
    }
}
