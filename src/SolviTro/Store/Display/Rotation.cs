/*
 * Spins its object about its local up axis at rotationSpeed degrees per second, stepped in
 * FixedUpdate.
 */
using UnityEngine;

namespace SolviTro.Store.Display
{
    public class Rotation : MonoBehaviour
    {
        public float rotationSpeed;

        // Use this for initialization
        void Start()
        {

        }

        void FixedUpdate()
        {
            transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
        }
    }
}
