/*
 * Shows a frame-rate readout in a UI Text under a Canvas, and adds a semi-transparent backing
 * panel when no Image sits above it. Start checks the color and limit arrays, sizes the text and
 * panel, and prepares the profiling logs. Update then averages per-frame rates over intervals of
 * fpsTimeUpdate seconds. At the end of each interval the text shows mean fps and ms in the color
 * of the band the fps falls in, with optional console logging. With profiling on, each reading is
 * stored, and every timeForProf seconds a summary is logged and the logs are cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SolviTro.Tools.Info
{
    [RequireComponent(typeof(RectTransform))]
    public class FrameCounter : MonoBehaviour
    {
        #region Objects and Vars 

        #region Public
        /// <summary>
        /// The time it takes in seconds, before the fps is updated
        /// </summary>
        [Tooltip("The time it takes in seconds, before the fps is updated")]
        public float fpsTimeUpdate = 0.5f;

        /// <summary>
        /// The colors the FPS will be displayed in
        /// The top-most color will be the highest framerate
        /// </summary>
        [Tooltip("The colors the FPS will be displayed in\nThe top-most color will be the highest framerate")]
        public Color[] frameColors = {Color.blue, Color.green, Color.red};

        /// <summary>
        /// The point at which the frame color will change
        /// The first color will always be the frames above the first frameLimit
        /// Each color after will be between 2 frame limits or below the last limit
        /// </summary>
        [Tooltip("The point at which the frame color will change\nThe first color will always be the frames above the first frameLimit\nEach color after will be between 2 frame limits or below the last limit")]
        public float[] frameLimits = {60.0f, 30.0f};

        /// <summary>
        /// If turned on, ProfileInfoDisplay will dislpay information on the frames once every interval
        /// That interval is 'timeUntilProf' seconds
        /// </summary>
        [Tooltip("If turned on, ProfileInfoDisplay will dislpay information on the frames once every interval\nThat interval is 'timeUntilProf' seconds")]
        public bool profileInfoDisplay;
        /// <summary>
        /// Length in seconds of each profiling window; it also sets how many readings the fps and
        /// ms logs can hold.
        /// </summary>
        public float timeForProf = 60.0f;

        /// <summary>
        /// If turned on, will log in the console every time the frames per second drops below the 'frameDropNum'
        /// </summary>
        [Tooltip("If turned on, will log in the console every time the frames per second drops below the 'frameDropNum'")]
        public bool displayFrameDrops = true;
        public float frameDropNum = 20.0f;

        /// <summary>
        /// If turned on, will log to console every update to the frame counter with the time, fps, and ms
        /// </summary>
        [Tooltip("If turned on, will log to console every update to the frame counter with the time, fps, and ms")]
        public bool logAllFrames;

        /// <summary>
        /// For any panel created when this is a lone object, this will make that panel scaled to this number
        /// </summary>
        [Tooltip("For any panel created when this is a lone object, this will make that panel scaled to this number")]
        public Vector3 panelRatio;



        #endregion

        #region Private
        private double timePassed;

        /// <summary>
        /// Sum of per-frame rates in the current interval; dividing it by frameCount gives the mean
        /// fps.
        /// </summary>
        private float accumTime;
        private int frameCount;
        /// <summary>
        /// Seconds left in the current interval; it goes below zero by the last frame's overshoot,
        /// and that overshoot is counted in the interval's elapsed time.
        /// </summary>
        private float timeLeft;
        
        /// <summary>
        /// Starts above any reading, so the first one becomes the low. After each report it
        /// restarts at the current fps.
        /// </summary>
        private float fpsLow = float.MaxValue;
        private float[] fpsLog;
        private float[] msLog;
        /// <summary>
        /// Number of readings stored since the last report; Sum, Average and StdDev read only this
        /// many entries.
        /// </summary>
        private int fpsLogCounter;

        private float timeUntilProf;
        #endregion

        #endregion

        #region Functions

        #region UnityCalled


        /// <summary>
        /// Called once instance is loaded
        /// </summary>
        void Start()
        {

            // With fewer than two colors there is no band below a limit, so the object is
            // deactivated, though the rest of Start still runs.
            if (frameColors.Length < 2)
            {
                Debug.Log("Frame Counter's variable 'numOfFrameColors' must at least be 2, disabling FPS Counter");
                this.gameObject.SetActive(false);
            }

            if (frameColors.Length - 1 > frameLimits.Length)
            {
                Debug.Log(
                    "Frame Counter's array frameLimits does not have enough items in the array," +
                    " there should be numOfFrameColors - 1, creating new limits");


                // Adds one limit for each missing slot, each half the one before; with four colors
                // and limits {60, 30}, i is 1 and the limits become {60, 30, 15}.
                for (int i = frameColors.Length - frameLimits.Length - 1, j = 0; j < i; j++)
                {
                    Array.Resize(ref frameLimits, frameLimits.Length + 1);
                    frameLimits[frameLimits.Length - 1] = frameLimits[frameLimits.Length - 2] / 2;
                }
            }

            // Without a Canvas ancestor the Text cannot render, so the object is switched off and
            // the text and panel setup below is skipped.
            if (!GetComponentInParent(typeof(Canvas)))
            {
                Debug.Log("Frame Counter not connected to a Canvas component, can not display correctly, disabling FPS Counter");
                this.gameObject.SetActive(false);

            }


            else
            {
                Text text = this.GetComponent<Text>();


                if (!text)
                {
                    Debug.Log("Frame Counter requires a Text component, creating a default text component");
                    gameObject.AddComponent(typeof(Text));
                    text = this.GetComponent<Text>();

                }


                for (int i = 0; i < frameColors.Length; i++)
                {
                    frameColors[i].a = 1.0f;
                }

                // Two lines of text need about fontSize * 2.4 plus two line spacings of height;
                // with font size 14 and spacing 1 that is 35.6, so a shorter rect is grown to
                // 123.2 by 35.6.
                if (text.fontSize * 2.4f + (text.lineSpacing * 2) > gameObject.GetComponent<RectTransform>().sizeDelta.y)
                {
                    gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(text.fontSize * 8.8f, text.fontSize * 2.4f + text.lineSpacing * 2f);
                }

                if (!GetComponentInParent(typeof(Image)))
                {
                    Debug.Log("It seems there is no panel attached to this object, attaching a new panel");

                    Sprite panel = null;

                    // Searches every sprite under a Resources folder named Textures for one called
                    // Panel; if none is found the Image gets no sprite and draws as a plain tinted
                    // rectangle.
                    Sprite[] sprites = Resources.LoadAll<Sprite>("Textures");

                    for (int i = 0; i < sprites.Length; i++)
                    {
                        if (sprites[i].name == "Panel")
                        {
                            panel = sprites[i];
                            break;
                        }
                    }

                    GameObject canvasParent = gameObject.GetComponentInParent(typeof(Canvas)).gameObject;

                    GameObject panelObj;

                    panelObj = new GameObject();
                    panelObj.name = "FPS Counter Panel";
                    // The counter becomes a child of the new panel and the panel a child of the
                    // canvas, so scaling the panel scales the counter with it.
                    gameObject.transform.SetParent(panelObj.transform);
                    panelObj.transform.SetParent(canvasParent.transform);

                    panelObj.AddComponent<RectTransform>();
                    RectTransform panelRect = panelObj.GetComponent<RectTransform>();

                    RectTransform canvasRect = canvasParent.gameObject.GetComponent<RectTransform>();

                    // Offsets of minus and plus half the canvas size make the panel rect as large
                    // as the canvas before it is scaled.
                    panelRect.offsetMin = Vector2.zero - canvasRect.sizeDelta / 2;
                    panelRect.offsetMax = canvasRect.sizeDelta / 2;

                    panelObj.AddComponent(typeof(Image));

                    Color curColor = Color.white;
                    curColor.a = 100 / 255f;
                    panelObj.GetComponent<Image>().color = curColor;
                    if (panel)
                    {
                        panelObj.GetComponent<Image>().sprite = panel;
                    }

                    if (panelRatio == Vector3.zero)
                    {
                        panelRatio = new Vector3(0.15f, 0.15f);
                    }
                    panelObj.transform.localScale = panelRatio;

                    Vector3 counterPosition = gameObject.transform.localPosition;
                    gameObject.GetComponent<RectTransform>().localPosition = Vector2.zero;
                    gameObject.GetComponent<RectTransform>().sizeDelta = canvasParent.GetComponent<RectTransform>().sizeDelta;
                    gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

                    // Font size follows canvas width, panel scale and a 0.7 factor; an 800-wide
                    // canvas with ratio 0.15 gives (int)(800 * 0.15 * 0.7) = 84.
                    gameObject.GetComponent<Text>().fontSize = (int)(canvasParent.GetComponent<RectTransform>().sizeDelta.x * panelRatio.x * 0.7f);
                    gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;

                    panelObj.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
                    panelObj.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                    gameObject.GetComponent<RectTransform>().anchorMax = Vector2.one;
                    gameObject.GetComponent<RectTransform>().anchorMin = Vector2.zero;

                    gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                    gameObject.GetComponent<RectTransform>().offsetMax = Vector2.one;


                    
                    panelObj.transform.localPosition = counterPosition - (Vector3)canvasRect.sizeDelta / 2;

                }
            }

            if (profileInfoDisplay)
            {
                // One slot for each interval that fits in a timeForProf window, plus two; 60
                // seconds at 0.5 seconds per interval gives 122 slots.
                fpsLog = new float[((int)(timeForProf / fpsTimeUpdate)) + 2];
                msLog = new float[((int)(timeForProf / fpsTimeUpdate)) + 2];
                fpsLogCounter = 0;
                timeUntilProf = timeForProf;
            }

            timeLeft = fpsTimeUpdate;

        }


        /// <summary>
        /// Called once per frame
        /// </summary>
        void Update()
        {
            // A frame with no time passing, as while paused, gives no rate.
            if (Time.deltaTime == 0)
                return;

            timeLeft -= Time.deltaTime; 
            // Dividing the time scale by the scaled frame time recovers the real rate: at
            // timeScale 0.5 and 120 real fps, deltaTime is 1/240, so each frame adds 0.5 * 240 =
            // 120.
            accumTime += (Time.timeScale / Time.deltaTime);


            frameCount++;

            if (timeLeft <= 0.0)
            {
                // fps is the mean of per-frame rates and ms is the mean frame time over the
                // elapsed interval; 30 frames of 1/60 s in a 0.5 s interval give accumTime 1800,
                // fps 60 and ms 0.5 / 30 * 1000 ≈ 16.67.
                float fps = accumTime / frameCount;
                float ms = (fpsTimeUpdate - timeLeft) / frameCount * 1000;

                timePassed += fpsTimeUpdate - timeLeft;

                string format = System.String.Format("FPS : {0:F2} \nMS : {1:F2}", fps, ms);
                Text text = this.GetComponent<Text>();
                text.text = format;

                int size = frameColors.Length;

                // Color 0 needs fps above frameLimits[0], each middle color needs fps strictly
                // between its own limit and the one before, and the last color takes the rest;
                // with limits {60, 30}, 70 gives blue, 45 gives green and 25 gives red, while
                // exactly 60 or 30 matches no band and falls through to red.
                for (int i = 0; i < size; i++)
                {
                    if (i == 0)
                    {
                        if (fps > frameLimits[0])
                        {
                            text.color = frameColors[i];
                            break;
                        }
                    }

                    else if (i == size - 1)
                    {
                        text.color = frameColors[i];
                    }

                    else if (fps > frameLimits[i] && fps < frameLimits[i - 1])
                    {
                        text.color = frameColors[i];
                        break;
                    }

                }

                if (displayFrameDrops && fps < frameDropNum)
                {
                    Debug.Log(System.String.Format("Frames dropped below {0:F2} frames per second! Down to {1:F2}", frameDropNum, fps));
                }

                if (logAllFrames)
                {
                    Debug.Log(System.String.Format(
                        "Time - {0:F2}   FPS - {1:F2}   MS - {2:F2}   Time since start - {3:F2}  Log Info",
                        (fpsTimeUpdate - timeLeft), fps, ms, timePassed));
                }




                if (profileInfoDisplay)
                {

                    timeUntilProf -= fpsTimeUpdate - timeLeft;

                    if (timeUntilProf <= 0.0)
                    {

                        // The report is written before the current reading is stored, so it covers
                        // only the readings from earlier intervals.
                        string logInfo = System.String.Format(
                            "Lowest FPS : {0:F4}      Average FPS : {1:F4}      Standard Deviation of FPS : {2:F4}\n" +
                            "Average MS : {3:F4}     Standard Deviation of MS : {4:F4}    Time since started : {5:F4}", fpsLow, Average(fpsLog), StdDev(fpsLog), Average(msLog), StdDev(msLog), timePassed);

                        Debug.Log(logInfo);
                        timeUntilProf = timeForProf;
                        Array.Clear(fpsLog, 0, fpsLog.Length);
                        Array.Clear(msLog, 0, msLog.Length);
                        fpsLogCounter = 0;

                        // Resetting the low to the current reading makes it the first candidate of
                        // the new window, matching the entry stored just below.
                        fpsLow = fps;

                    }

                    fpsLog[fpsLogCounter] = fps;
                    msLog[fpsLogCounter++] = ms;

                    if (fpsLow > fps)
                    {
                        fpsLow = fps;
                    }





                }

                // Resets the countdown and accumulators for the next interval; any overshoot past
                // zero is dropped here.
                timeLeft = fpsTimeUpdate;
                frameCount = 0;
                accumTime = 0.0F;
            }
        }


        private float Sum(float[] fpsArry)
        {
            float sum = 0.0f;
            for (int i = 0; i < fpsLogCounter; i++)
            {
                sum += fpsArry[i];
            }
            return sum;
        }

        private float Average(float[] fpsArry)
        {
            // Arithmetic mean of the stored readings; with a count of zero the float division 0 /
            // 0 gives NaN.
            return Sum(fpsArry) / fpsLogCounter;
        }


        /// <summary>
        /// Population standard deviation: squared deviations from the mean are averaged over the
        /// count and then rooted; readings 50 and 70 give a mean of 60, squared deviations of 100
        /// each, and a result of 10.
        /// </summary>
        private float StdDev(float[] fpsArry)
        {

            float avg = Average(fpsArry);

            // The extra slot is never filled, and since Average reads only fpsLogCounter entries,
            // it is never counted.
            float[] temp = new float[fpsLogCounter + 1];
            for (int i = 0; i < fpsLogCounter; i++)
            {
                float curNum = fpsArry[i] - avg;
                temp[i] = curNum * curNum;

            }
            return Mathf.Sqrt(Average(temp));
        }



        #endregion
        #endregion


    }
}
