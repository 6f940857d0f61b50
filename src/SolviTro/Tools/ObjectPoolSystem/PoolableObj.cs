/*
 * Base for pooled objects: Destroy only deactivates the object so its pool can hand it out again,
 * and each enable refreshes Size from the bounds and, when lifeTime is positive, schedules
 * Destroy.
 */
using SolviTro.Tools.Util;
using UnityEngine;

namespace SolviTro.Tools.ObjectPoolSystem
{
    public class PoolableObj : ObjectBounds
    {
        public delegate void Events();
        public event Events OnSpawnComplete;

        public float lifeTime = 0.0f;


        public virtual void Destroy()
        {
            gameObject.SetActive(false);
        }


        #region UnityCalled
        protected virtual void Update()
        {
        }


        protected virtual void OnEnable()
        {

            Size = GetBounds().extents * 2;

            if (lifeTime > 0.0f)
            {
                Invoke("Destroy", lifeTime);
            }



        }

        protected virtual void OnDisable()
        {
            // Cancels a pending timed Destroy, so a recycled object starts its lifetime fresh.
            CancelInvoke();

        }
        #endregion

        public void TriggerOnSpawnComplete()
        {
            if (OnSpawnComplete != null)
            {
                OnSpawnComplete();
            }
        }
    }
}
