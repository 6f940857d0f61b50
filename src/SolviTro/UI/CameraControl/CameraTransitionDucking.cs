/*
 * Gives CameraMovement a ducking offset. While the tunnel trigger counts any pieces, the camera
 * eases from the Normal point toward DuckTarget, and it eases back once the count is zero.
 */
using UnityEngine;

namespace SolviTro.UI.CameraControl
{
    public class CameraTransitionDucking : MonoBehaviour, CameraMovementModifier
    {
        public Transform DuckTarget;
        public Transform Normal;
        public Vector3 angleOfst;
        public TunnelTrigger trigr;
        private bool transitionState;
        private CameraMovement movement;

        private float transitionPosition { //this is the position variable in the crossfadbetween ducker and idle.
            get
            {
                return tPos;
            }
            set
            {
                // The value is clamped to 0..1, so at half a unit per second a full transition
                // either way takes two seconds.
                tPos = (value < 1 ? (value > 0 ? value : 0) : 1);
            }
        }
        private float tPos;
        void Start()
        {
            movement = this.GetComponent<CameraMovement>();
        }
        private void Update()
        {
            if (trigr.tunnelCollisions > 0)

            {
                //cross the tunnel;
                transitionPosition += Time.deltaTime/2;
            }
            else if (trigr.tunnelCollisions == 0)
            {
                transitionPosition -= Time.deltaTime/2;
                
            }
            // lerp with dampening
            position = Vector3.Lerp(Normal.position, DuckTarget.position, Mathf.Sin(transitionPosition * 0.5f * Mathf.PI)) - Normal.position;
        }
        private Vector3 position;

        public Vector3 deltaMovement
        {
            get
            {
                return position;
            }
        }
    }
}
