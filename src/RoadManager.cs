/*
 * Builds a fixed row of road tiles and recycles them as the player drives. Awake instantiates
 * numRoads_Total tiles 24 units apart and sets where PlayerManager wraps. Each time the player's
 * tile number changes, Update fills the tile numRoads_Visible ahead with new objects and clears an
 * earlier one.
 */
using UnityEngine;

public class RoadManager : MonoBehaviour
{
    
    private Vector3 pos_Start;
    private GameObject playerRef;
    private GameObject roadRef;
    private PlayerManager playerManager;

    private GameObject[] roads;

    private Vector3 pos_Player;

    private int lastCurrentTile;
    
    [Tooltip("NOTE: numRoads_Total must be greater than numRoads_Visible*2 + 1.  A lower value will result in no road population among other errors.")]
    public int numRoads_Total = 6;
    public int numRoads_Visible = 2;

    public float roadDensity = 1f;
    public float sidewalkDensity = 1f;
    
    private void Awake()
    {
        roadRef = Resources.Load<GameObject>("prefabs/Road");

        pos_Player = Resources.Load<GameObject>("prefabs/Bus").transform.position;
        pos_Start = new Vector3(pos_Player.x, pos_Player.y - 1, pos_Player.z - 12f);
        
        playerRef = GameObject.FindGameObjectsWithTag("Player")[0];
        // The player wraps before the last numRoads_Visible tiles; with 6 total and 2 visible,
        // endTile is 4.
        playerRef.transform.GetComponentsInChildren<PlayerManager>()[0].endTile = numRoads_Total - numRoads_Visible;
        playerManager = playerRef.GetComponent<PlayerManager>();
        roads = new GameObject[numRoads_Total];

        for (int i = 0; i < numRoads_Total; i++)
        {
            roads[i] = Instantiate(roadRef, pos_Start + new Vector3(0, 0, 24 * i), Quaternion.identity);
            roads[i].GetComponent<RoadObject>().SetDensity(roadDensity, sidewalkDensity);
            // Tiles below numRoads_Visible - 1 and from endTile on are made unplayable and stay
            // empty; with 6 and 2 that is tile 0 and tiles 4 and 5.
            if (i < numRoads_Visible - 1 || i >= playerManager.endTile)
            {
                roads[i].GetComponent<RoadObject>().SetIsPlayable(false);
            }
        }
    }

    private void Update()
    {
        if (playerManager.currentTile != lastCurrentTile)
        {
            lastCurrentTile = playerManager.currentTile;
            
            int newTile_index = lastCurrentTile + numRoads_Visible;
            // Wraps the index around the row; for example, tile 4 + 2 = 6 reaches 6 and becomes 0.
            if (newTile_index >= numRoads_Total)
            {
                newTile_index -= numRoads_Total;
            }
            roads[newTile_index].GetComponent<RoadObject>().RandomizeObjects();
             
            // Tile numbers start at 1, so tile 3 clears roads[2].
            int killTile_index = lastCurrentTile - 1;
            roads[killTile_index].GetComponent<RoadObject>().ClearObjects();
        }
    }
}
