/*
 * Finds colliders within a sphere around this object and records, for each one, its game object
 * and its direction relative to forward as a side label and an unsigned angle. Each FireRadar call
 * clears the previous results, queries physics, skips excluded colliders and any whose tag differs
 * from a non-empty filter, and passes the rest to CollectInfo. CollectInfo appends to two parallel
 * lists that share indices. The accessors and GetClosestGO read those lists until the next scan or
 * ClearRadar. The exclusion set is filled from the inspector list in Start and extended through
 * the add methods.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolviTro.Enviroment.Cars
{
    public class Radar : MonoBehaviour
    {
        /// <summary>
        /// Scan radius used by the parameterless FireRadar.
        /// </summary>
        public float radius = 4;
        // If the tag of an object does not relate to the tagFilter it is ignored
        [Tooltip("Leave this emtpty to get all object within the radius")]
        public string tagFilter;
        public LayerMask layerMask;
        /// <summary>
        /// Parallel to angles: entry i of each list describes the same collider.
        /// </summary>
        private List<GameObject> overlapObjs = new List<GameObject>();
        /*
         * first = Unit circle quadrant
         * second = angle
         */
        private List<Pair<Side, float>> angles = new List<Pair<Side, float>>();
        // to make sure that this doesn't get updated a ton of times if need be
        private float lastRadarUpdate = float.MaxValue;
        /// <summary>
        /// Scans check the hash set copied from this list, so entries added to this list directly
        /// take effect only once Start or an add method copies them.
        /// </summary>
        public List<Collider> excludedObjects;
        private HashSet<Collider> excludedObjSet;
        /// <summary>
        /// Number of colliders recorded in the last scan.
        /// </summary>
        private int count;
        public enum Side{Left, Right, Front, Back}
        private bool isOccupied;
        /// <summary>
        /// Cached in Awake for scans and subclasses to use.
        /// </summary>
        protected Transform myTransform;
        public bool drawDebugVectors;

        public bool IsOccupied {
            get {
                return isOccupied;
            }
        }

        public float LastRadarUpdate {
            get {
                return lastRadarUpdate;
            }
        }

        public int Count {
            get {
                return count;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so its contents change on the next scan.
        /// </summary>
        public List<Pair<Side, float>> OverlapLocations {
            get{
                return angles;
            }
        }

        public List<GameObject> OverlapGameObjects
        {
            get
            {
                return overlapObjs;
            }
        }

        protected virtual void Awake()
        {
            myTransform = GetComponent<Transform>();
            excludedObjSet = new HashSet<Collider>();
        }

        private void Start()
        {
            // Copies the inspector exclusions into the lookup set, which Awake has already
            // created.
            updateExcludedSet();
        }

        public virtual void FireRadar()
        {
            overlapObjs.Clear();
            angles.Clear();
            count = 0;
            isOccupied = false;
            // Both overloads stamp this with the time since the level loaded.
            lastRadarUpdate = Time.timeSinceLevelLoad;
            Collider[] collidersInRange = null;

            // An unset mask of 0 scans every layer.
            if(layerMask == 0)
            {
                collidersInRange = Physics.OverlapSphere(myTransform.position, radius);
            }
            else
            {
                collidersInRange = Physics.OverlapSphere(myTransform.position, radius, layerMask);
            }

            foreach (Collider c in collidersInRange)
            {
                if (excludedObjSet.Contains(c))
                {
                    continue;
                }
                if(tagFilter.Length == 0)
                {
                    // isOccupied is cleared at the start of each scan, so it tells of the last one.
                    isOccupied = true;
                    CollectInfo(c);
                }
                else if(c.tag == tagFilter)
                {
                    isOccupied = true;
                    CollectInfo(c);
                }
            }
        }

        /// <summary>
        /// Identical to FireRadar except that the sphere uses rad instead of radius. Any change to
        /// one should be mirrored in the other.
        /// </summary>
        public virtual void FireRadar(float rad)
        {
            overlapObjs.Clear();
            angles.Clear();
            count = 0;
            isOccupied = false;
            lastRadarUpdate = Time.timeSinceLevelLoad;
            Collider[] collidersInRange = null;

            if (layerMask == 0)
            {
                collidersInRange = Physics.OverlapSphere(myTransform.position, rad);
            }
            else
            {
                collidersInRange = Physics.OverlapSphere(myTransform.position, rad, layerMask);
            }

            foreach (Collider c in collidersInRange)
            {
                if (excludedObjSet.Contains(c))
                {
                    continue;
                }
                if (tagFilter.Length == 0)
                {
                    isOccupied = true;
                    CollectInfo(c);
                }
                else if (c.tag == tagFilter)
                {
                    isOccupied = true;
                    CollectInfo(c);
                }
            }
        }
        
        /// <summary>
        /// Returns null for an out-of-range index instead of throwing.
        /// </summary>
        public virtual Pair<Side, float> GetOverlapLocation(int index)
        {
            if (index >=0 && index < angles.Count)
            {
                return angles[index];
            }
            return null;
        }

        public virtual GameObject GetOverlapGameObject(int index)
        {
            if (index >= 0 && index < overlapObjs.Count)
            {
                return overlapObjs[index];
            }
            return null;
        }

        protected virtual void CollectInfo(Collider c)
        {
            count++;
            // Measured to the collider's transform origin, not to its nearest surface point.
            Vector3 A = c.transform.position - myTransform.position;
            Vector3 B = myTransform.forward;
            // Distance to the collider. This local hides the radius field.
            float radius = Vector3.Magnitude(A);
            float cosAngle = Vector3.Dot(B,A) / radius; // B . A = |B| * |A| * cos(angle) therefore par = cosAngle

            Pair<Side, float> pair = new Pair<Side, float>();
            float angle;

            // Approximately catches values that have rounded slightly past 1 or -1, where Acos
            // would return NaN.
            if (Mathf.Approximately(cosAngle, 1.0f))
            {
                angle = 0;
                pair.first = Side.Front;
            }
            else if (Mathf.Approximately(cosAngle, -1.0f))
            {
                angle = 180.0f;
                pair.first = Side.Back;
            }
            else
            {
                // Unsigned angle from forward in degrees, 0 to 180. For example, a collider at
                // local (1,0,1) gives a cosine of 0.707 and an angle of 45.
                angle = Mathf.Acos(cosAngle) * Mathf.Rad2Deg;
            }

            // The sign of the cross product's local y gives the side: positive for objects on the
            // right, negative for those on the left. These labels overwrite Front or Back, which
            // remain only when y is exactly zero.
            Vector3 nA = Vector3.Cross(B, A);
            nA = myTransform.InverseTransformDirection(nA);

            if (nA.y < 0)
            { 
                pair.first = Side.Left;
            }
            else if (nA.y > 0)
            {
                pair.first = Side.Right;
            }
            if (drawDebugVectors)
            {
                Debug.DrawRay(myTransform.position, A, Color.green);
                Debug.DrawRay(myTransform.position, nA, Color.yellow);
            }
            pair.second = angle;
            angles.Add(pair);
            overlapObjs.Add(c.gameObject);
        }

        /// <summary>
        /// A null collider is skipped, but the set is rebuilt either way.
        /// </summary>
        public void addExcludedObj(Collider c)
        {
            if(c != null)
            {
                excludedObjects.Add(c);
            }
            updateExcludedSet();
        }

        public void addExcludedObjs(Collider[] cs)
        {
            if (cs.Length > 0)
            {
                foreach (Collider c in cs)
                {
                    excludedObjects.Add(c);
                }
            }
            updateExcludedSet();
        }

        /// <summary>
        /// Compares squared distances to avoid square roots and keeps the first of equally close
        /// objects.
        /// </summary>
        public virtual GameObject GetClosestGO(bool updateRadar = true)
        {
            if (updateRadar)
            {
                FireRadar();
            }
            // Too many possiblities of returning NULL
            if(overlapObjs.Count == 0)
            {
                return null;
            }
            GameObject closestGoSoFar = overlapObjs[0];
            float sqrdRadiusToClosest = (myTransform.position - closestGoSoFar.transform.position).sqrMagnitude;

            for (int i = 1; i < overlapObjs.Count; i++)
            {
                float sqrdRadiusToCurrent = (overlapObjs[i].transform.position - myTransform.position).sqrMagnitude;
                if (sqrdRadiusToCurrent < sqrdRadiusToClosest)
                {
                    sqrdRadiusToClosest = sqrdRadiusToCurrent;
                    closestGoSoFar = overlapObjs[i];
                }
            }
            return closestGoSoFar;
        }

        /// <summary>
        /// Only adds entries, so colliders removed from the list stay in the set.
        /// </summary>
        private void updateExcludedSet()
        {
            // Is the contains of hash sets O(1) << O(n)
            foreach (Collider c in excludedObjects)
            {
                excludedObjSet.Add(c);
            }
        }

        /// <summary>
        /// Leaves IsOccupied and LastRadarUpdate as the last scan set them.
        /// </summary>
        public void ClearRadar()
        {
            overlapObjs.Clear();
            angles.Clear();
            count = 0;
        }
    }
}
