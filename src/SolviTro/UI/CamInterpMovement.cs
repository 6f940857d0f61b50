/*
 * Eases the camera on this object into a fixed pose behind the target after Space is pressed.
 * Start builds two curves, each sampled at zoom: one gives the pitch, the other the distance back
 * from the target. Update records the start time, and FixedUpdate blends toward that pose over
 * totalTime seconds.
 */
using UnityEngine;

namespace SolviTro.UI
{
    //
    // Custom interpolation using lerp and slerp. On key press, have animation curve to start lerping from first position to second position
    // give easeInOut

    public class CamInterpMovement : MonoBehaviour
    {
        [Tooltip("Initial Pos")]
        public Transform source;
        [Tooltip("Final Pos")]
        public Transform target;

        public float zoom = 0.5f;
        public float totalTime = 5.0f;
        public float startAngle = 75;
        public float finalAngle;

        bool isLerping;
        float timeSinceLerping;

        AnimationCurve pitchCurve;
        AnimationCurve distanceCurve;

        /// <summary>
        /// True while no interpolation is running.
        /// </summary>
        public bool IsInterComplete
        {
            // This is also true before Space is first pressed, since isLerping starts false.
            get { return !isLerping; }
        }

        void Start()
        {
            pitchCurve = AnimationCurve.EaseInOut(0, finalAngle, 1, startAngle);
            Keyframe[] keyframes = new Keyframe[2];
            keyframes[0] = new Keyframe(0, 0.5f);
            keyframes[0].outTangent = 0;

            keyframes[1] = new Keyframe(1, 60);
            keyframes[1].inTangent = 90;

            distanceCurve = new AnimationCurve(keyframes);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                startLerping();
            }
        }

        /// <summary>
        /// Pressing Space during a run resets the clock, so the run starts over from the current
        /// pose.
        /// </summary>
        void startLerping()
        {
            isLerping = true;
            timeSinceLerping = Time.time;
        }

        void InterTransform(Transform source, Transform target, float inTime)
        {
            float pitch = pitchCurve.Evaluate(zoom);
            var yaw = target.rotation.eulerAngles.y;

            var rot = Quaternion.Euler(pitch, yaw, 0);

            var dir = Vector3.forward * distanceCurve.Evaluate(zoom);

            // Stepping back from the target along the pitched and yawed forward axis leaves the
            // camera facing the target, and the yaw follows the target's own rotation.
            var pos = target.position - (rot * dir);

            //lerp and slerp
            transform.position = Vector3.Lerp(transform.position, pos, inTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, inTime);
        }

        private void FixedUpdate()
        {
            if (isLerping)
            {
                float timeSinceStart = Time.time - timeSinceLerping;
                // The fraction is used as the blend factor from wherever the camera is now, so
                // each step closes a growing share of the gap. With totalTime 5, a step at 2.5 s
                // closes half of it.
                float percentComplete = timeSinceStart / totalTime;

                InterTransform(source, target, percentComplete);

                Debug.Log(percentComplete);

                if (percentComplete >= 1.0f)
                {
                    isLerping = false;
                }
            }
        }

    }
}
