/*
 * Variant of RoadSpawner for segments that tilt about x. Each new segment goes at the previous
 * one's z plus roadLength scaled by the cosine of that segment's x angle, so tilted segments still
 * meet end to end. During setup, CurvedParallax updates each segment's rotation. Its Update only
 * spawns and has no tilt easing.
 */
using UnityEngine;
using SolviTro.Tools.ObjectPoolSystem;

namespace SolviTro.Spawners
{
    [RequireComponent(typeof(ResourcePooling))]
    public class RoadSpawner_Curved : RoadSpawner
    {
        void SpawnRoadInit()
        {
            accLast = Spawn(areaMin, areaMax, new Vector3(this.transform.position.x, this.transform.position.y,
                    -1 * zOfst));
            accLast.GetComponent<CurvedParallax>().UpdateRotation();
            for (int i = 1; i < GetComponent<MutiplePooling>().poolSize; i++)
            {
                accLast = Spawn(areaMin, areaMax, new Vector3(0, 0,
                    accLast.transform.position.z + Mathf.Cos(accLast.transform.rotation.eulerAngles.x * Mathf.Deg2Rad) * (roadLength - Time.deltaTime)));
                accLast.GetComponent<CurvedParallax>().UpdateRotation();
            }
            accCurr = accLast;
        }

        void SpawnRoad()
        {
            accCurr = Spawn(areaMin, areaMax, accLast.transform.position
                + new Vector3(0, 0, Mathf.Cos(accLast.transform.rotation.eulerAngles.x * Mathf.Deg2Rad) * (roadLength - Time.deltaTime)));
            accLast = accCurr;
        }

        void Update()
        {
            UpdateAreaRange();
            
            if (accLast.transform.position.z <= this.transform.position.z - roadLength)
            {
                Invoke("SpawnRoad", 0f);
            }
        }
    }
}
