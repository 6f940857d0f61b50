using SolviTro.Environment.Pedestrians;
using UnityEngine;

namespace SolviTro.Tools.Effects
{
    /// <summary>
    /// This class is for testing cannon variations of dropped off objects on a test scene
    /// rather than from any pedestrian drop off
    /// </summary>
    public class CannonController : MonoBehaviour
    {
        public GameObject cannonBarrel;
        /// <summary>
        /// Additional cannon variations, which must have their own components attached from their
        /// original class types. AiPedestrian contains a movement variable, that pushes the object
        /// in one direction when the cannon fires.  This object and its variables must be removed when
        /// the cannon is in a dropoff state.
        /// </summary>
        public GameObject firePrefab;
        /// <summary>
        /// Scales the whole direction, so the impulse grows with the skew. Forward (0,0,1) plus
        /// skew (0.5,0,0.5) at force 50 gives (25,0,75).
        /// </summary>
        public float force = 50;
        [Range(0, 10)]
        public float maxTorque = 10;

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.J))
            {
                GameObject newObj = Instantiate(firePrefab);
                AiPedestrian ai = newObj.GetComponent<AiPedestrian>();
                if (ai != null)
                {                    
                    // Zeroing the pedestrian's own movement leaves the impulse as the only push.
                    ai.posSpeed = 0;
                    ai.ParallaxSpeed = 0;
                }
                Vector3 skew = new Vector3(Random.Range(0f, 1f), 0, Random.Range(0f, 1f));
                FireCannon((cannonBarrel.transform.forward + skew) * force, newObj.GetComponent<Rigidbody>());
            }

            else if(Input.GetKeyDown(KeyCode.L))
            {
                GameObject newObj = Instantiate(firePrefab);
                AiPedestrian ai = newObj.GetComponent<AiPedestrian>();
                if (ai != null)
                {
                    ai.posSpeed = 0;
                    ai.ParallaxSpeed = 0;
                }
                Vector3 skew = new Vector3(Random.Range(0f, 1f), 0, Random.Range(0f, 1f));
                // Negates the forward vector and the skew together, so L fires opposite to J.
                FireCannon((-(cannonBarrel.transform.forward + skew)) * force, newObj.GetComponent<Rigidbody>());
            }
        }


        public void FireCannon(Vector3 fireForce, Rigidbody fireObject = null)
        {
            if (fireObject == null)
            {
                // On a missing Rigidbody the instantiated object stays where it spawned.
                Debug.LogError("GameObject is null. Cannot fire Null object");
                return;
            }

            // The body moves to the barrel before the impulse. Impulse mode changes velocity at
            // once by fireForce divided by mass.
            fireObject.transform.position = cannonBarrel.transform.position;
            fireObject.transform.rotation = cannonBarrel.transform.rotation;
            fireObject.AddForce(fireForce, ForceMode.Impulse);           
        }
    }
}
