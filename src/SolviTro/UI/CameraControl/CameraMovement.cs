/*
 * Drives the single active camera, since the newest camera replaces any earlier one. Start decides
 * whether the player must wait for the intro interpolation. Each LateUpdate unlocks movement when
 * the intro ends, or otherwise places the camera once. It starts a coroutine that slides the base
 * position's x toward the player, then sets the camera to that base plus the offset of every
 * modifier component.
 */
using SolviTro.Player;
using System.Collections;
using UnityEngine;

namespace SolviTro.UI.CameraControl
{
    public class CameraMovement : MonoBehaviour
    {
        protected static CameraMovement _instance;
        [Space(5), Header("Rotate Towards Player Location")]
        public bool lockOn;

        [Space(5), Header("Delay")]
        public float timeUntilDestination;


        private Transform playerTransform;

        private Vector3 startOffset;

        //local copy of Startoffset
        private Vector3 camPos;


        private CamInterpMovement camInterpScript;

        [HideInInspector]
        public CameraMovementModifier[] modifiers;

        private Vector3 currentPosition;

        [Space(5), Header("Use Default Pos/Rot")]
        public bool useDefaultCameraPos = true;
        public bool useDefaultCameraRot = true;

        [Space(5), Header("Play intro Sequence")]
        public bool runInterpolation = true;       //bool for camera startup interpolation

        public Vector3 defaultPos = new Vector3(0f, 5f, -7f);
        private Quaternion defaultRot = Quaternion.Euler(16f, 0f, 0f);
        private bool runOnce = true;

        public static CameraMovement Instance
        {
            get
            {
                return _instance;
            }
        }

        private void Awake()
        {
            // When a second camera wakes, the earlier camera's whole object is destroyed and the
            // new one takes its place.
            if (_instance != null)
            {
                Debug.LogWarning("There is already a camera in play. Deleting old, instantiating new");
                Destroy(CameraMovement.Instance.gameObject);
                CameraMovement._instance = this;
            }
            else
            {
                CameraMovement._instance = this;
            }

            // Each component on this object that implements CameraMovementModifier has its
            // deltaMovement added to the base position in LateUpdate.
            modifiers = GetComponents<CameraMovementModifier>();
            currentPosition = defaultPos;
        }

        void Start()
        {
            playerTransform = GameObject.FindWithTag("Player").transform;
            camInterpScript = GetComponent<CamInterpMovement>();

            camInterpScript.enabled = runInterpolation;
            // With no TutorialCanvas in the scene, the player can move at once only when no intro
            // runs. Otherwise LateUpdate unlocks movement when the intro finishes.
            if (GameObject.Find("TutorialCanvas") == null)
            {
                PlayerCon.Instance.canMove = !runInterpolation;
            }
        }

        void LateUpdate()
        {
            if (runInterpolation)
            {
                if (camInterpScript.IsInterComplete && GameObject.Find("TutorialCanvas") == null)
                {
                    PlayerCon.Instance.canMove = true;
                }
            }
            else
            {
                if (runOnce)
                {
                    initPos();

                    runOnce = false;
                }
            }


            // Can maintain lock-on rotation here.
            if (PlayerCon.Instance.isMoving)
            {
                // A new coroutine starts on every frame the player is moving, so several can run
                // together. Each one pulls currentPosition toward the destination it captured.
                StartCoroutine(followCamera());
            }

            if (PlayerCon.Instance.canMove)
            {

                // For example, a base of (0, 5, -7) plus one offset of (0, -1, 0.5) puts the
                // camera at (0, 4, -6.5). While the player cannot move, the position is left
                // unchanged.
                Vector3 newCameraPosition = currentPosition;
                for (int i = 0; i < modifiers.Length; i++)
                {
                    newCameraPosition += modifiers[i].deltaMovement;
                }
                transform.position = newCameraPosition;
            }
        }

        void initPos()
        {
            //Initialize Camera Position on Start
            if (!useDefaultCameraPos)
            {
                // Adding this back to the player position gives the camera's own current position,
                // so the camera stays where the scene placed it.
                Vector3 StartCameraDist = transform.position - playerTransform.position;

                startOffset = playerTransform.position + StartCameraDist;
            } else
            {
                // For example, a player at (2, 0, 0) with the default offset gives (2, 5, -7).
                startOffset = playerTransform.position + defaultPos;
            }

            transform.position = startOffset;
            // The start position is the base the modifier offsets are added to from now on.
            currentPosition = startOffset;

            if (useDefaultCameraRot)
            {
                transform.rotation = defaultRot;
            }
        }

        IEnumerator followCamera()
        {
            float elapsedTime = 0f;
            elapsedTime += Time.deltaTime;
            // Only x follows the player, at half its value, so a player at x 4 draws the camera
            // toward x 2. The destination is fixed when the coroutine starts.
            Vector3 cameraDestination = new Vector3(playerTransform.position.x / 2, currentPosition.y, currentPosition.z);

            // needed to change from remainingDistance because it is not normalized
            float SqrRemDistanceMag = (currentPosition - cameraDestination).sqrMagnitude;

            while(SqrRemDistanceMag > Mathf.Epsilon)
            {
                elapsedTime += Time.deltaTime;
                // Once elapsedTime reaches timeUntilDestination the factor is at least 1. Lerp
                // clamps it and lands exactly on the destination, which ends the loop.
                currentPosition = Vector3.Lerp(currentPosition, cameraDestination, elapsedTime / timeUntilDestination);

                SqrRemDistanceMag = (currentPosition - cameraDestination).sqrMagnitude;

                yield return new WaitForEndOfFrame();
            }

        }
    }
}
