/*
 * Keeps instances of several prefabs and hands out ones that are not active in the hierarchy.
 * FillObjectPool creates poolSize instances per prefab in ObjsToPool order, so the list starts as
 * consecutive blocks of poolSize per type, which index-based lookups here and in subclasses depend
 * on. Objects added later are appended after those blocks.
 */
using SolviTro.Tools.Util;
using System.Collections.Generic;
using UnityEngine;

namespace SolviTro.Tools.ObjectPoolSystem
{

    public class MutiplePooling : MonoBehaviour, ObjectPool
    {

        #region Fields
        /// <summary>
        /// Container for the type being filled; objects added after filling are parented under
        /// whichever container was created last.
        /// </summary>
        protected GameObject waitingPool;
        public int poolSize = 10;
        public bool poolCanExpand = true;
        public GameObject[] ObjsToPool = new GameObject[6];
        protected List<GameObject> pooledObjects;
        #endregion


        #region UnityCalled
        protected virtual void Start()
        {
            FillObjectPool();
        }
        #endregion

        #region public
        protected void FillObjectPool()
        {
            pooledObjects = new List<GameObject>();

            int curTypes = ObjsToPool.Length;

            for (int i = 0; i < curTypes; i++)
            {
                waitingPool = new GameObject("<<MultipleObjectPooler>>" + name + "-" + ObjsToPool[i].name);
                for (int j = 0; j < poolSize; j++)
                {
                    AddOneObjectToPool(ObjsToPool[i]);
                }
            }



        }
        #endregion

        protected virtual GameObject AddOneObjectToPool(GameObject go)
        {
            if (go == null)
            {
                Debug.LogWarning("NO object within the Component " + name + ", no pool will be created!");
                return null;
            }

            GameObject newObj = Instantiate(go);
            newObj.gameObject.SetActive(false);
            newObj.transform.parent = waitingPool.transform;
            // Instantiate names copies after the prefab with "(Clone)", and this suffix adds the
            // list count, so names stay distinct but still contain the prefab name that the string
            // lookup searches for.
            newObj.name = newObj.name + "-" + pooledObjects.Count;



            pooledObjects.Add(newObj);

            return newObj;
        }

        public virtual void AddMultiObjectsToPool(List<GameObject> objectsToAdd)
        {
            foreach (GameObject item in objectsToAdd)
            {
                AddOneObjectToPool(item);
            }
        }

        #region Call Pooled

        public GameObject GetPooledGameObj(string type)
        {
            for (int i = 0; i < pooledObjects.Count; i++)
            {
                // Matching is a substring test, so a type that appears inside another prefab's
                // name matches that prefab too.
                if (pooledObjects[i].name.Contains(type) && !pooledObjects[i].gameObject.activeInHierarchy)
                {
                    return pooledObjects[i];
                }
            }

            if (poolCanExpand)
            {
                foreach (var objItem in ObjsToPool)
                {
                    if (objItem.name.Contains(type))
                    {
                        return AddOneObjectToPool(objItem);
                    }
                }


            }

            return null;
        }

        public GameObject GetPooledGameObj()
        {
            // Takes a type index from MathHelper.Dice minus one and scans only that type's block;
            // with poolSize 10 and index 2 that is entries 20 to 29.
            int random = MathHelper.Dice(ObjsToPool.Length) - 1;

            for (int i = 0; i < poolSize; i++)
            {
                if (!pooledObjects[i + random * poolSize].gameObject.activeInHierarchy)
                {
                    try
                    {
                        return pooledObjects[i + random * poolSize];
                    }
                    catch
                    {
                        Debug.Log("caught");
                        return null;
                    }

                }
            }

            if (poolCanExpand)
            {
                // A grown instance is appended after every block, so later scans by this method
                // never reach it.
                return AddOneObjectToPool(ObjsToPool[random]);
            }
            return null;

        }

        #endregion
    }
}
