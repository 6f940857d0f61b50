using SolviTro.Tools.ObjectPoolSystem;
using UnityEngine;

/* A subclass of Spawner for creating particle effects at
   arbitrary target locltions at certain time periods*/

namespace SolviTro.Tools.Spawners
{
    public class TimeSpawner : Spawner
    {
        [Space(10)][Header("Position")] public Vector3 minPosition;
        public Vector3 maxPosition;

        [Space(10)][Header("SpawnTiming")] public float minSpawnTime = 0.1f;
        public float maxSpawnTime = 1f;

        // Use this for initialization
        protected virtual void Start()
        {
            objPool = GetComponent<MutiplePooling>();
            // The first spawn waits minSpawnTime; every TimeSpawn then schedules the next one, so
            // spawning repeats for as long as this object lives.
            Invoke("TimeSpawn", minSpawnTime);
        }

        // Spawn a particle at a random offset from this object's position
        protected virtual void TimeSpawn()
        {
            Vector3 randPos = transform.position;
            // Each axis gets its own offset between the min and max components, e.g. min.x -2 and
            // max.x 2 place x within 2 units of this object.
            randPos.x += Random.Range(minPosition.x, maxPosition.x);
            randPos.y += Random.Range(minPosition.y, maxPosition.y);
            randPos.z += Random.Range(minPosition.z, maxPosition.z);
            Spawn(randPos, true);

            // Schedule next random spawn
            float nextSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);
            // Invoke looks the method up by name, so renaming TimeSpawn without this string stops
            // the chain.
            Invoke("TimeSpawn", nextSpawnTime);
        }
    }
}
