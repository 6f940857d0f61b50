/*
 * Splits a radar's scan results into equal angular sectors and answers directional questions about
 * them. Awake sizes the sectors from numberOfQuadrants and builds a lookup table that numbers the
 * left half in reverse order. GetOccupiedQuadrants then turns each hit's unsigned angle and side
 * into a sector number. IsFront, IsBack, Sweep and IsObstacle can each run a fresh scan first or
 * reuse the last one, and all of them read the hit lists that the base Radar fills.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolviTro.Enviroment.Cars
{
    public class QuadrantRadar : Radar
    {
        /// <summary>
        /// Whatever is set in the inspector is replaced with magenta in Awake.
        /// </summary>
        [Tooltip("If you cannot see the quadrant vector lines --> change alpha to 1")]
        public Color debugQuadrantColor;
        public bool debugTest;

        [Tooltip("How many Quadrants do you want to split the radar into? Think of a Unit Circle." +
        "Note: If you change the slider during runtime then this will invalidate the results." +
        "Also: if Even --> Two special cases = 180 exactly and 0 degrees exactly; If odd --> there" +
        "is only one special case = zero degrees. Best bet is to keep it odd to make only one special case check")]
        [Range(2, 10)]
        public int numberOfQuadrants = 4;
        /// <summary>
        /// Integer half of numberOfQuadrants, so 5 gives 2. It is set by InitQuadrantArray and
        /// added to left-side sector indices.
        /// </summary>
        private int halfNumberQuadrants;
        /// <summary>
        /// Maps a raw sector index to the sector number that is reported. It is built once in
        /// Awake, so later changes to numberOfQuadrants are not reflected.
        /// </summary>
        private int[] quadrantNumbers;
        /// <summary>
        /// Width of one sector in degrees, 360 divided by the sector count, e.g. 90 for four
        /// sectors.
        /// </summary>
        private float angle;
        /// <summary>
        /// Seconds counted toward the next debug scan in Update.
        /// </summary>
        private float time;
        public float maxTime = 2.0f;

        protected override void Awake()
        {
            base.Awake();
            angle = 360f / numberOfQuadrants;
            debugQuadrantColor = Color.magenta;
            InitQuadrantArray(out quadrantNumbers);
        }

        public void Update()
        {
            // Debug mode only: draws the sector rays every frame and, every maxTime seconds, scans
            // and logs the occupied sectors.
            if (debugTest)
            {
                drawDebugQuadrants();
                time += Time.deltaTime;
                if(time > maxTime)
                {
                    FireRadar();
                    List<int> Quadrants = GetOccupiedQuadrants();
                    foreach (int q in Quadrants)
                    {
                        Debug.Log(q);
                    }
                    time = 0.0f;
                }
            }
        }

        public List<int> GetOccupiedQuadrants()
        {
            List<int> ret = new List<int>();
            try
            {
                foreach (Pair<Side, float> a in OverlapLocations)
                {
                    // Hit angles run from 0 to 180 away from forward whichever side the hit is on,
                    // so this counts sectors from forward within one half. With four sectors of
                    // 90, a hit at 135 degrees gives 1.
                    int Qnum = (int)(a.second / angle);
                    // Left hits are shifted into the second half of the table, which runs
                    // backwards. With four sectors the table is 0,1,3,2, so a Left hit at 45
                    // degrees looks up index 2 and reports 3, and one at 135 reports 2.
                    if (a.first == Side.Left)
                    {
                        // A Left hit at exactly 180 degrees with an even count would run one past
                        // the array, so it is kept in the last sector.
                        Qnum = quadrantNumbers[Mathf.Min(Qnum + halfNumberQuadrants, numberOfQuadrants - 1)];
                    }
                    else if (a.first == Side.Front)
                    {
                        // Front hits are reported as sector 0 whatever their angle. Right and Back
                        // hits keep the raw index computed above.
                        Qnum = quadrantNumbers[0];
                    }
                    ret.Add(Qnum);
                }
            }
            catch (System.Exception e)
            {
                // Any exception stops the loop, but the sectors gathered so far are still
                // returned.
                Debug.LogWarning(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Fills the first half with 0 to half-1 in order, then fills the rest with the highest
        /// indices counting down. Five sectors give 0,1,4,3,2.
        /// </summary>
        private void InitQuadrantArray(out int[] qNums)
        {
            halfNumberQuadrants = (numberOfQuadrants / 2);
            qNums = new int[numberOfQuadrants];
            int qnums_index = 0;
            for(qnums_index = 0; qnums_index < halfNumberQuadrants; qnums_index++)
            {
                qNums[qnums_index] = qnums_index;
            }
            for (int qIndex = numberOfQuadrants-1; qIndex >= halfNumberQuadrants; qIndex--)
            {
                qNums[qnums_index] = qIndex;
                qnums_index++;
            }
        }

        /// <summary>
        /// True when any hit lies within the given angle of forward, on either side. With
        /// updateRadar false it tests the previous scan.
        /// </summary>
        public bool IsFront(float angle, bool updateRadar = true)
        {
            if (updateRadar)
            {
                FireRadar();
            }
            foreach (Pair<Side,float> a in OverlapLocations)
            {
                if (a.second < angle)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any hit lies within the given angle of straight behind, meaning its angle
        /// exceeds 180 minus that angle.
        /// </summary>
        public bool IsBack(float angle, bool updateRadar = true)
        {
            if (updateRadar)
            {
                FireRadar();
            }
            foreach (Pair<Side, float> a in OverlapLocations)
            {
                if (a.second > (180 - angle))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the objects that match the side and angle, or null rather than an empty list
        /// when none match.
        /// </summary>
        public List<GameObject> Sweep(float angle, Side side, bool updateRadar = true)
        {
            if (updateRadar)
            {
                FireRadar();
            }
            List<GameObject> ret = null; 
            System.Predicate<int> func = constructPredicate(angle, side);

            // Count equals the length of both hit lists, because CollectInfo adds one entry to
            // each per counted collider, so every index here is in range.
            for (int i = 0; i < Count; i++)
            {
                if (func(i))
                {
                    if (ret == null)
                    {
                        ret = new List<GameObject>();
                    }
                    ret.Add(GetOverlapGameObject(i));
                }
            }
            return ret;
        }

        /// <summary>
        /// Behaves like the other overload but scans with the given radius instead of the radius
        /// field.
        /// </summary>
        public List<GameObject> Sweep(float angle, Side side, float rad, bool updateRadar = true)
        {
            if (updateRadar)
            {
                FireRadar(rad);
            }
            List<GameObject> ret = null;
            System.Predicate<int> func = constructPredicate(angle, side);
            
            for (int i = 0; i < Count; i++)
            {
                if (func(i))
                {
                    if (ret == null)
                    {
                        ret = new List<GameObject>();
                    }
                    ret.Add(GetOverlapGameObject(i));
                }
            }
            return ret;
        }

        /// <summary>
        /// Stops at the first matching hit, so it builds no list.
        /// </summary>
        public bool IsObstacle(float angle, Side side, float rad, bool updateRadar = true)
        {
            if (updateRadar)
            {
                FireRadar(rad);
            }
            System.Predicate<int> func = constructPredicate(angle, side);

            for (int i = 0; i < Count; i++)
            {
                if (func(i))
                {
                    return true;
                }
            }
            return false;
        }

        // might be slow since running lumbda expression lots of times
        private System.Predicate<int> constructPredicate(float angle, Side side)
        {
            // Front and Back compare only against forward and backward. Left and Right accept
            // angles within the given spread on either side of 90 degrees and also require the
            // hit's side label, so a spread of 30 on Left matches Left hits from 60 to 120
            // degrees.
            System.Predicate<int> func = null;
            switch (side)
            {
                case (Side.Front):
                    func = (int i) => GetOverlapLocation(i).second < angle;
                    break;
                case (Side.Back):
                    func = (int i) => GetOverlapLocation(i).second > (180.0f - angle);
                    break;
                case (Side.Left):
                    func = (int i) => {
                        Pair<Side, float> pair = GetOverlapLocation(i);
                        return (pair.second >= (90.0f - angle) && pair.second <= (90.0f + angle) && pair.first == Side.Left);
                    };
                    break;
                case (Side.Right):
                    func = (int i) => {
                        Pair<Side, float> pair = GetOverlapLocation(i);
                        return (pair.second >= (90.0f - angle) && pair.second <= (90.0f + angle) && pair.first == Side.Right);
                    };
                    break;
            }
            return func;
        }

        public void drawDebugQuadrants()
        {
            Vector3[] a = new Vector3[numberOfQuadrants];
            Vector3 forward = myTransform.forward;

            // First Draw X-Length Vectors oriented in the Forward direction of gameObject
            for (int i = 0; i < numberOfQuadrants; i++)
            {
                a[i] = forward;
                // Each ray is drawn after rotating, so the first points one sector to the left of
                // forward. The last, after a full turn, points forward again.
                forward = (Quaternion.AngleAxis(-angle, myTransform.up) * forward);
                Debug.DrawRay(myTransform.position, forward * radius, debugQuadrantColor);
            }

        }
    }

}
