using UnityEngine;
using UnityEngine.UI;

namespace SolviTro.Tools.Effects
{
/// <summary>
/// Start disables the component and ResetFadeBox re-enables it, so Update runs only while a fade
/// started from the methods below is in progress.
/// </summary>
public class FadeScript : MonoBehaviour {
	[Tooltip("The target object that will blacken the screen when fading out")]
	public GameObject targetBlackScreen;            // The target object that will blacken the screen when fading out
	[Tooltip("The target object that has all other canvas objects of what will be moved onto the screen")]
	public GameObject targetFadeInGroup;            // The target object that has all other canvas objects of what will be moved onto the screen
	[Tooltip("Any object will show up after the black screen has fully faded out, mostly for loading dials or loading text")]
	public GameObject targetLoadObject;             // Any object will show up after the black screen has fully faded out, mostly for loading dials or loading text
	[Tooltip("If set to true, will use the color of the black out object. If false, will use Color.black")]
	public bool keepOriginalColor;                  // If set to true, will use the color of the black out object. If false, will use Color.black

    private Color curColor;                         // Color code for the target Black out screens image component
    private float totalTime;                        // Total time fade script will use to complete tasks
    private float curTime;                          // current time

    private bool  fadeType;                         // If set to false, the object will be fading in, else it will be fading out
    /// <summary>
    /// For fade-outs this equals the fadeActions value 0–3. Fade-ins store their own codes, read
    /// together with fadeType: 0 alpha, 3 scale and alpha, 4 move the black screen, 5 move the GUI
    /// group.
    /// </summary>
    private byte  fadeInType;                       // The way the black screen will move/act based on user input. Can fade out, fade in, and move.

    private Vector2 actualSize;                     // Size of the black out object
    private Vector2 moveDir;                        // The direction the blackout object will move if using movement fade in type
    /// <summary>
    /// Restored exactly when a GUI-group fade-in ends, so per-frame translation error does not
    /// build up.
    /// </summary>
    private Vector2 GUIPos;                         // Initial position of the GUIGroup, used for repositioning

	/// <summary>
	/// Values 0–3 are fade-outs and 4–7 are fade-ins, so SelectFunction tells them apart by the bit
	/// with value 4.
	/// </summary>
	public enum fadeActions : byte {
		FadeOutSimple,
		FadeOutCenterNoAlpha,
		FadeOutCenterAlpha,
		FadeOutMove,

		FadeInSimple,
		FadeInCenter,
		FadeInMove,
		FadeInGUIMove
	};

// Use this for initialization
void Start () {
       // For reference aspect ratio is roughly 1.778:1
        //In the case there is no black screen attached. We don't need a fade script at all. 
       if (!targetBlackScreen) {
            Debug.LogWarning("There appears to be no black screen attached to this script, Removing Fade Script");
            Destroy(gameObject.GetComponent<FadeScript>());
            return;
        } else if (!targetBlackScreen.GetComponent<RectTransform>()) {
            Debug.LogWarning("'Target Black Screen' is not connected to a proper canvas object, removing Fade Script");
            Destroy(GetComponent<FadeScript>());
            return;
        } else if (!targetBlackScreen.GetComponent<Image>()) {
            Debug.LogWarning("'Target Black Screen' does not have an attached image component, creating one");
            targetBlackScreen.AddComponent<Image>();
        }

        //The concept of Fading out is where it goes from transparent to opaque
        //here we create a backup color for the black out Image component. It will always start invisible
        if (!keepOriginalColor) {
            // The setting chooses only the RGB. Alpha always starts at 0, so the screen stays
            // invisible until a fade-out.
            curColor = Color.black;
            curColor.a = 0.0f;
        } else {
            curColor = targetBlackScreen.GetComponent<Image>().color;
            curColor.a = 0.0f;
        }
        
        
        //Test class to ensure the Fade in will work when needed
        if (!targetFadeInGroup) {
            Debug.Log("FadeScript has no 'TargetFadeInGroup', therefore you can not use the FadeInGUIMove/FadeInMoveAlt function");
		}

        //We set the color, force it to update to the correct values
		targetBlackScreen.GetComponent<Image>().color = curColor;
        
        //Update position and size of the black out screen image
		targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(GetComponentInParent<Canvas>().pixelRect.width *  1.15f , GetComponentInParent<Canvas>().pixelRect.height *  1.15f);
		// 1.15 times the canvas pixel size leaves margin past every edge: a 1920x1080 canvas gives
		// 2208x1242.
		actualSize = new Vector2(GetComponentInParent<Canvas>().pixelRect.width *  1.15f , GetComponentInParent<Canvas>().pixelRect.height *  1.15f);
		targetBlackScreen.GetComponent<Image>().rectTransform.position = GetComponentInParent<Canvas>().pixelRect.center;

        //moveDir is where the Black out screen will move in
        moveDir = Vector2.zero;
        //Checks to see if we have a target GUI group based on the fading style
        if (targetFadeInGroup) {
			GUIPos = new Vector2(targetFadeInGroup.transform.localPosition.x, targetFadeInGroup.transform.localPosition.y);
		}

        //disable the script, until we need it. This saves some processing power and clutter
        enabled = false;
	}

