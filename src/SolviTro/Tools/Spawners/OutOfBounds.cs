/*
 * Each frame asks LevelManager whether this object's bounds meet its recycle condition at
 * DestroyDistanceBehindBounds, and if so deactivates the object through PoolableObj.Destroy so its
 * pool can reuse it.
 */
using UnityEngine;

using SolviTro.Environment;
using SolviTro.Tools.ObjectPoolSystem;

namespace SolviTro.Tools.Spawners
{
    [RequireComponent(typeof(PoolableObj))]
    public class OutOfBounds : MonoBehaviour
    {
        public float DestroyDistanceBehindBounds = 7.5f;

        protected virtual void Update()
        {
            if (LevelManager.Instance.CheckRecycleCondition(GetComponent<PoolableObj>().GetBounds(), DestroyDistanceBehindBounds))
            {
                GetComponent<PoolableObj>().Destroy();
            }
        }
    }
}
