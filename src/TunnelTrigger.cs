using UnityEngine;

public class TunnelTrigger : MonoBehaviour
{
    /// <summary>
    /// A count rather than a flag stays positive while neighbouring pieces overlap at their joins.
    /// </summary>
    public int tunnelCollisions;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Unity only raises trigger events when at least one of the two colliders has a Rigidbody.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("TransitionPiece"))
        {
            tunnelCollisions++;
        }
    }


    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("TransitionPiece"))
        {
            tunnelCollisions--;
        }
    }
}