    #region Fade Out
    //FadeScript will always start with a fade out functionfunction and then fade in. Not the reverse because you would
    //see the scene start up and get cut off
    /// <summary>
    /// Fades the scene by fading to black out the scene using alpha
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    public void FadeOutSimple(float fadeTime)
    {
        // totalTime and fadeType are set before ResetFadeBox, which reads both.
        totalTime = fadeTime;
        fadeType = true;
        fadeInType = 0;
        // ResetFadeBox re-centres the box and sets alpha to 0 for a fade-out, and Update then
        // raises the alpha.
        ResetFadeBox();
        //sets the size of the screen out box to cover the screen
        targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = actualSize;
        //fades in front of the hierarchy
        SetHierarchyPos(true);
        //sets the black out object to active
        targetBlackScreen.SetActive(true);
    }

    /// <summary>
    /// Fades the scene by fading to black out the scene using scale
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    public void FadeOutFromCenter(float fadeTime)
    {
        totalTime = fadeTime;
        fadeType = true;
        fadeInType = 1;
        ResetFadeBox();
        // Set after ResetFadeBox, which zeroes alpha for fade-outs. This style grows an opaque box
        // from size zero.
        curColor.a = 1.0f;
        targetBlackScreen.GetComponent<Image>().color = curColor;
        targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = Vector2.zero;
        SetHierarchyPos(true);
        targetBlackScreen.SetActive(true);
    }

    /// <summary>
    /// Fades the scene by fading to black out the scene using scale and alpha
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    public void FadeOutFromCenter2(float fadeTime)
    {
        totalTime = fadeTime;
        fadeType = true;
        // Alpha stays at the 0 set by ResetFadeBox, and Update grows size and alpha together.
        fadeInType = 2;
        ResetFadeBox();
        targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = Vector2.zero;
        SetHierarchyPos(true);
        targetBlackScreen.SetActive(true);
    }

    /// <summary>
    /// Fades the scene by fading to black out the scene using movement
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    /// <param name="direction">The direction the black out object will fade in from</param>
    public void FadeOutMove(float fadeTime, Vector2 direction)
    {
        totalTime = fadeTime;
        fadeType = true;
        fadeInType = 3;
        moveDir = direction;
        ResetFadeBox();
        curColor.a = 1.0f;
        targetBlackScreen.GetComponent<Image>().color = curColor;
        targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = actualSize;
        // Starts one full box size off-screen against direction and ends centred. With actualSize
        // (2208,1242) and direction (1,0), it starts 2208 to the left and moves 2208 right.
        targetBlackScreen.GetComponent<Image>().rectTransform.Translate(Vector2.Scale(actualSize, direction) * -1);
        SetHierarchyPos(true);
        targetBlackScreen.SetActive(true);
    }
    #endregion

    #region Fade In
    /// <summary>
    /// Fades the scene in by fading up the scene using alpha
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    public void FadeInSimple(float fadeTime)
    {
        totalTime = fadeTime;
        fadeType = false;
        fadeInType = 0;
        // Fade-ins never activate the black screen. They rely on it still being active from a
        // fade-out, and ResetFadeBox makes it opaque.
        ResetFadeBox();
        targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = actualSize;
        SetHierarchyPos(true);
        SetLoading(false);
        if (targetLoadObject)
            targetLoadObject.SetActive(false);
    }

