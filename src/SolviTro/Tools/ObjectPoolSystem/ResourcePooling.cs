/*
 * Pool filled from all prefabs in the Resources folder resourceDir.
 */
using UnityEngine;

namespace SolviTro.Tools.ObjectPoolSystem
{
    public class ResourcePooling : MutiplePooling
    {
        public string resourceDir;
        private int lastSpawnedType = -1;

        #region UnityCalled
        protected override void Start()
        {
            ObjsToPool = Resources.LoadAll<GameObject>(resourceDir);

            FillObjectPool();
        }
        #endregion

        public GameObject GetPooledGameObj(int aS, int aF)
        {
            int random;

            // Integer Random.Range excludes aF, so aS 2 and aF 5 yield 2, 3 or 4, never the type
            // returned last; a span of one or less always uses aS.
            if ((aF - aS) <= 1)
            {
                random = aS;
            }
            else
            {
                do
                {
                    random = Random.Range(aS, aF);
                } while (random == lastSpawnedType);

            }

            // Scans only the chosen type's block and returns null without expanding when all of it
            // is active.
            for (int i = random * poolSize; i < ((random + 1) * poolSize); i++)
            {
                if (!pooledObjects[i].gameObject.activeInHierarchy)
                {
                    lastSpawnedType = random;
                    return pooledObjects[i];
                }
            }
            return null;
        }
    }
}
