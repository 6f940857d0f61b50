/*
 * Moves the player forward along z at speed units per second and works out which tile it is on.
 * Once it reaches endTile, it snaps back to its starting z, so the same stretch of road repeats.
 * RoadManager sets endTile and reads currentTile.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    [HideInInspector]
    public Vector3 startPos;
    public float speed = 8f;
    [HideInInspector]
    public int endTile = 8;
    [HideInInspector]
    public int currentTile = 1;
    private int tileLength = 24;

    //Singleton
    public static PlayerManager Instance;

    void Awake()
    {
        Instance = this;
        startPos = this.transform.position;
        Invoke("setActive(false)", 2f);
    }

    void Update()
    {
        transform.position += Vector3.forward * Time.deltaTime * speed;
        // Tiles are tileLength (24) units long and numbered from 1, e.g. z = 50 gives 50/24 + 1 = 3.
        currentTile = (int) transform.position.z/tileLength + 1;
        if (this.currentTile >= endTile)
        {
            ResetVehicle();
        }
    }

    private void ResetVehicle()
    {
        // Only z is reset; x and y are kept, so the lane and height the player had carry across
        // the wrap.
        this.transform.position = new Vector3(this.transform.position.x,
                                              this.transform.position.y,
                                              this.startPos.z);
    }
}
