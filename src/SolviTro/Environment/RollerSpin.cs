using UnityEngine;
namespace SolviTro.Environment {
    /// <summary>
    /// Spins a roller around its local left axis at baseMultiplier * parallaxMultiplier degrees per
    /// second.
    /// </summary>
    public class RollerSpin : MonoBehaviour {
        public float baseMultiplier = 15;
        public float parallaxMultiplier = 1;

        // Use this for initialization
        void Start () {

        }

        // Update is called once per frame
        void Update () {
            transform.Rotate (Vector3.left * baseMultiplier * parallaxMultiplier * Time.deltaTime);
        }
    }

}
