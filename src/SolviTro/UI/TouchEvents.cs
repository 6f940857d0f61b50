/*
 * Turns pointer presses on a UI zone into named messages sent to the input manager. Start hides
 * the zone's canvas group, maps the chosen TouchZoneActions value to three message names (down,
 * up, pressed) and nulls any name whose Send flag is off. Pointer down sets zonePressed and sends
 * the down message. Pointer up clears it and sends the up message. Update sends the pressed
 * message every frame in between.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolviTro.UI
{
    public class TouchEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Read only in Start, so changing it later has no effect on the messages sent.
        /// </summary>
        public TouchZoneActions TouchBindings;
        public bool SendDownEvent = true;
        public bool SendUpEvent = true;
        /// <summary>
        /// Off by default, since the pressed message goes out once per frame for as long as the
        /// zone is held.
        /// </summary>
        public bool SendPressedEvent = false;


        /// <summary>
        /// True between pointer down and pointer up; Update polls it to repeat the pressed message.
        /// </summary>
        protected bool zonePressed = false;
        protected string OnPointerDownAction;
        protected string OnPointerUpAction;
        protected string OnPointerPressedAction;


        public enum TouchZoneActions : int
        {
            ActionButton = 0,
            Pause,
            Left,
            Right,
            SecondAction,
            ThirdAction,
            FourthAction,
            FifthAction
        }
        // Use this for initialization
        protected void Start()
        {
            CanvasGroup panel = GetComponent<CanvasGroup>();
            // Alpha 0 hides the zone visually. Whether it still gets pointer events depends on the
            // CanvasGroup's raycast setting, not on alpha.
            panel.alpha = 0;
            // Every case follows one pattern: for example, Left gives LeftButtonDown, LeftButtonUp
            // and LeftButtonPressed. A value outside the enum matches no case and leaves all three
            // names null, so no messages are sent.
            switch (TouchBindings)
            {
                case TouchZoneActions.ActionButton:
                    OnPointerDownAction = "ActionButtonDown";
                    OnPointerUpAction = "ActionButtonUp";
                    OnPointerPressedAction = "ActionButtonPressed";
                    break;
                case TouchZoneActions.Pause:
                    OnPointerDownAction = "PauseButtonDown";
                    OnPointerUpAction = "PauseButtonUp";
                    OnPointerPressedAction = "PauseButtonPressed";
                    break;
                case TouchZoneActions.Left:
                    OnPointerDownAction = "LeftButtonDown";
                    OnPointerUpAction = "LeftButtonUp";
                    OnPointerPressedAction = "LeftButtonPressed";
                    break;
                case TouchZoneActions.Right:
                    OnPointerDownAction = "RightButtonDown";
                    OnPointerUpAction = "RightButtonUp";
                    OnPointerPressedAction = "RightButtonPressed";
                    break;
                case TouchZoneActions.SecondAction:
                    OnPointerDownAction = "SecondActionButtonDown";
                    OnPointerUpAction = "SecondActionButtonUp";
                    OnPointerPressedAction = "SecondActionButtonPressed";
                    break;
                case TouchZoneActions.ThirdAction:
                    OnPointerDownAction = "ThirdActionButtonDown";
                    OnPointerUpAction = "ThirdActionButtonUp";
                    OnPointerPressedAction = "ThirdActionButtonPressed";
                    break;
                case TouchZoneActions.FourthAction:
                    OnPointerDownAction = "FourthActionButtonDown";
                    OnPointerUpAction = "FourthActionButtonUp";
                    OnPointerPressedAction = "FourthActionButtonPressed";
                    break;
                case TouchZoneActions.FifthAction:
                    OnPointerDownAction = "FifthActionButtonDown";
                    OnPointerUpAction = "FifthActionButtonUp";
                    OnPointerPressedAction = "FifthActionButtonPressed";
                    break;
            }
            // A null name acts as the off switch, because each handler below checks for null
            // before sending.
            if (!SendDownEvent)
            {
                OnPointerDownAction = null;
            }
            if (!SendUpEvent)
            {
                OnPointerUpAction = null;
            }
            if (!SendPressedEvent)
            {
                OnPointerPressedAction = null;
            }
        }

        // Update is called once per frame
        protected void Update()
        {
            if (zonePressed)
            {
                OnPointerPressed();
            }
        }

        public void OnPointerDown(PointerEventData data)
        {
            zonePressed = true;
            if (OnPointerDownAction != null)
            {
                // SendMessage calls a method of this name on the components of the input manager's
                // GameObject. With the default options, Unity logs an error if no component has
                // such a method.
                InputManager.Instance.SendMessage(OnPointerDownAction);
            }
        }

        public void OnPointerUp(PointerEventData data)
        {
            // Clearing the flag before sending stops Update from sending another pressed message
            // after release.
            zonePressed = false;
            if (OnPointerUpAction != null)
            {
                InputManager.Instance.SendMessage(OnPointerUpAction);
            }
        }

        public void OnPointerPressed()
        {
            if (OnPointerPressedAction != null)
            {
                InputManager.Instance.SendMessage(OnPointerPressedAction);
            }
        }
    }
}