    /// <summary>
    /// Fades the scene in by fading up the scene using scale
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    public void FadeInToCenter(float fadeTime)
    {
        totalTime = fadeTime;
        fadeType = false;
        // Stores 3, which the fade-in branch of Update treats as shrinking size and alpha
        // together.
        fadeInType = 3;
        ResetFadeBox();
        targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = actualSize;
        SetHierarchyPos(true);
        SetLoading(false);
        if (targetLoadObject)
            targetLoadObject.SetActive(false);
    }

    /// <summary>
    /// Fades the scene in by fading up the scene using movement
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    /// <param name="direction">The direction the black out object will fade in from</param>
    public void FadeInMove(float fadeTime, Vector2 direction)
    {
        totalTime = fadeTime;
        fadeType = false;
        // The box starts centred and slides out along direction by one full box size.
        fadeInType = 4;
        moveDir = direction;
        ResetFadeBox();
        targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = actualSize;
        SetHierarchyPos(true);
        SetLoading(false);
        if (targetLoadObject)
            targetLoadObject.SetActive(false);
    }

    /// <summary>
    /// Fades the scene in by moving everything but the black out bar
    /// </summary>
    /// <param name="fadeTime">Time (in seconds) the screen will fade to black</param>
    /// <param name="direction">The direction the black out object will fade in from</param>
    public void FadeInMoveAlt(float fadeTime, Vector2 direction)
    {
        if (!targetFadeInGroup)
            Debug.LogWarning("There was no 'targetFadeInGroup', so FadeScript could not preform FadeInMoveAlt");
        else
        {
            totalTime = fadeTime;
            fadeType = false;
            fadeInType = 5;
            moveDir = direction;
            ResetFadeBox();
            //translate all the objects in the GUI group out of game space, so the moving in looks immediate
            targetFadeInGroup.transform.Translate(Vector3.Scale(actualSize, direction) * -1);
            // Moves the GUI group after the black screen among its siblings, so the group draws
            // over it.
            SetHierarchyPos(false);
            SetLoading(false);
            if (targetLoadObject)
                targetLoadObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// A giant switch function that will handle input based on the enumerator that fade script operates on.
    /// Allows this function to easily fade in and out as needed.
    /// </summary>
    /// <param name="fadeType">The enumerator value that will tell us which way to fade</param>
    /// <param name="time">Time (in seconds) we will take to fade in or out of a screen</param>
    /// <param name="direction">The direction for directional fades (moving)</param>
    public void SelectFunction(byte fadeType, float time, Vector2 direction)
    {
        // Only logged, and the fade still starts with this time. With 0, the first Update with a
        // positive deltaTime ends it.
        if (time <= 0)
            Debug.Log("FadeScript\nSelectFunction was given 0 or less than 0 for time.Please give SelectFunction a positive time");

        //If the byte is greater than 4, we load a fade-In purpose
        if ((fadeType & 4) > 0)
        {
            // For example, 6 & 4 = 4 selects FadeInMove, while 3 & 4 = 0 selects FadeOutMove.
            // Values 8–11 reach the fade-out default and 12–15 the fade-in default.
            switch (fadeType)
            {
                case 4:
                    FadeInSimple(time);
                    break;
                case 5:
                    FadeInToCenter(time);
                    break;
                case 6:
                    if (direction == Vector2.zero)
                        Debug.Log("FadeScript\nThere is no movement direction applied to the inputmovement direction. Please give a movement direction");
                    FadeInMove(time, direction);
                    break;
                case 7:
                    if (direction == Vector2.zero)
                        Debug.Log("FadeScript\nThere is no movement direction applied to the inputmovement direction. Please give a movement direction");
                    FadeInMoveAlt(time, direction);
                    break;
                default:
                    Debug.Log("Please give a type that is between 0 and 3 when fading in");
                    break;
            }
        }
        else
        {
            //Else we load a fade out function
            switch (fadeType)
            {
                case 0:
                    FadeOutSimple(time);
                    break;
                case 1:
                    FadeOutFromCenter(time);
                    break;
                case 2:
                    FadeOutFromCenter2(time);
                    break;
                case 3:
                    if (direction == Vector2.zero)
                        Debug.Log("FadeScript\nThere is no movement direction applied to the inputmovement direction. Please give a movement direction");
                    FadeOutMove(time, direction);
                    break;
                default:
                    Debug.Log("That is not a proper fadeType");
                    break;
            }
        }
    }

    #region Helper functions for fading in and out
    /// <summary>
    /// Resets the fade box back into the beginning, This may return to its pre-translated/active size
    /// based on inputs from columns label as inputType
    /// </summary>
    private void ResetFadeBox()
    {
        //If we are fading out, we want it to start with a transparent alpha value
        if (fadeType)
        {
            // fadeType must already be set: a fade-out starts transparent and a fade-in starts
            // opaque.
            curColor.a = 0.0f;
        }
        else  //Else, we want the opposite and make it completely opaque
        {
            curColor.a = 1.0f;
        }

        //Turn the script on (we don't need it until now) so update can perform its functions.
        enabled = true;
        // Update counts this down to below zero, so totalTime must be set first.
        curTime = totalTime;

        // We set the color of the black out screen, which will either be transparent or opaque
        targetBlackScreen.GetComponent<Image>().color = curColor;
        //move the thing back into place even though we should kinda need it there.
        targetBlackScreen.GetComponent<Image>().rectTransform.position = GetComponentInParent<Canvas>().pixelRect.center;
    }

    /// <summary>
    /// This sets the loading value and the hirearchal index of the the loading object. The loading object is an object that
    /// is targeted to appear after the black fades away or before.
    /// </summary>
    /// <param name="loadFront">If we are loading the object in front of the black out screen, set to true. Otherwise false</param>
    private void SetLoading(bool loadFront)
    {
        if (targetLoadObject)
        {
            //If we want it to load after the black screen, we need to put it in front in the hierarchy
            if (loadFront)
            {
                // Later siblings draw on top, so the index one past the black screen shows the
                // load object over it.
                targetLoadObject.transform.SetSiblingIndex(targetBlackScreen.transform.GetSiblingIndex() + 1);
                targetLoadObject.SetActive(true);
            }
            else //Otherwise the load object will be behind the black screen
            {
                // Taking the black screen's index pushes the black screen one later, so it covers
                // the load object.
                targetLoadObject.transform.SetSiblingIndex(targetBlackScreen.transform.GetSiblingIndex());
                targetLoadObject.SetActive(false);
            }
        }
        else
        {
            Debug.Log("There is no Loading Screen object attached to this script");
        }
    }

    /// <summary>
    /// Sets the hierarchical value of the groups and black out screen object, letting us know whether anything is in front of another
    /// </summary>
    /// <param name="blackFront">Should we fade the black out screen in front of the GUI Group objects? If so set to true. Otherwise set to
    /// false, and the GUI Group values will be in front of the black out screen.</param>
    private void SetHierarchyPos(bool blackFront)
    {
        // Does nothing unless both objects are assigned.
        if (targetFadeInGroup && targetBlackScreen)
        {
            int blackScreenPos = targetBlackScreen.transform.GetSiblingIndex();
            int groupPos = targetFadeInGroup.transform.GetSiblingIndex();
            if (blackFront)
            {
                // Moving the black screen to the group's index shifts the group one earlier,
                // leaving black drawn on top.
                if (blackScreenPos < groupPos)
                    targetBlackScreen.transform.SetSiblingIndex(groupPos);
            }
            else
            {
                if (blackScreenPos > groupPos)
                    targetFadeInGroup.transform.SetSiblingIndex(blackScreenPos);
            }
        }
    }
    #endregion

    #region Performing the Fades
    void Update () {
        // Uses scaled time, so with Time.timeScale at 0 a fade does not advance.
        curTime -= Time.deltaTime;

        if (curTime < 0)
        {
			// A finished fade-out leaves the black screen active for a later fade-in and brings
			// the load object up in front of it.
			if (fadeType) {
                //If we are starting the loadscreen, we can stop performing the update loop
                if (targetLoadObject)
                {
                    targetLoadObject.SetActive(true);
                }
                //If we need it to go all the way across the screen, we have to make the outer box bigger than the actual fade bar
                if (fadeType && fadeInType == (byte)fadeActions.FadeOutCenterNoAlpha)
                {
                    targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(GetComponentInParent<Canvas>().pixelRect.width * 1.1f, GetComponentInParent<Canvas>().pixelRect.height * 1.1f);
                }
                SetLoading(true);
						
				}
                //Otherwise we are fading in
                else
                {
                    //After moving the GUI group in, make sure the targetGroup is in the correct spot
                    if (fadeInType == 5)
                    {
                        targetFadeInGroup.transform.localPosition = new Vector3(GUIPos.x, GUIPos.y);
                        // Only the GUI-group fade-in hides the black screen on finishing. Other
                        // fade-ins leave it active but transparent, shrunk or moved off.
                        targetBlackScreen.SetActive(false);
                    }
                   
                }
			// Stays off until the next fade calls ResetFadeBox.
			enabled = false;
		} else if (fadeType) //if we are fading out
            {
			if (fadeInType == (byte)fadeActions.FadeOutSimple) {
                // We perform a lerp action
                curColor.a = Mathf.Lerp(0.0f, 1.0f, (totalTime - curTime) / totalTime);
				targetBlackScreen.GetComponent<Image>().color = curColor;
			} else if (fadeInType == (byte)fadeActions.FadeOutCenterNoAlpha) {
                //Expand the box out into the proper size, which is smaller than GUI boxes actual size
                float value = Mathf.Lerp(0.0f, 1.0f, (totalTime - curTime) / totalTime);
				// Grows an opaque box from the centre out to full size.
				targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(value * actualSize.x, value * actualSize.y);
			} else if (fadeInType == (byte)fadeActions.FadeOutCenterAlpha) {
                //first expand in size
                float value = Mathf.Lerp(0.0f, 1.0f, (totalTime - curTime) / totalTime);
				targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(value * actualSize.x, value * actualSize.y);
                //then scale alpha
                curColor.a = value;
                targetBlackScreen.GetComponent<Image>().color = curColor;
            } else if (fadeInType == (byte)fadeActions.FadeOutMove) {
                //translate the object based on the move direction and update time
                targetBlackScreen.GetComponent<Image>().rectTransform.Translate(actualSize.x * Time.deltaTime * moveDir.x/totalTime, 
                    actualSize.y * Time.deltaTime * moveDir.y / totalTime, 0);
                
            }
		} else // fading in
            {
            //We do the same thing as before, just backwards. It write seem like a lot, but the only thing
            //that changes is the lerps direction.
			if (fadeInType == 0) { 
				curColor.a = Mathf.Lerp(1.0f, 0.0f, (totalTime - curTime) / totalTime);
				targetBlackScreen.GetComponent<Image>().color = curColor;
			} else if (fadeInType == 3) {
				float value = Mathf.Lerp(1.0f, 0.0f, (totalTime - curTime) / totalTime);
				targetBlackScreen.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(value * actualSize.x, value * actualSize.y);
                curColor.a = value;
                targetBlackScreen.GetComponent<Image>().color = curColor;
            } else if (fadeInType == 4) {
                // Each frame moves deltaTime/totalTime of a box size along moveDir, one full box
                // size over the fade. The fade-out move uses the same step.
                targetBlackScreen.GetComponent<Image>().rectTransform.Translate(actualSize.x * Time.deltaTime * moveDir.x/totalTime, 
                    actualSize.y * Time.deltaTime * moveDir.y / totalTime, 0);
            } else if (fadeInType == 5) {
                //This will be swapped, so we translate the group, which has GUI objects that are going to appear on screen
                targetFadeInGroup.transform.Translate(actualSize.x * Time.deltaTime * moveDir.x/totalTime, 
                    actualSize.y * Time.deltaTime * moveDir.y / totalTime, 0);
				}
        }
		
	}
    #endregion
}
}
