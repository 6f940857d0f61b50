/*
 * Manages the random objects on one road tile. RandomizeObjects first destroys the previous set.
 * It then picks a random road prefab for each of three lanes and a random sidewalk prefab for each
 * side, keeping each one only with a chance set by its density. Unplayable tiles are cleared and
 * left empty.
 */
using UnityEngine;

public class RoadObject : MonoBehaviour
{
    private GameObject[] spawnedObjects;
    private GameObject[] sidewalkSpawnables;
    private GameObject[] roadSpawnables;

    private float laneOfst = 2f;
    private float sidewalkOfst = 4f;

    private float roadDensity = 1.0f;
    private float sidewalkDensity = 1.0f;
    [HideInInspector]
    public bool isPlayable = true;
    private void Awake()
    {
        // Five slots: lanes use 1 to 3 and sidewalks use 0 and 4, so ClearObjects reaches every
        // spawned object.
        spawnedObjects = new GameObject[5];
        sidewalkSpawnables = Resources.LoadAll<GameObject>("prefabs/spawnables/sidewalk");
        roadSpawnables = Resources.LoadAll<GameObject>("prefabs/spawnables/road");
    }

    public void SetDensity(float rd, float sd) { roadDensity = rd; sidewalkDensity = sd; }

    public void RandomizeObjects() 
    {
        ClearObjects();
        
        if(isPlayable)
        {
            int r;
            
            for (int i = 1; i <= 3; i++) //Road
            {    
                r = Random.Range(0, roadSpawnables.Length);
                // Lane x offsets are (i-2)*2, giving -2, 0 and 2 for lanes 1 to 3.
                spawnedObjects[i] = Instantiate(roadSpawnables[r],
                                                this.transform.position + new Vector3((i-2)*laneOfst, 1, 0),
                                                Quaternion.identity);
                r = Random.Range(0, 100);
                // r runs 0 to 99, and an object is kept when r <= density*100; density 0.7 keeps
                // 71 of 100 rolls, and 1 keeps all.
                if (r > roadDensity*100) { Destroy(spawnedObjects[i]); }
            }
            
            for (int i = 0; i <= 1; i++) //SideWalk
            {
                r = Random.Range(0, sidewalkSpawnables.Length);
                // Sidewalk x is (i-0.5)*8, giving -4 and 4, stored in slots 0 and 4.
                spawnedObjects[i*4] = Instantiate(sidewalkSpawnables[r],
                                                this.transform.position + new Vector3((i-0.5f)*2*sidewalkOfst, 1, -12),
                                                Quaternion.identity);
                r = Random.Range(0, 100);
                if (r > sidewalkDensity*100) { Destroy(spawnedObjects[i*4]); }
            }
        }
    }

    public void ClearObjects()
    {
        for (int i = 0; i < spawnedObjects.Length; i++)
        {
            Destroy(spawnedObjects[i]);
        }
    }

    private void Update()
    {

    }
    
    private void SetRoadObjActive(bool b)
    {
        
    }

    private void SetSidewalkObjActive(bool b)
    {

    }

    /// <summary>
    /// Re-randomizes at once, so setting false clears the tile immediately.
    /// </summary>
    public void SetIsPlayable(bool b) { isPlayable = b; RandomizeObjects();}
}
