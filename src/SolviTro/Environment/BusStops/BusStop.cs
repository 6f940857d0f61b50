/*
 * Records each stop in LevelManager while it is enabled and holds its passenger type, which can be
 * assigned only once.
 */
using UnityEngine;
using SolviTro.Tools.Spawners;
using SolviTro.Tools.ObjectPoolSystem;
using System;

namespace SolviTro.Environment.BusStops
{
    public class BusStop : MonoBehaviour
    {

        // Initializing variable
        private PassengerType stopType;
        /// <summary>
        /// Makes Type write-once; any later assignment is silently ignored, even after the stop is
        /// reused.
        /// </summary>
        private bool isStopTypeSet = false;

        public Vector3 Location
        {
            get { return transform.position; }
        }

        /// <summary>
        /// Paired with OnDisable so LevelManager's list follows whether the stop is active.
        /// </summary>
        protected virtual void OnEnable()
        {
            LevelManager.Instance.addStop(this);
        }
        protected virtual void OnDisable()
        {
            LevelManager.Instance.removeStop(this);
        }

        public PassengerType Type
        {
            get { return stopType; }

            set { 
                if(!isStopTypeSet)
                {
                    isStopTypeSet = true;
                    stopType = value;
                }
            }
            
        }
    }
}
