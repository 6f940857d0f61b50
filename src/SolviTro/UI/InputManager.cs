/*
 * Polls keyboard buttons and the first touch each frame and turns them into calls on virtual hooks
 * and events that subclasses or other objects can use. For each of seven named input buttons,
 * KeyboardHandler calls a down, up and held hook. Only the Left and Right held hooks act, by
 * calling PlayerCon. A horizontal swipe raises the Right or Left event, which Awake routes to
 * those same held hooks. A firm touch starts a coroutine that calls ActionButtonPressed every
 * frame until the touch ends. Colored HUD buttons reach dropOffButton through
 * GUIManager.buttonPress and become one of four drop-off events.
 */
using System.Collections;
using System.Collections.Generic;
using SolviTro.Environment;
using SolviTro.Player;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolviTro.UI
{
    /// <summary>
    /// Most hooks are virtual and empty, so behaviour is added by overriding them in a subclass.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        #region Singleton
        protected static InputManager _instance = null;
        public static InputManager Instance { get { return _instance; } }
        #endregion Singleton

        //delegate for each button event
        public event input Vacuum;
        /// <summary>
        /// dropOffButton raises these: Orange raises DropOffRedPassenger, Purple raises
        /// DropOffBluePassenger, Green and Yellow raise their own.
        /// </summary>
        public event input DropOffRedPassenger;
        public event input DropOffBluePassenger;
        public event input DropOffGreenPassenger;
        public event input DropOffYellowPassenger;
        /// <summary>
        /// Swipe raises these. Awake subscribes RightButtonPressed and LeftButtonPressed to them,
        /// so a swipe has the same effect as a held key for one frame.
        /// </summary>
        public event input Right;
        public event input Left;

        //variables used for swipe functions
        public float minSwipeDistX;
        /// <summary>
        /// Awake overwrites both distances from the screen size, so any value set in the Inspector
        /// is replaced.
        /// </summary>
        public float minSwipeDistY;

        /// <summary>
        /// Recorded when a touch begins, and compared with the touch position when it ends.
        /// </summary>
        private Vector2 startPos;
        private bool IsBeingPressed;
        /// <summary>
        /// Holds the running ReturnActionPress coroutine so that AutoReturnPress can stop it later.
        /// </summary>
        private IEnumerator actionPress;

        public void Awake()
        {
            // A later manager wins: the earlier one's GameObject is destroyed, and this one
            // becomes the instance.
            if (Instance != null)
            {
                Debug.LogWarning("Input Manager is already in play. Deleting old, instantiating new!", this.gameObject);
                GameObject.Destroy(Instance.gameObject);
                _instance = null;
            }

            _instance = this;

            //minimum swipe distances: a tenth of the screen width and a sixth of the screen height
            minSwipeDistX = Screen.width / 10;
            // Screen.width and Screen.height are ints, so each division truncates before the value
            // is stored: a 1920-wide screen gives 192, and a 1000-high screen gives 166.
            minSwipeDistY = Screen.height / 6;

            // Each instance subscribes its own methods once, so a right swipe ends in
            // PlayerCon.Instance.RightStart.
            Right += new input(RightButtonPressed);
            Left += new input(LeftButtonPressed);
        }

        /// <summary>
        /// This is done in Start, not Awake, because GUIManager.Instance is only set in
        /// GUIManager's Awake, and all scene objects run Awake before any Start.
        /// </summary>
        private void Start()
        {
            //set the dropOff buttons link to dropOff action
            GUIManager.Instance.buttonPress += dropOffButton;
        }

        /// <summary>
        /// Keyboard input is handled before touch, so both can drive the player in the same frame.
        /// </summary>
        void Update()
        {
            KeyboardHandler();
            Swipe();
        }

        /// <summary>
        /// handles and calls our functions depending on the buttons pressed. This will be eventually overwritten for touch sensitive
        /// </summary>
        protected virtual void KeyboardHandler()
        {
            //Pause
            if (Input.GetButtonDown("Pause"))
            {
                // For each button, down, up and held are checked in that order. In the frame a
                // button goes down, GetButtonDown and GetButton are both true, so both hooks run.
                PauseButtonDown();
            }
            if (Input.GetButtonUp("Pause"))
            {
                PauseButtonUp();
            }
            if (Input.GetButton("Pause"))
            {
                PauseButtonPressed();
            }
            //Left
            if (Input.GetButtonDown("Left"))
            {
                LeftButtonDown();
            }
            if (Input.GetButtonUp("Left"))
            {
                LeftButtonUp();
            }
            // Runs every frame the key is held, so LeftStart is called repeatedly, not once per
            // press.
            if (Input.GetButton("Left"))
            {
                LeftButtonPressed();
            }
            //Right
            if (Input.GetButtonDown("Right"))
            {
                RightButtonDown();
            }
            if (Input.GetButtonUp("Right"))
            {
                RightButtonUp();
            }
            if (Input.GetButton("Right"))
            {
                RightButtonPressed();
            }
            //Action
            if (Input.GetButtonDown("Action"))
            {
                ActionButtonDown();
            }
            if (Input.GetButtonUp("Action"))
            {
                ActionButtonUp();
            }
            if (Input.GetButton("Action"))
            {
                ActionButtonPressed();
            }
            //SecondAction
            if (Input.GetButtonDown("SecondAction"))
            {
                SecondActionButtonDown();
            }
            if (Input.GetButtonUp("SecondAction"))
            {
                SecondActionButtonUp();
            }
            if (Input.GetButton("SecondAction"))
            {
                SecondActionButtonPressed();
            }
            //ThirdAction
            if (Input.GetButtonDown("ThirdAction"))
            {
                ThirdActionButtonDown();
            }
            if (Input.GetButtonUp("ThirdAction"))
            {
                ThirdActionButtonUp();
            }
            if (Input.GetButton("ThirdAction"))
            {
                ThirdActionButtonPressed();
            }
            //FourthAction
            if (Input.GetButtonDown("FourthAction"))
            {
                FourthActionButtonDown();
            }
            if (Input.GetButtonUp("FourthAction"))
            {
                FourthActionButtonUp();
            }
            if (Input.GetButton("FourthAction"))
            {
                FourthActionButtonPressed();
            }
            //FifthAction
            if (Input.GetButtonDown("FifthAction"))
            {
                FifthActionButtonDown();
            }
            if (Input.GetButtonUp("FifthAction"))
            {
                FifthActionButtonUp();
            }
            if (Input.GetButton("FifthAction"))
            {
                FifthActionButtonPressed();
            }

        }

        /// <summary>
        /// functions for the touches
        /// </summary>
        protected virtual void Swipe()
        {
            // Only the first touch is read; any other fingers are ignored.
            if (Input.touchCount > 0)
            {
                // if the finger touches the screen
                Touch touch = Input.touches[0];
                // Moved and Stationary phases match no case and do nothing.
                switch (touch.phase)
                {
                    //set out starting position
                    case TouchPhase.Began:
                        startPos = touch.position;
                        //Pull Out Button on Pressure or not, while the touch is still held
                        if (touch.pressure >= 0.75)
                        {
                            ActionButtonDown();
                            // With status true, ReturnActionPress calls ActionButtonPressed at
                            // once and then each frame until the first touch ends or is canceled.
                            AutoReturnPress(touch, true);
                        }
                        else
                        {
                            // A light touch stops any press coroutine still stored from an earlier
                            // firm touch.
                            AutoReturnPress(touch, false);
                        }
                        break;
                    //find our distance to call appropriate functions
                    case TouchPhase.Ended:
                        //find the horizontal magnitude of the swipe
                        float swipeDistHorizontal = (new Vector3(touch.position.x, 0, 0) - new Vector3
                                                        (startPos.x, 0, 0)).magnitude;

                        //make sure its over our minSwipe
                        if (swipeDistHorizontal > minSwipeDistX)
                        {
                            // The distance test rules out zero, so Sign gives +1 or -1. For
                            // example, a touch starting at x 500 and ending at x 250 on a
                            // 1920-wide screen moves 250, which is more than 192, so the sign is
                            // -1 and Left is raised.
                            float swipeValue = Mathf.Sign(touch.position.x - startPos.x);
                            if (swipeValue > 0)//right swipe
                            {
                                // Awake subscribed RightButtonPressed, so the event has at least
                                // one handler when it is invoked.
                                Right();
                            }
                            else if (swipeValue < 0)//left swipe
                            {
                                Left();
                            }
                        }

                        break;
                }
            }
        }

        #region Action Functions

        #region "Pause Button Functions"

        #region "Button Down"
        /// <summary>
        /// The pause hooks are empty here; pausing from the HUD goes through HUDHandler's Pause
        /// button instead.
        /// </summary>
        public virtual void PauseButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        public virtual void PauseButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        public virtual void PauseButtonPressed()
        {
        }

        #endregion "Button Pressed"

        #endregion "Pause Button Functions"


        #region "Left Button Functions"

        #region "Button Down"
        public virtual void LeftButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        public virtual void LeftButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        /// <summary>
        /// Called on each frame the Left key is held, and once per left swipe through the Left
        /// event.
        /// </summary>
        public virtual void LeftButtonPressed()
        {
            PlayerCon.Instance.LeftStart();
        }

        #endregion "Button Pressed"

        #endregion "Left Button Functions"


        #region "Right Button Functions"

        #region "Button Down"
        public virtual void RightButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        public virtual void RightButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        public virtual void RightButtonPressed()
        {
            PlayerCon.Instance.RightStart();
        }

        #endregion "Button Pressed"

        #endregion "Right Button Functions"


        /// <summary>
        /// The null checks skip events that have no subscribers. PassengerType.NONE and any other
        /// value fall to default and raise nothing.
        /// </summary>
        private void dropOffButton(PassengerType type)
        {
            switch (type)
            {
                case PassengerType.Orange:
                    if (DropOffRedPassenger != null)
                        DropOffRedPassenger();
                    break;
                case PassengerType.Purple:
                    if (DropOffBluePassenger != null)
                        DropOffBluePassenger();
                    break;
                case PassengerType.Green:
                    if (DropOffGreenPassenger != null)
                        DropOffGreenPassenger();
                    break;
                case PassengerType.Yellow:
                    if (DropOffYellowPassenger != null)
                        DropOffYellowPassenger();
                    break;
                default:
                    break;
            }
        }


        #region "Action Button Functions"

        #region "Button Down"
        /// <summary>
        /// Called from Swipe when a firm touch begins. It does nothing here unless overridden.
        /// </summary>
        public virtual void ActionButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        /// <summary>
        /// Touch end never calls this; only the keyboard's Action button does.
        /// </summary>
        public virtual void ActionButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        /// <summary>
        /// Called from KeyboardHandler each frame Action is held, and from ReturnActionPress each
        /// frame a firm touch lasts.
        /// </summary>
        public virtual void ActionButtonPressed()
        {
        }

        #endregion "Button Pressed"

        #endregion "Action Button Functions"


        #region "Second Action Button Functions"

        #region "Button Down"
        /// <summary>
        /// The second to fifth action hooks are empty, and are called only from KeyboardHandler.
        /// </summary>
        public virtual void SecondActionButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        public virtual void SecondActionButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        public virtual void SecondActionButtonPressed()
        {
        }

        #endregion "Button Pressed"

        #endregion "Second Action Button Functions"


        #region "Third Action Button Functions"

        #region "Button Down"
        public virtual void ThirdActionButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        public virtual void ThirdActionButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        public virtual void ThirdActionButtonPressed()
        {
        }

        #endregion "Button Pressed"

        #endregion "Third Action Button Functions"


        #region "Fourth Action Button Functions"

        #region "Button Down"
        public virtual void FourthActionButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        public virtual void FourthActionButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        public virtual void FourthActionButtonPressed()
        {
        }

        #endregion "Button Pressed"

        #endregion "Fourth Action Button Functions"


        #region "Fifth Action Button Functions"

        #region "Button Down"
        public virtual void FifthActionButtonDown()
        {
        }

        #endregion "Button Down"

        #region "Button Up"
        public virtual void FifthActionButtonUp()
        {
        }

        #endregion "Button Up"

        #region "Button Pressed"
        public virtual void FifthActionButtonPressed()
        {
        }

        #endregion "Button Pressed"

        #endregion "Fifth Action Button Functions"
        #endregion "Action Functions"

        #region "Coroutines"
        //keep calling ActionButtonPressed while the touch has not ended or been canceled
        private IEnumerator ReturnActionPress(Touch touch)
        {
            // Touch is a struct, so this loop checks the value the loop itself refreshes, not the
            // parameter it was first given.
            while (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                ActionButtonPressed();
                // WaitForEndOfFrame resumes after the frame renders, giving one
                // ActionButtonPressed call per frame.
                yield return new WaitForEndOfFrame();
                // The touch passed in is a copy, so the phase is read from the live touch; none left
                // means it has ended.
                touch = Input.touchCount > 0 ? Input.touches[0] : new Touch { phase = TouchPhase.Ended };
            }
        }
        #endregion "Coroutines"

        #region "Coroutines Start"
        /// <summary>
        /// True starts a new press coroutine and stores it in actionPress. False stops the stored
        /// one if there is one.
        /// </summary>
        private void AutoReturnPress(Touch touch, bool status)
        {
            if (status)
                StartCoroutine(actionPress = ReturnActionPress(touch));
            else if (actionPress != null)
                StopCoroutine(actionPress);
        }

        #endregion "Coroutines Start"

        /// <summary>
        /// A parameterless signature shared by all seven events declared above.
        /// </summary>
        public delegate void input();
    }
}
