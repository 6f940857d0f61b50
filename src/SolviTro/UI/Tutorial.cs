/*
 * Runs a scripted first-play tutorial as one coroutine in three stages: steering, picking up a
 * passenger with the Action button, and dropping off a Purple passenger at a stop. Each stage
 * waits until the player does the step. The pause is made by a gradual time slowdown and a UI
 * panel, then time is ramped back up. The steering direction picks the side (x = 4 or -4) where
 * the passenger and stop spawn. At the end, movement is re-enabled, and after three seconds the
 * stop and the tutorial object are destroyed.
 */
using SolviTro.Environment;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolviTro.UI
{
    public class Tutorial : MonoBehaviour
    {
        public GameObject movementUI;
        public GameObject pedestrianUI;
        public GameObject stopUI;
        public GameObject firstPedestrian;
        public GameObject firstStop;
        /// <summary>
        /// The running slowdown, stopped when time starts again so it cannot set the scale to 0
        /// after the ramp back up.
        /// </summary>
        private IEnumerator timeStop;

        // Use this for initialization
        void Start()
        {
            StartCoroutine(TutorialRoutine());
        }

        IEnumerator TutorialRoutine()
        {
            // The player cannot steer during the three-second lead-in.
            Player.PlayerCon.Instance.canMove = false;
            Player.Bus bus = GameObject.Find("Bus").GetComponent<Player.Bus>();

            string passPath = "prefabs/Gameplay/Passenger/Passenger1";
            string stopPath = "prefabs/Gameplay/BusStops/BusStop1";

            bool moveTutorial = false;
            bool passTutorial = false;
            bool stopTutorial = false;

            // Set by the first steering input: right gives 4 and left -4. Both later spawns use
            // it, so they appear on the side the player first steered toward.
            int spawnXLocation = 0;
            yield return new WaitForSeconds(3);

            // Time slows while steering is allowed. The handle is kept so this slowdown can be
            // stopped before the matching ramp-up.
            StartCoroutine(timeStop = TimeStop());

            Player.PlayerCon.Instance.canMove = true;

            movementUI.SetActive(true);
            // Moves the tutorial object above and just ahead of the bus (y +3.23, z +2), so its
            // panel shows near the bus. This is repeated at each stage because the bus has moved.
            transform.position = new Vector3(bus.transform.position.x, bus.transform.position.y + 3.23f, bus.transform.position.z + 2.0f);

            int movement = 0;
            // Touch input arrives as input manager events rather than Input buttons, so these
            // handlers only record the direction for the loop below. They are removed once the
            // stage ends.
            InputManager.input Left = new InputManager.input(() => { movement = -1; });
            InputManager.input Right = new InputManager.input(() => { movement = 1; });
            InputManager.Instance.Right += Right;
            InputManager.Instance.Left += Left;
            while (!moveTutorial)
            {
                yield return new WaitForEndOfFrame();

                // Keyboard or gamepad buttons are checked alongside the touch value. If both Right
                // and Left are held, Right wins.
                if (Input.GetButton("Right") || Input.GetButton("Left"))
                {
                    moveTutorial = true;
                    if (Input.GetButton("Right"))
                        spawnXLocation = 4;
                    else
                        spawnXLocation = -4;
                }

                if (movement != 0)
                {
                    moveTutorial = true;
                    if (movement > 0)
                        spawnXLocation = 4;
                    else
                        spawnXLocation = -4;
                }
            }
            InputManager.Instance.Right -= Right;
            InputManager.Instance.Left -= Left;

            movementUI.SetActive(false);
            Player.PlayerCon.Instance.canMove = false;
            StopCoroutine(timeStop);
            StartCoroutine(TimeStart());

            // The passenger spawns 70 units ahead on z, and the stop later spawns 90 units ahead,
            // both at spawnXLocation.
            firstPedestrian = Instantiate(Resources.Load(passPath), new Vector3(spawnXLocation, 0, 70), Quaternion.identity) as GameObject;
            while (!passTutorial)
            {


                yield return new WaitForEndOfFrame();
                // The bus is looked up by name every frame. The stage starts once the passenger is
                // within 6 units of it.
                if ((firstPedestrian.transform.position - GameObject.Find("Bus").transform.position).magnitude < 6)
                {
                    StartCoroutine(timeStop = TimeStop());
                    transform.position = new Vector3(bus.transform.position.x, bus.transform.position.y + 3.23f, bus.transform.position.z + 2.0f);


                    pedestrianUI.SetActive(true);
                    // The inner loop holds this stage until the Action button is pressed, which
                    // also ends the outer loop.
                    while (!passTutorial)
                    {
                        yield return new WaitForEndOfFrame();

                        if (Input.GetButton("Action"))
                        {
                            StopCoroutine(timeStop);
                            StartCoroutine(TimeStart());
                            passTutorial = true;
                        }
                    }

                    pedestrianUI.SetActive(false);



                }
            }


            firstStop = Instantiate(Resources.Load(stopPath), new Vector3(spawnXLocation, 0, 90), Quaternion.identity) as GameObject;
            firstStop.transform.Rotate(Vector3.up, 90);
            while (!stopTutorial)
            {
                yield return new WaitForEndOfFrame();
                // The stop stage starts under the same 6-unit rule, this time measured from the
                // stop.
                if ((firstStop.transform.position - GameObject.Find("Bus").transform.position).magnitude < 6)
                {
                    StartCoroutine(timeStop = TimeStop());
                    Destroy(firstPedestrian);
                    transform.position = new Vector3(bus.transform.position.x, bus.transform.position.y + 3.23f, bus.transform.position.z + 2.0f);

                    stopUI.SetActive(true);
                    // Only a Purple drop-off completes the stage. stopTutorial is tested before it
                    // is set, so passengerReset runs only for the first such drop-off.
                    Player.PassengerEvent e = (Player.PassengerActionArgs args) =>
                    {
                        if (args.Passenger == PassengerType.Purple)
                        {
                            if (!stopTutorial)
                            {
                                bus.passengerReset();
                            }
                            stopTutorial = true;
                        }
                    };
                    bus.PassengerDropOff += e;
                    while (!stopTutorial)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    // Unsubscribing keeps drop-offs in normal play from reaching this handler.
                    bus.PassengerDropOff -= e;
                    stopUI.SetActive(false);
                    StopCoroutine(timeStop);
                    StartCoroutine(TimeStart());
                }
            }


            // Movement has been off since the steering stage ended and is restored here.
            Player.PlayerCon.Instance.canMove = true;
            yield return new WaitForSeconds(3);
            Destroy(firstStop);
            Destroy(gameObject);

        }

        /// <summary>
        /// Multiplies the scale by 0.9 on each physics step, starting from 1: 1, 0.9, 0.81 … 0.109.
        /// The next value, 0.098, ends the loop, so 22 values are set before the final 0.
        /// </summary>
        IEnumerator TimeStop()
        {
            float timeScale = 1f;
            while (timeScale > .1)
            {
                GameManager.Instance.SetTimeScale(timeScale);
                timeScale = timeScale * .9f;
                yield return new WaitForFixedUpdate();
            }
            GameManager.Instance.SetTimeScale(0);

        }

        /// <summary>
        /// Grows the scale by 1.1 on each physics step, starting from 0.1: 0.1, 0.11 … 0.895. The
        /// next value, 0.985, ends the loop, so 24 values are set before the snap to exactly 1.
        /// </summary>
        IEnumerator TimeStart()
        {
            float timeScale = .1f;
            while (timeScale < .9)
            {
                GameManager.Instance.SetTimeScale(timeScale);
                timeScale = timeScale * 1.1f;
                yield return new WaitForFixedUpdate();
            }
            timeScale = 1;
            GameManager.Instance.SetTimeScale(timeScale);
        }
    }
}
